using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The mouse actions a tool can listen to.
    /// </summary>
    public enum ActionKind
    {
        Hover,
        LeftClick,
        LeftDrag,
        RightClick,
        WheelUp,
        WheelDown,
        Highlight,
        HighlightOrConnect,
        Connect,
        Disconnect,
        Dismiss,
        Report,
        Custom,
    }

    /// <summary>
    /// One mouse action a tool listens to: its label, its kind, and the id (Trigger) with which
    /// the view tells the tool which of its actions is happening.
    /// </summary>
    public class ToolOption
    {
        public ToolOption(string label, ActionKind kind)
        {
            Label = label;
            Kind = kind;
            Trigger = new FrameInfo();
        }

        public string Label { get; }

        public ActionKind Kind { get; }

        public FrameInfo Trigger { get; }

        /// <summary>
        /// Set on an action that keeps the tool for itself while it lasts (the zoom tool's drag,
        /// whose initializer names it Trigger, the name of the id above).
        /// </summary>
        public bool IsExclusive { get; set; }

        public override string ToString() => Label;
    }

    /// <summary>
    /// The hit area of a tool (005's ICoordinateMapper under 025's names): Scale is how far from
    /// the area a point still hits it, MinimumCursor and MaximumCursor the units the point comes
    /// in and the distance is measured in, and ToPoint gives the offset of a point from the area.
    /// </summary>
    public interface ToolState
    {
        double Scale { get; }

        Axis MinimumCursor { get; }

        Axis MaximumCursor { get; }

        event Action Changed;

        Point2D ToPoint(Point2D location);
    }

    /// <summary>
    /// A rectangular hit area (005's RectangleProximity): a point inside the box maps to no
    /// offset, a point outside to its offset from the nearest edge.
    /// </summary>
    public class DragBehavior : ToolState
    {
        private BoundingBox2 bounds;
        private Axis minimumCursor;
        private double scale;
        private Axis maximumCursor;

        public DragBehavior(BoundingBox2 bounds)
            : this(bounds, Axis.None, 0.0, Axis.None)
        {
        }

        public DragBehavior(BoundingBox2 bounds, Axis minimumCursor, double scale, Axis maximumCursor)
        {
            this.bounds = bounds;
            this.minimumCursor = minimumCursor;
            this.scale = scale;
            this.maximumCursor = maximumCursor;
        }

        public event Action Changed;

        public BoundingBox2 Bounds
        {
            get => bounds;
            set
            {
                bounds = value;
                EventHelper.Raise(Changed);
            }
        }

        public double Scale
        {
            get => scale;
            set
            {
                scale = value;
                EventHelper.Raise(Changed);
            }
        }

        public Axis MinimumCursor
        {
            get => minimumCursor;
            set
            {
                minimumCursor = value;
                EventHelper.Raise(Changed);
            }
        }

        public Axis MaximumCursor
        {
            get => maximumCursor;
            set
            {
                maximumCursor = value;
                EventHelper.Raise(Changed);
            }
        }

        public Point2D ToPoint(Point2D location)
        {
            if (bounds == null)
            {
                return location;
            }

            double x = Offset(location.X, bounds.LeftCoordinate, bounds.RightCoordinate);
            double y = Offset(location.Y, bounds.BottomCoordinate, bounds.TopCoordinate);
            return new Point2D(x, y);
        }

        private static double Offset(double value, double a, double b)
        {
            double low = Math.Min(a, b);
            double high = Math.Max(a, b);
            if (value < low)
            {
                return value - low;
            }

            return value > high ? value - high : 0.0;
        }
    }

    /// <summary>
    /// The keyboard options a view's tools consult (snapping off, connect modifier): which are
    /// set now, and events when one is set or cleared.
    /// </summary>
    public class ElementOptions
    {
        private readonly HashSet<IPlotSelection> set = new HashSet<IPlotSelection>();

        public event Action<IPlotSelection> OptionSet;

        public event Action<IPlotSelection> OptionCleared;

        public bool IsSet(IPlotSelection option) => set.Contains(option);

        public bool IsModifierPressed(IPlotSelection option) => IsSet(option);

        public void Set(IPlotSelection option)
        {
            if (set.Add(option))
            {
                EventHelper.Raise(OptionSet, option);
            }
        }

        public void Clear(IPlotSelection option)
        {
            if (set.Remove(option))
            {
                EventHelper.Raise(OptionCleared, option);
            }
        }
    }
}
