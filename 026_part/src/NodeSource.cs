using System;
using System.Collections.Generic;
using Anchor = BoundingBox;
using CellIndex = TextLabelBase;
using NodeScope = Bounds;
using LineElement = StyledPolygonBase;
using ArcElement = ColoredPolygonBase;
using PolygonElement = PolylineBase;
using TextElement = FilledPolygonBase;

/// <summary>
/// One layer of a scene: its shapes, texts and images, its placement (Scope), depth and children,
/// and how it is drawn (qvg*). Changes raise the events ObjectGraph listens to. 002 calls it
/// IVisualObject.
/// </summary>
public class NodeSource
{
    private readonly List<NodeSource> children = new List<NodeSource>();
    private bool isActive = true;
    private int depth;
    private RenderQuality quality;
    private ColorScheme palette;

    public NodeSource(int depth = 0, bool isClosed = false)
    {
        this.depth = depth;
        IsClosed = isClosed;
        Scope = new NodeScope();
        Scope.pnhg += () => EventHelper.Raise(ScopeChanged, this);
    }

    public ObjectId Key { get; } = new ObjectId();

    /// <summary>
    /// Closed layers take part in placing their texts so that they do not overlap.
    /// </summary>
    public bool IsClosed { get; }

    public NodeScope Scope { get; }

    /// <summary>
    /// The shape lists under 026's names: Lines hold outlined polygons, Arcs shaded regions,
    /// Polygons open lines and Texts filled areas; the texts themselves are the Cells.
    /// </summary>
    public IList<LineElement> Lines { get; } = new List<LineElement>();

    public IList<ArcElement> Arcs { get; } = new List<ArcElement>();

    public IList<PolygonElement> Polygons { get; } = new List<PolygonElement>();

    public IList<TextElement> Texts { get; } = new List<TextElement>();

    public IList<CellIndex> Cells { get; } = new List<CellIndex>();

    public IList<ImageItem> qvgo { get; } = new List<ImageItem>();

    public ICollection<NodeSource> Children => children;

    public int Depth
    {
        get => depth;
        set
        {
            depth = value;
            EventHelper.Raise(DepthChanged, this);
        }
    }

    public bool IsActive
    {
        get => isActive;
        set
        {
            isActive = value;
            EventHelper.Raise(ActiveChanged, this);
        }
    }

    public RenderQuality qvgb
    {
        get => quality;
        set
        {
            quality = value;
            EventHelper.Raise(AppearanceChanged, this);
        }
    }

    public ColorScheme qvgc
    {
        get => palette;
        set
        {
            palette = value;
            EventHelper.Raise(AppearanceChanged, this);
        }
    }

    /// <summary>
    /// The spaces of line widths (qvge), positions (qvgf), image sizes (qvgg) and text sizes (qvgh,
    /// PickRange); qvgp keeps Model positions off the node's rotation.
    /// </summary>
    public ReferenceMode qvge { get; set; }

    public ReferenceMode qvgf { get; set; }

    public ReferenceMode qvgg { get; set; }

    public ReferenceMode qvgh { get; set; }

    public ReferenceMode PickRange => qvgh;

    public bool qvgp { get; set; }

    public event Action<NodeSource, ICollection<NodeSource>> ChildrenAdded;

    public event Action<NodeSource, ICollection<NodeSource>> ChildrenRemoved;

    public event Action<NodeSource> ScopeChanged;

    public event Action<NodeSource> ActiveChanged;

    public event Action<NodeSource> AppearanceChanged;

    public event Action<NodeSource> DepthChanged;

    public event Action<NodeSource> RebuildRequested;

    public void AddChildren(ICollection<NodeSource> added)
    {
        children.AddRange(added);
        EventHelper.Raise(ChildrenAdded, this, added);
    }

    public void RemoveChildren(ICollection<NodeSource> removed)
    {
        foreach (var child in removed)
        {
            children.Remove(child);
        }

        EventHelper.Raise(ChildrenRemoved, this, removed);
    }

    /// <summary>
    /// Call after changing the shape or text lists, so the graph copies them again.
    /// </summary>
    public void Rebuild() => EventHelper.Raise(RebuildRequested, this);
}
