using System.Collections.Generic;

/// <summary>
/// A scene node for the tests: shape lists of its own, and the depth, closedness and palette it is
/// given, as a view's visual gives them by overriding GraphicNode's members.
/// </summary>
public class TestLayer : GraphicNode
{
    private readonly List<StyledPolygonBase> styled = new List<StyledPolygonBase>();
    private readonly List<FilledPolygonBase> filled = new List<FilledPolygonBase>();
    private readonly List<PolylineBase> lines = new List<PolylineBase>();
    private readonly List<TextLabelBase> labels = new List<TextLabelBase>();
    private readonly bool closed;
    private int depth;

    public TestLayer(int depth = 0, bool closed = false)
    {
        this.depth = depth;
        this.closed = closed;
    }

    public override ICollection<StyledPolygonBase> StyledPolygons => styled;

    public override ICollection<FilledPolygonBase> FilledPolygons => filled;

    public override ICollection<PolylineBase> PointPaths => lines;

    public override ICollection<TextLabelBase> TextLabels => labels;

    public override int Depth => depth;

    public override bool Hollow => closed;

    public ColorScheme Palette { get; set; }

    public override ColorScheme Status => Palette;

    public void MoveTo(int newDepth)
    {
        depth = newDepth;
        OnCreated();
    }
}
