using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// A 2-D view's chart container (the top, side, level and routing views each get one from
    /// ConfigurationBuilder): the visuals it shows (AddElements/AddVisuals/SetItems, removed by
    /// RemoveElements), the editor hosts and chart elements attached to it, the shown section
    /// (Viewport, Range, View and Extent are that one section), its scale, axis kind and scale,
    /// whether it zooms, pans or takes input at all, and the control that hosts it.
    /// </summary>
    internal interface IChartContainer
    {
        bool Enabled { get; set; }

        bool ZoomEnabled { get; set; }

        bool PanEnabled { get; set; }

        AxisKind Kind { get; set; }

        AxisScale Scale { get; set; }

        ChartSection Viewport { get; }

        ChartSection Range { get; }

        ChartSection View { get; }

        ChartSection Extent { get; }

        double ScaleX { get; }

        double ScaleY { get; }

        object AxisX { get; set; }

        object AxisY { get; set; }

        object Style { get; set; }

        object GridOptions { get; set; }

        IList<ElementVisu> Elements { get; }

        IList<ChildrenHost> Hosts { get; }

        IList<IChartElement> Attached { get; }

        void AddElements(IEnumerable<ElementVisu> elements);

        void AddVisuals(IEnumerable<ElementVisu> visuals);

        void SetItems(IEnumerable<ElementVisu> items);

        /// <summary>Drops the visuals with these identities (ElementVisu.Frame).</summary>
        void RemoveElements(IEnumerable<FrameInfo> keys);

        void AddElement(ChildrenHost host);

        void Attach(IChartElement element);

        object GetView();

        object CreateView();

        event Action Changed;
    }

    /// <summary>
    /// The section of the model plane a chart container shows: its lower-left (Start, Min) and
    /// upper-right (End, Max) corners; every change raises Changed.
    /// </summary>
    internal class ChartSection
    {
        private Point2D start = new Point2D(0, 0);
        private Point2D end = new Point2D(1, 1);

        public event Action Changed;

        public Point2D Start
        {
            get => start;
            set => SetRange(value, end);
        }

        public Point2D End
        {
            get => end;
            set => SetRange(start, value);
        }

        public Point2D Min
        {
            get => start;
            set => SetRange(value, end);
        }

        public Point2D Max
        {
            get => end;
            set => SetRange(start, value);
        }

        public void SetRange(Point2D min, Point2D max)
        {
            if (min.X == start.X && min.Y == start.Y && max.X == end.X && max.Y == end.Y)
            {
                return;
            }

            start = min;
            end = max;
            EventHelper.Raise(Changed);
        }
    }

    /// <summary>The marker of the services the container bootstraps the chart containers with.</summary>
    internal interface IBootstrapService
    {
    }

    /// <summary>
    /// Builds a new chart container (Build): every view gets its own.
    /// </summary>
    internal class ConfigurationBuilder : IBootstrapService
    {
        public IChartContainer Build() => new ChartContainer();
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// The view an element editor is attached to, dragged in and detached from (IElementEditor).
    /// </summary>
    internal interface IEditorView
    {
    }
}
