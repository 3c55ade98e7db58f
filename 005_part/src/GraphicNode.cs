// GraphicNode calls its draw mode NodeKind and its palette NodeStatus: 002's RenderQuality and
// ColorScheme, as its drawer reads them (qvgb, qvgc).
using NodeKind = RenderQuality;
using NodeStatus = ColorScheme;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>Represents a graphical element that could be in a drawing.</summary>
public class GraphicNode : GraphicNodeBase
{
	/// <summary>
	/// These shared empty read-only collections back the default collection properties. One
	/// instance serves every node, and adding to it through ICollection throws
	/// NotSupportedException.
	/// </summary>
	private static readonly ReadOnlyCollection<StyledPolygonBase> emptyStyledPolygons = new List<StyledPolygonBase>().AsReadOnly();
	private static readonly ReadOnlyCollection<FilledPolygonBase> emptyFilledPolygons = new List<FilledPolygonBase>().AsReadOnly();
	private static readonly ReadOnlyCollection<ColoredPolygonBase> emptyColoredPolygons = new List<ColoredPolygonBase>().AsReadOnly();
	private static readonly ReadOnlyCollection<PolylineBase> emptyPointPaths = new List<PolylineBase>().AsReadOnly();
	private static readonly ReadOnlyCollection<TextLabelBase> emptyTextLabels = new List<TextLabelBase>().AsReadOnly();
	private static readonly ReadOnlyCollection<ImageLayerBase> emptyImages = new List<ImageLayerBase>().AsReadOnly();
	private static readonly ReadOnlyCollection<GraphicNodeBase> emptyNodes = new List<GraphicNodeBase>().AsReadOnly();
	/// <summary>
	/// Tags is created once per node and never replaced, since it has no setter.
	/// </summary>
	private readonly ObjectId tags = new ObjectId();
	private bool modified = false;
	private bool visible = true;
	/// <summary>
	/// Width and Height start at Dimension.ppzo, the same value that MinWidth and MinHeight return.
	/// </summary>
	private Dimension width = Dimension.ppzo;
	private Dimension height = Dimension.ppzo;

	/// <summary>Initializes a new instance of the GraphicNode class.</summary>
	public GraphicNode()
	{
		// The node subscribes to its own Bounds, so the Bounds holds a reference to this node
		// through the handler. A Bounds assigned later through the protected setter is not
		// subscribed.
		this.Engine = new Bounds();
		this.Engine.pnhg += this.OnDetached;
	}

	/// <summary>Tags associated with the node.</summary>
	public ObjectId Tags { get { return this.tags; } }
	/// <summary>Gets the depth of the node. Zero by default.</summary>
	public virtual int Depth { get { return 0; } }
	/// <summary>Gets and sets whether the node is visible.</summary>
	public virtual bool Visible {
		get
		{
			return this.visible;
		}
		set
		{
			// Detaching is raised only on an actual change, so setting the same value raises
			// nothing.
			if (this.visible != value)
			{
				this.visible = value;
				this.OnDetaching();
			}
		}
	}

	/// <summary>Gets the kind of the node.</summary>
	public virtual NodeKind Mode { get { return NodeKind.gtdp; } }
	/// <summary>Gets the status of the node.</summary>
	public virtual NodeStatus Status { get { return default(NodeStatus); } }

	/// <summary>Gets the bounds used by the node.</summary>
	public Bounds Engine { get; protected set; }

	/// <summary>Gets the minimum width of the node.</summary>
	public virtual Dimension MinWidth { get { return Dimension.ppzo; } }

	/// <summary>Gets and sets the width of the node.</summary>
	public virtual Dimension Width {
		get
		{
			return this.width;
		}

		set
		{
			// Unlike Visible and Modified, Width raises Invalidated on every set, even when the
			// value is unchanged.
			this.width = value;
			this.OnInvalidated();
		}
	}

	/// <summary>Gets the minimum height of the node.</summary>
	public virtual Dimension MinHeight { get { return Dimension.ppzo; } }

