using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A part of a chart view that takes the view's interaction: hover styles (ApplyStyle on
    /// entering, ApplyOutline on leaving, ApplyFill while hovering, ClearStyles), the shown range,
    /// selection shapes, hit tests, the focused item (Anchor) and the view's offset.
    /// </summary>
    internal interface IChartElement
    {
        AnnotationList Anchor { get; }

        void ApplyStyle(IInteractionInput input);

        void ApplyOutline(IInteractionInput input);

        void ApplyFill(IInteractionInput input);

        void ClearStyles();

        void SetRange(Point2D start, Point2D end);

        void ResetSelection();

        void InsertShape(IPlotSelection selection);

        void RemoveShape(IPlotSelection selection);

        bool TryHitTest(out ChartItem item);

        void FocusItem(AnnotationList key);

        void MoveTo(double x, double y);
    }

    /// <summary>The pointer input a chart element reacts to.</summary>
    internal interface IInteractionInput
    {
    }

    /// <summary>
    /// The interaction options of the chart tools: snapping switched off (NoSnapping,
    /// DisableSnapping) and the modifier that connects items.
    /// </summary>
    public enum IPlotSelection
    {
        None,
        NoSnapping,
        DisableSnapping,
        ConnectModifier
    }

    /// <summary>
    /// Holds the items of a side-view layer: adds and removes them, keeps which are selected, and
    /// can be switched off.
    /// </summary>
    internal interface ChildrenHost
    {
        bool IsEnabled { get; set; }

        SortedSet<int> SelectedIndices { get; }

        ElementOptions Selection { get; }

        /// <summary>The host's options, as the port linkers take them (the same as Selection).</summary>
        ElementOptions Context { get; }

        void SelectIndex(int index);

        void DeselectIndex(int index);

        void AddItems(IEnumerable<AudienceEditor> items);

        void RemoveItems(IEnumerable<AnnotationList> keys);
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// The other names the views give ChildrenHost.AddItems: AddRange where a host takes its mouse
    /// controllers, SetItems where a bounds host gets its items on load.
    /// </summary>
    internal static class ChildrenHostExtensions
    {
        public static void AddRange(this ChildrenHost host, IEnumerable<AudienceEditor> items)
        {
            host.AddItems(items);
        }

        public static void SetItems(this ChildrenHost host, IEnumerable<AudienceEditor> items)
        {
            host.AddItems(items);
        }
    }
}
