/*
 * Declares a drawing surface sized in columns and rows that takes draw items and cursor changes
 * and can be reset. It raises events for loading, attached items, selection, focus, clearing,
 * pointer presses, moves and releases with their button, and key presses, and exposes tint,
 * visibility, enablement, selection and stacking order.
 */
using ItemKey = ObjectIdentity;
using KeyInfo = Key;
using DragMode = MouseButtonIndex;
using ChangeRequest = CursorKind;
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Runtime.CompilerServices;

public interface ICanvasView
{
    void Resize(int columns, int rows);

    int Columns { get; }

    int Rows { get; }

    Color Tint { get; set; }

    event Action Loaded;

    event Action<DrawItem, ItemKey> ItemAttached;

    event Action<Point2D> Selected;

    event Action<DragMode, Point2D> PointerPressed;

    event Action<DragMode, Point2D> PointerReleased;

    event Action<Point2D> Focused;

    event Action<DragMode, Point2D> PointerMoved;

    event Action Cleared;

    event Action<KeyInfo> KeyDown;

    event Action<KeyInfo> KeyUp;

    void ApplyChange(ChangeRequest request);

    void Attach(DrawItem item, AttachOptions options);

    void Reset();

    bool IsVisible { get; set; }

    bool IsEnabledFlag { get; set; }

    object Snapshot();

    bool IsSelected { get; set; }

    int ZOrder { get; set; }
}
