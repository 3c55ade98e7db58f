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

public enum NodeStatus
{
    Normal,
    Selected
}

public enum NodeKind
{
    gtdp
}

/// <summary>
/// Bases of the scene's graphic nodes and primitives. 026's layout keeps copies of a node's
/// primitives under these types (its PolygonElement, LineElement, TextElement, ArcElement and
/// CellIndex), so each gives its corners (Points) and a copy (Clone); a text gives what 002's drawer
/// and measurer read (002 calls it TextItem).
/// </summary>
public abstract class GraphicNodeBase
{
}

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