	/// <summary>Gets and sets the height of the node.</summary>
	public virtual Dimension Height {
		get
		{
			return this.height;
		}

		set
		{
			// Like Width, Height raises Invalidated on every set, with no equality check.
			this.height = value;
			this.OnInvalidated();
		}
	}

	/// <summary>Gets whether the node is hollow.</summary>
	public virtual bool Hollow { get { return false; } }

	/// <summary>Gets the styled polygons contained by this node.</summary>
	public virtual System.Collections.Generic.ICollection<StyledPolygonBase> StyledPolygons { get { return emptyStyledPolygons; } }
	/// <summary>Gets the filled polygons contained by this node.</summary>
	public virtual System.Collections.Generic.ICollection<FilledPolygonBase> FilledPolygons { get { return emptyFilledPolygons; } }
	/// <summary>Gets the colored polygons contained by this node.</summary>
	public virtual System.Collections.Generic.ICollection<ColoredPolygonBase> ColoredPolygons { get { return emptyColoredPolygons; } }
	/// <summary>Gets the polylines contained by this node.</summary>
	public virtual System.Collections.Generic.ICollection<PolylineBase> PointPaths { get { return emptyPointPaths; } }
	/// <summary>Gets the text labels contained by this node.</summary>
	public virtual System.Collections.Generic.ICollection<TextLabelBase> TextLabels { get { return emptyTextLabels; } }
	/// <summary>Gets the images contained by this node.</summary>
	public virtual System.Collections.Generic.ICollection<ImageLayerBase> Images { get { return emptyImages; } }
	/// <summary>Gets the direct children of the node.</summary>
	public virtual System.Collections.Generic.ICollection<GraphicNodeBase> Nodes { get { return emptyNodes; } }

	/// <summary>Gets and sets whether the node has been modified.</summary>
	public bool Modified {
		get
		{
			return this.modified;
		}
		set
		{
			// Only a real change raises Invalidated, so marking a node modified twice raises one
			// event.
			if (this.modified != value)
			{
				this.modified = value;
				this.OnInvalidated();
			}
		}
	}

	/// <summary>Occurs when the node is created.</summary>
	public event Action<GraphicNodeBase> Created;

	/// <summary>Occurs when the node is attached.</summary>
	public event Action<GraphicNodeBase> Attached;

	/// <summary>Occurs when the node's visibility is changed.</summary>
	public event Action<GraphicNodeBase> Detaching;

	/// <summary>Occurs when the bounds of the node raise their change notification.</summary>
	public event Action<GraphicNodeBase> Detached;

	/// <summary>Occurs when the size or the modified state of the node is changed.</summary>
	public event Action<GraphicNodeBase> Invalidated;

	/// <summary>Occurs when child nodes are added to this node.</summary>
	public event Action<GraphicNodeBase, System.Collections.Generic.ICollection<GraphicNodeBase>> ChildAdded;

	/// <summary>Occurs when child nodes are removed from this node.</summary>
	public event Action<GraphicNodeBase, System.Collections.Generic.ICollection<GraphicNodeBase>> ChildRemoved;

	/// <summary>Fires the Created event.</summary>
	protected void OnCreated()
	{
		EventHelper.Raise<GraphicNodeBase>(this.Created, this);
	}

	/// <summary>Fires the Attached event.</summary>
	protected void OnAttached()
	{
		EventHelper.Raise<GraphicNodeBase>(this.Attached, this);
	}

	/// <summary>
	/// This is private and called only from the Visible setter, so subclasses cannot raise
	/// Detaching directly.
	/// </summary>
	private void OnDetaching()
	{
		EventHelper.Raise<GraphicNodeBase>(this.Detaching, this);
	}

	/// <summary>Fires the Invalidated event.</summary>
	protected void OnInvalidated()
	{
		EventHelper.Raise<GraphicNodeBase>(this.Invalidated, this);
	}

