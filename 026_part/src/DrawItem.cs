using ItemKey = ObjectIdentity;
using KeyInfo = Key;
using DragMode = MouseButtonIndex;

/// <summary>
/// An item of the canvas that takes the view's input: CanvasController hands every registered
/// item the pointer, key and focus events. 002 calls it IMenuContext.
/// </summary>
public interface DrawItem
{
    ItemKey Info { get; }

    void AddArea(double width, double height);

    void Attach(ItemKey key);

    void MouseScrolled(Point2D modelPoint, Point2D viewPoint);

    void KeyDown(KeyInfo key);

    void KeyUp(KeyInfo key);

    void PointerPressed(DragMode mode);

    void PointerReleased(DragMode mode);

    void PointerMoved(DragMode mode);

    bool TryGetAttachOptions(ref AttachOptions options);

    void Focus();

    void Clear();
}
