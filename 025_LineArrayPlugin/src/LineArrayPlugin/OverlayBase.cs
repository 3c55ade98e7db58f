using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// Base of the overlays of the 2-D views (grids, markers, labels, arrows, images). An overlay
    /// hands its parts to the view through the collections below, each overlay filling the ones it
    /// draws; the view redraws it on Changed, and adds or drops its child visuals on
    /// ChildrenAdded / ChildrenRemoved. Its placement in the parent is qvgd; qvga shows it.
    /// </summary>
    internal abstract class OverlayBase : ChildItem
    {
        private readonly ParentPosition placement = new ParentPosition();
        private readonly FrameInfo key = new FrameInfo();
        private bool shown = true;
        private ChartAlignment alignment;

        /// <summary>Raised when the overlay must be drawn again.</summary>
        public event Action Changed;

        public event Action<IEnumerable<ChildItem>> ChildrenAdded;

        public event Action<IEnumerable<ChildItem>> ChildrenRemoved;

        /// <summary>The placement of the overlay in its parent's coordinates.</summary>
        public ParentPosition qvgd => placement;

        public ParentPosition Transform => placement;

        public ParentPosition Placement => placement;

        /// <summary>The overlay's identity, by which a view removes it (also named Frame).</summary>
        public FrameInfo Key => key;

        public FrameInfo Frame => key;

        /// <summary>True shows the overlay (as at first), false hides it; a change redraws it.</summary>
        public bool qvga
        {
            get { return shown; }
            set
            {
                if (shown == value) return;
                shown = value;
                qkol();
            }
        }

        /// <summary>How the overlay is aligned in the view.</summary>
        public ChartAlignment qvgf
        {
            get { return alignment; }
            set
            {
                if (alignment == value) return;
                alignment = value;
                qkol();
            }
        }

        public ChartAlignment Alignment
        {
            get { return qvgf; }
            set { qvgf = value; }
        }

        // The drawing order of the overlay (higher draws above lower); each overlay names it
        // in its own way.
        public virtual int ZOrder => 0;
        public virtual int LayerHeight => ZOrder;
        public virtual int Layer => ZOrder;
        public virtual int SeriesCount => 0;

        public virtual bool IsVisible => shown;
        public virtual bool HasLegend => false;

        // The parts the overlay draws: empty unless the overlay fills them.
        public virtual ICollection<IShape> Shapes => Array.Empty<IShape>();
        public virtual ICollection<IShape> Lines => Array.Empty<IShape>();
        public virtual ICollection<IBorderShape> BorderShapes => Array.Empty<IBorderShape>();
        public virtual ICollection<IChartPolygon> Polygons => Array.Empty<IChartPolygon>();
        public virtual ICollection<IChartPolygon> Highlights => Array.Empty<IChartPolygon>();
        public virtual ICollection<IChartLabel> Labels => Array.Empty<IChartLabel>();
        public virtual ICollection<IChartLabel> LegendEntries => Array.Empty<IChartLabel>();
        public virtual ICollection<IWarningElement> Images => Array.Empty<IWarningElement>();

        // The child visuals the overlay holds.
        public virtual ICollection<ChildItem> Children => Array.Empty<ChildItem>();
        public virtual ICollection<ChildItem> Items => Children;
        public virtual ICollection<ChildItem> Visus => Children;
        public virtual ICollection<ChildItem> LabelItems => Array.Empty<ChildItem>();

        // How the overlay and its parts are laid out in the view.
        public virtual ChartAlignment Dimension => ChartAlignment.None;
        public virtual ChartAlignment Stage => ChartAlignment.None;
        public virtual ChartAlignment SubStage => ChartAlignment.None;
        public virtual ChartAlignment FirstLayer => ChartAlignment.None;
        public virtual ChartAlignment SecondLayer => ChartAlignment.None;
        public virtual ChartAlignment ThirdLayer => ChartAlignment.None;
        public virtual ChartAlignment FillMode => ChartAlignment.None;
        public virtual ChartAlignment StrokeMode => ChartAlignment.None;
        public virtual ChartAlignment TitleAlignment => ChartAlignment.None;
        public virtual ChartAlignment LegendAlignment => ChartAlignment.None;
        public virtual ChartAlignment LabelAlignment => ChartAlignment.None;

        /// <summary>Asks the view to draw the overlay again.</summary>
        public void qkol()
        {
            Changed?.Invoke();
        }

        public void Invalidate()
        {
            qkol();
        }

        public void Redraw()
        {
            qkol();
        }

        /// <summary>Tells the view that these child visuals have come.</summary>
        protected void OnChildrenAdded(IEnumerable<ChildItem> items)
        {
            ChildrenAdded?.Invoke(items);
        }

        /// <summary>Tells the view that these child visuals have gone.</summary>
        protected void OnChildrenRemoved(IEnumerable<ChildItem> items)
        {
            ChildrenRemoved?.Invoke(items);
        }

        public void AddChildren(IEnumerable<ChildItem> items)
        {
            OnChildrenAdded(items);
        }

        public void RemoveChildren(IEnumerable<ChildItem> items)
        {
            OnChildrenRemoved(items);
        }
    }
}
