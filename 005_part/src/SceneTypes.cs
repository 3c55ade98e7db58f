public enum LineCap
{
    Flat,
    Round,
    Square,
    /// <summary>
    /// 025's outlines: a flat-capped stroke centred on the outline.
    /// </summary>
    Center,
    /// <summary>
    /// 025's outlines: a flat-capped stroke drawn inside the outline.
    /// </summary>
    Inside
}

public enum LineJoin
{
    Miter,
    Round,
    Bevel
}

public enum MouseEventKind
{
    Press,
    Release,
    Move,
    Click,
    MouseMove = Move,
    MouseClick = Click
}

/// <summary>
/// A node of the scene as 026's layout and 002's drawer read it (026 calls it NodeSource; its
/// events are typed by it, as GraphicNode's are). GraphicNode gives each member from its own: the
/// qvg* names follow GraphicNode's members in order (qvga Visible, qvgb Mode, qvgc Status, qvgd
/// Engine, qvge MinWidth, qvgf Width, qvgg MinHeight, qvgh Height, qvgo Images, qvgp Modified).
/// </summary>
public interface GraphicNodeBase
{
    ObjectId Key { get; }

    bool IsClosed { get; }

    Bounds Scope { get; }

    int Depth { get; }

    bool IsActive { get; }

    System.Collections.Generic.ICollection<StyledPolygonBase> Lines { get; }

    System.Collections.Generic.ICollection<ColoredPolygonBase> Arcs { get; }

    System.Collections.Generic.ICollection<PolylineBase> Polygons { get; }

    System.Collections.Generic.ICollection<FilledPolygonBase> Texts { get; }

    System.Collections.Generic.ICollection<TextLabelBase> Cells { get; }

    System.Collections.Generic.ICollection<ImageLayerBase> qvgo { get; }

    System.Collections.Generic.ICollection<GraphicNodeBase> Children { get; }

    RenderQuality qvgb { get; }

    ColorScheme qvgc { get; }

    RenderOptions qvge { get; }

    RenderOptions qvgf { get; }

    RenderOptions qvgg { get; }

    RenderOptions qvgh { get; }

    RenderOptions PickRange { get; }

    bool qvgp { get; }

    event System.Action<GraphicNodeBase, System.Collections.Generic.ICollection<GraphicNodeBase>> ChildrenAdded;

    event System.Action<GraphicNodeBase, System.Collections.Generic.ICollection<GraphicNodeBase>> ChildrenRemoved;

    event System.Action<GraphicNodeBase> ScopeChanged;

    event System.Action<GraphicNodeBase> ActiveChanged;

    event System.Action<GraphicNodeBase> AppearanceChanged;

    event System.Action<GraphicNodeBase> DepthChanged;

    event System.Action<GraphicNodeBase> RebuildRequested;
}

/// <summary>
/// Bases of the scene's primitives. 026's layout keeps copies of a node's primitives under these
/// types (its PolygonElement, LineElement, TextElement, ArcElement and CellIndex), so each gives
/// its corners (Points) and a copy (Clone); a text gives what 002's drawer and measurer read (002
/// calls it TextItem).
/// </summary>

public interface TextLabelBase
{
    string qkgv { get; }

    ColorStop qkgw { get; }

    FontFamilyKind qkgx { get; }

    bool qkgy { get; }

    bool qkgz { get; }

    Point2D qkha { get; }

    double qkhb { get; }

    TextAlignment qkhc { get; }

    bool qkhd { get; }

    int Priority { get; }

    TextLabelBase Clone();
}

/// <summary>
/// A primitive 026's layout copies: its corners and a copy of it.
/// </summary>
public interface IScenePrimitive<T>
{
    System.Collections.Generic.IReadOnlyList<Point2D> Points { get; }

    T Clone();
}

public interface StyledPolygonBase : IScenePrimitive<StyledPolygonBase>
{
}

public interface PolylineBase : IScenePrimitive<PolylineBase>
{
}

public interface FilledPolygonBase : IScenePrimitive<FilledPolygonBase>
{
}

public interface ColoredPolygonBase : IScenePrimitive<ColoredPolygonBase>
{
}

public interface ImageLayerBase
{
}

/// <summary>
/// Something the selection can hold.
/// </summary>
public class SelectableItem
{
}

/// <summary>
/// Base of the editable document.
/// </summary>
public abstract class DocumentBase
{
}
