/// <summary>
/// The unit a length or point is given in: drawing units, metres on the page (Millimeters) or
/// pixels (Inches), as TransformNode converts them. ppzo is the unset value.
/// </summary>
public enum Dimension
{
    Drawing,
    Millimeters,
    Inches,
    ppzo = Drawing
}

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
/// Bases of the scene's graphic nodes and primitives.
/// </summary>
public abstract class GraphicNodeBase
{
}

public abstract class TextLabelBase
{
}

public abstract class StyledPolygonBase
{
}

public abstract class PolylineBase
{
}

public abstract class FilledPolygonBase
{
}

public abstract class ColoredPolygonBase
{
}

public abstract class ImageLayerBase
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
