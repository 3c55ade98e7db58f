using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The base of the 2-D visuals a view draws (it mirrors 005's GraphicNode): where the visual
    /// sits (Placement, the same as Transform), how it is laid out and layered, whether it is
    /// shown, what it draws (outlines, filled and bordered polygons, labels, images) and its child
    /// visuals. A subclass overrides the members it uses; the synonyms of one member form a chain,
    /// so overriding any of them (ZIndex, Order or Layer) is what the others report. The events
    /// tell the view that the geometry, the appearance or the children changed.
    /// </summary>
    internal abstract class VisuBase : ElementVisu
    {
        private readonly ParentPosition placement = new ParentPosition();
        private readonly FrameInfo frame = new FrameInfo();
        private bool isVisible = true;

        protected VisuBase()
        {
            placement.Changed += Invalidate;
        }

        /// <summary>Raised when what the visual draws or where it draws it changed.</summary>
        public event Action<VisuBase> GeometryChanged;

        /// <summary>Raised when the visual's colours or highlight changed.</summary>
        public event Action<VisuBase> AppearanceChanged;

        /// <summary>Raised when the visual was shown or hidden.</summary>
        public event Action<VisuBase> VisibilityChanged;

        public event Action<VisuBase, ICollection<ElementVisu>> ChildrenAdded;

        public event Action<VisuBase, ICollection<ElementVisu>> ChildrenRemoved;

        // Where the visual sits in its parent.
        public ParentPosition Placement => placement;

        public ParentPosition Transform => placement;

        public ParentPosition qvgd => placement;

        /// <summary>The visual's identity, by which a view removes it.</summary>
        public FrameInfo Frame => frame;

        // Layout modes set by the subclass.
        public Axis Alignment { get; set; }

        public Axis Orientation { get; set; }

        public Axis SortingAxis { get; set; }

        public Axis LayoutMode { get; set; }

        public Axis qvgf { get; set; }

        public virtual bool IsVisible
        {
            get => isVisible;
            set
            {
                if (isVisible == value)
                {
                    return;
                }

                isVisible = value;
                EventHelper.Raise(VisibilityChanged, this);
            }
        }

        public bool Visible
        {
            get => IsVisible;
            set => IsVisible = value;
        }

        public bool IsHidden
        {
            get => !IsVisible;
            set => IsVisible = !value;
        }

        private bool isActive;

        /// <summary>Whether the visual follows its item (set while it is attached).</summary>
        public bool IsActive
        {
            get => isActive;
            set
            {
                if (isActive == value)
                {
                    return;
                }

                isActive = value;
                NotifyStateChanged();
            }
        }

        private bool isHighlighted;

        public bool IsHighlighted
        {
            get => isHighlighted;
            set
            {
                if (isHighlighted == value)
                {
                    return;
                }

                isHighlighted = value;
                NotifyStateChanged();
            }
        }

        // The drawing order: the higher draws on top.
        public virtual int ZIndex => Order;

        public virtual int Order => Layer;

        public virtual int Layer => 0;

        // The highlight state the visual draws in.
        public virtual ColorRole State => SelectionState;

        public virtual ColorRole SelectionState => HighlightState;

        public virtual ColorRole HighlightState => ColorRole.Normal;

        // Alignment, stretching and layering against the anchor.
        public virtual Axis HorizontalAlignment => Axis.None;

        public virtual Axis VerticalAlignment => Axis.None;

        public virtual Axis Anchor => Axis.None;

        public virtual Axis DrawMode => Axis.None;

        public virtual Axis Category => Axis.None;

        public virtual Axis RenderMode => Axis.None;

        public virtual Axis Behavior => Axis.None;

        public virtual Axis RenderLayer => Axis.None;

        public virtual Axis ElementLayer => Axis.None;

        public virtual Axis Fill => Axis.None;

        public virtual Axis Stroke => Axis.None;

        public virtual Axis Hover => Axis.None;

        public virtual briz Kind => default(briz);

        // What the visual draws.
        public virtual ICollection<Shape> Shapes => BarItems;

        public virtual ICollection<Shape> BarItems => Lines;

        public virtual ICollection<Shape> Lines => Outlines;

        public virtual ICollection<Shape> Outlines => Array.Empty<Shape>();

        public virtual ICollection<IBorderShape> Fills => LabelShapes;

        public virtual ICollection<IBorderShape> LabelShapes => Plots;

        public virtual ICollection<IBorderShape> Plots => Array.Empty<IBorderShape>();

        public virtual ICollection<Visu2> Marks => Polygons;

        public virtual ICollection<Visu2> Polygons => RingItems;

        public virtual ICollection<Visu2> RingItems => Series;

        public virtual ICollection<Visu2> Series => Array.Empty<Visu2>();

        public virtual ICollection<IShapePath> Paths => Array.Empty<IShapePath>();

        public virtual ICollection<IChartLabel> Labels => Array.Empty<IChartLabel>();

        public virtual ICollection<IWarningElement> Items => Elements;

        public virtual ICollection<IWarningElement> Elements => Array.Empty<IWarningElement>();

        // The child visuals.
        public virtual ICollection<ElementVisu> Children => GridItems;

        public virtual ICollection<ElementVisu> GridItems => Visuals;

        public virtual ICollection<ElementVisu> Visuals => Array.Empty<ElementVisu>();

        /// <summary>Tells the view that the geometry changed and the visual must be drawn again.</summary>
        protected void Invalidate()
        {
            EventHelper.Raise(GeometryChanged, this);
        }

        protected void Redraw() => Invalidate();

        protected void OnShapesChanged() => Invalidate();

        protected void NotifyGeometryChanged() => Invalidate();

        protected void NotifyChanged() => Invalidate();

        /// <summary>Announces child visuals that leave Children (the collection visuals' name).</summary>
        protected void NotifyChanged(ICollection<ElementVisu> items) => RaiseItemsRemoved(items);

        protected void RaiseVisualsChanged() => Invalidate();

        /// <summary>Tells the view that the colours or the highlight changed.</summary>
        protected void NotifyStateChanged()
        {
            EventHelper.Raise(AppearanceChanged, this);
        }

        protected void OnStateChanged() => NotifyStateChanged();

        protected void RaiseAppearanceChanged() => NotifyStateChanged();

        /// <summary>
        /// Announces child visuals that joined Children (call after adding them).
        /// </summary>
        protected void RaiseItemsAdded(ICollection<ElementVisu> items)
        {
            EventHelper.Raise(ChildrenAdded, this, items);
        }

        /// <summary>
        /// Announces child visuals that leave Children (call before removing them).
        /// </summary>
        protected void RaiseItemsRemoved(ICollection<ElementVisu> items)
        {
            EventHelper.Raise(ChildrenRemoved, this, items);
        }

        protected void RaiseChildrenAdded(ICollection<ElementVisu> items) => RaiseItemsAdded(items);

        protected void RaiseChildrenRemoved(ICollection<ElementVisu> items) => RaiseItemsRemoved(items);

        protected void OnChildrenAdded(ICollection<ElementVisu> items) => RaiseItemsAdded(items);

        protected void OnChildrenRemoved(ICollection<ElementVisu> items) => RaiseItemsRemoved(items);

        protected void AddChildren(ICollection<ElementVisu> items) => RaiseItemsAdded(items);

        protected void NotifyAdded(ICollection<ElementVisu> items) => RaiseItemsAdded(items);

        // The same under the short names some visuals use: qkol redraws, qkoj() tells of new
        // colours, qkoi adds and qkoj(items) removes children.
        protected void qkol() => Invalidate();

        protected void qkoj() => NotifyStateChanged();

        protected void qkoi(ICollection<ElementVisu> items) => RaiseItemsAdded(items);

        protected void qkoj(ICollection<ElementVisu> items) => RaiseItemsRemoved(items);

        protected void NotifyRemoved(ICollection<ElementVisu> items) => RaiseItemsRemoved(items);

        protected void RemoveChildren(ICollection<ElementVisu> items) => RaiseItemsRemoved(items);
    }
}