	/// <summary>Fires the ChildAdded event.</summary>
	/// <param name="nodes">The child nodes that were added to this node.</param>
	protected void OnChildAdded(System.Collections.Generic.ICollection<GraphicNodeBase> nodes)
	{
		// Handlers receive the caller's nodes collection as passed, not a copy.
		EventHelper.Raise<GraphicNodeBase, System.Collections.Generic.ICollection<GraphicNodeBase>>(this.ChildAdded, this, nodes);
	}

	/// <summary>Fires the ChildRemoved event.</summary>
	/// <param name="nodes">The child nodes that were removed from this node.</param>
	protected void OnChildRemoved(System.Collections.Generic.ICollection<GraphicNodeBase> nodes)
	{
		EventHelper.Raise<GraphicNodeBase, System.Collections.Generic.ICollection<GraphicNodeBase>>(this.ChildRemoved, this, nodes);
	}

	/// <summary>
	/// This is private and runs only as the handler added to Engine.pnhg in the constructor.
	/// </summary>
	private void OnDetached()
	{
		EventHelper.Raise<GraphicNodeBase>(this.Detached, this);
	}

	// The node under the names 026's layout and 002's drawer read (GraphicNodeBase, 026's
	// NodeSource). Closed is Hollow; the depth changes as Created is raised, the look as Attached.
	ObjectId GraphicNodeBase.Key => this.Tags;
	bool GraphicNodeBase.IsClosed => this.Hollow;
	Bounds GraphicNodeBase.Scope => this.Engine;
	bool GraphicNodeBase.IsActive => this.Visible;
	ICollection<StyledPolygonBase> GraphicNodeBase.Lines => this.StyledPolygons;
	ICollection<ColoredPolygonBase> GraphicNodeBase.Arcs => this.ColoredPolygons;
	ICollection<PolylineBase> GraphicNodeBase.Polygons => this.PointPaths;
	ICollection<FilledPolygonBase> GraphicNodeBase.Texts => this.FilledPolygons;
	ICollection<TextLabelBase> GraphicNodeBase.Cells => this.TextLabels;
	ICollection<ImageLayerBase> GraphicNodeBase.qvgo => this.Images;
	ICollection<GraphicNodeBase> GraphicNodeBase.Children => this.Nodes;
	RenderQuality GraphicNodeBase.qvgb => this.Mode;
	ColorScheme GraphicNodeBase.qvgc => this.Status;
	RenderOptions GraphicNodeBase.qvge => this.MinWidth;
	RenderOptions GraphicNodeBase.qvgf => this.Width;
	RenderOptions GraphicNodeBase.qvgg => this.MinHeight;
	RenderOptions GraphicNodeBase.qvgh => this.Height;
	RenderOptions GraphicNodeBase.PickRange => this.Height;
	bool GraphicNodeBase.qvgp => this.Modified;

	event Action<GraphicNodeBase, ICollection<GraphicNodeBase>> GraphicNodeBase.ChildrenAdded { add { this.ChildAdded += value; } remove { this.ChildAdded -= value; } }
	event Action<GraphicNodeBase, ICollection<GraphicNodeBase>> GraphicNodeBase.ChildrenRemoved { add { this.ChildRemoved += value; } remove { this.ChildRemoved -= value; } }
	event Action<GraphicNodeBase> GraphicNodeBase.ScopeChanged { add { this.Detached += value; } remove { this.Detached -= value; } }
	event Action<GraphicNodeBase> GraphicNodeBase.ActiveChanged { add { this.Detaching += value; } remove { this.Detaching -= value; } }
	event Action<GraphicNodeBase> GraphicNodeBase.AppearanceChanged { add { this.Attached += value; } remove { this.Attached -= value; } }
	event Action<GraphicNodeBase> GraphicNodeBase.DepthChanged { add { this.Created += value; } remove { this.Created -= value; } }
	event Action<GraphicNodeBase> GraphicNodeBase.RebuildRequested { add { this.Invalidated += value; } remove { this.Invalidated -= value; } }
}
