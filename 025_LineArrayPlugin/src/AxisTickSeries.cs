/*
 * Keeps a row of GridLine ticks spaced step apart that covers one axis range, and adjusts it in
 * place when the range's ends move. Ticks sit in a linked list ordered from firstValue to
 * lastValue, so either end can grow or shrink cheaply, and tickCount tracks the list length.
 * Refresh discards everything and lays ticks out again from MinX. OnMinChanged and OnMaxChanged
 * touch only the affected end, and fall back to Refresh when the range moves wholly past the
 * existing ticks. Each tick line spans the cross range, and growth is capped at MaxTicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Drawing.TwoD.GuiInterfaces;

namespace LineArrayPlugin
{
    internal class AxisTickSeries : OverlayBase
    {
        /// <summary>
        /// Upper bound on ticks. Growth that would pass it is either skipped or stopped part-way.
        /// </summary>
        private const uint MaxTicks = 500;

        private readonly LinkedList<ChildItem> ticks = new LinkedList<ChildItem>();
        private readonly ThemeResources theme;
        private readonly IChannelIndices channels;
        private readonly UnitSystem2 axis;
        private readonly IRangeReadOnly range;
        private readonly IRangeReadOnly crossRange;

        /// <summary>
        /// Distance between neighbouring tick values. It is set at construction and by SetStep.
        /// </summary>
        private double step;
        private int tickCount;
        
        /// <summary>
        /// Values of the first and last ticks in the list. Every tick sits at the last reset's MinX
        /// plus a whole number of steps.
        /// </summary>
        private double firstValue;
        private double lastValue;

        internal AxisTickSeries(
            ThemeResources persp,
            IChannelIndices gl,
            UnitSystem2 cuar, 
            double tickSpacing,
            IRangeReadOnly xRange,
            IRangeReadOnly yRange)
        {
            base.Alignment = ChartAlignment.None;
            
            theme = persp;
            channels = gl;
            axis = cuar;
            step = tickSpacing;
            range = xRange;
            range.MinChanged += OnMinChanged;
            range.MaxChanged += OnMaxChanged;
            crossRange = yRange;

            Refresh();
        }

        public override ChartAlignment Dimension
        {
            get
            {
                return ChartAlignment.Stretch;
            }
        }

        public override ICollection<ChildItem> Items
        {
            get
            {
                return ticks;
            }
        }

        private void Refresh()
        {
            Reset();

            // Estimates how many ticks reaching MaxX would produce and extends only when that
            // stays within MaxTicks; otherwise just the tick at MinX remains. The tolerance (MaxX
            // - MinX) * 1E-10 lets a tick that rounds onto MaxX still count. Example: MinX 0, MaxX
            // 10, step 2 gives floor(10/2) = 5, and 1 + 5 - 1 = 5 ≤ 500, so ticks 2 through 10 are
            // added.
            if (tickCount +
                (int)Math.Floor(
                    ((range.MaxX +
                        (range.MaxX - range.MinX) * 1E-10) - 
                            lastValue) /
                                step) -
                                    1 <= MaxTicks)
                ExtendMax();
        }

        private void Reset()
        {
            // Ticks are detached from the base first. Each GridLine's Dispose then drops its range
            // and theme subscriptions.
            base.RemoveChildren(ticks);

            foreach (var view in ticks.OfType<IChildView>().ToArray())
            {
                ((IDisposable)view).Dispose();
            }

            ticks.Clear();

            // Both ends start at MinX with one tick, so tickCount restarts at 1 and the list is
            // never empty right after a reset.
            firstValue = range.MinX;
            lastValue = range.MinX;

            var first = new GridLine(theme, channels, axis, firstValue, crossRange);
            ticks.AddLast(first);
            base.AddChildren(new List<ChildItem> { first });
            tickCount = 1;
        }

        private void OnMinChanged()
        {
            // A lower MinX needs ticks added before firstValue, and a higher MinX drops ticks from
            // the front. An equal value changes nothing.
            if (firstValue > range.MinX)
                ExtendMin();
            else if (firstValue < range.MinX)
                TrimMin();
        }

        private void OnMaxChanged()
        {
            if (lastValue < range.MaxX)
                ExtendMax();
            else if (lastValue > range.MaxX)
                TrimMax();
        }

        private void ExtendMax()
        {
            if (tickCount + (int)Math.Floor((range.MaxX + 
                (range.MaxX - range.MinX) * 1E-10 - 
                lastValue) / step) - 1 > MaxTicks)
                return;
            
            var added = new List<ChildItem>();
            // Walks outward from lastValue one step at a time while within MaxX plus tolerance.
            // The per-tick check still stops at MaxTicks even when the estimate passed. Example:
            // lastValue 4, step 2, MaxX 9 adds 6 and 8, then stops at 10.
            var anchor = lastValue + step;
            while (anchor <= (range.MaxX +
                (range.MaxX - range.MinX) * 1E-10))
            {
                if (tickCount >= MaxTicks)
                    break;

                var tickLine = new GridLine(theme, channels, axis, anchor, crossRange);
                added.Add(tickLine);
                ticks.AddLast(tickLine);

                tickCount++;
                lastValue = anchor;

                anchor += step;
            }

            // New ticks are handed to the base in one batch after the loop.
            base.AddChildren(added);
        }

        private void ExtendMin()
        {
            // Same estimate as in ExtendMax, measured from firstValue down to MinX.
            if ((int)Math.Floor((firstValue - range.MinX + (range.MaxX - range.MinX) * 1E-10) / step) - 1 + tickCount > MaxTicks)
                return;

            var added = new List<ChildItem>();
            var anchor = firstValue - step;
            // The strict comparison against MinX minus tolerance still admits a tick that lies on
            // MinX. Example: firstValue 4, step 2, MinX 0 adds 2 and then 0, stops at -2, and
            // leaves firstValue at 0. AddFirst keeps the list ascending.
            while (anchor >(range.MinX - 
                (range.MaxX - range.MinX) * 1E-10))
            {
                if (tickCount >= MaxTicks)
                    break;

                var tickLine = new GridLine(theme, channels, axis, anchor, crossRange);
                added.Add(tickLine);
                ticks.AddFirst(tickLine);

                tickCount++;
                firstValue = anchor;

                anchor -= step;
            }

            base.AddChildren(added);
        }

        private void TrimMax()
        {
            // A MaxX below the first tick leaves no surviving tick, so the series is rebuilt from
            // MinX.
            if (range.MaxX < firstValue)
            {
                Refresh();
                return;
            }

            var removed = new List<ChildItem>();
            // Pops ticks from the end while the tracked value is above MaxX plus tolerance, and
            // steps lastValue back by step instead of reading it from the remaining tick. Example:
            // lastValue 10, step 2, MaxX 7 removes 10 and 8 and leaves lastValue at 6.
            var n = lastValue;
            while (n > (range.MaxX +
                (range.MaxX - range.MinX) * 1E-10))
            {
                removed.Add(ticks.Last());
                ticks.RemoveLast();
                tickCount--;

                n -= step;
                lastValue = n;
            }

            // Removed ticks are detached first and then disposed, which drops their range and
            // theme handlers.
            base.RemoveChildren(removed);
            foreach (var disposable in removed.OfType<IDisposable>())
            {
                disposable.Dispose();
            }
        }

        private void TrimMin()
        {
            // A MinX above the last tick leaves no surviving tick, so the series is rebuilt.
            // Otherwise ticks are popped from the front and firstValue steps forward, mirroring
            // TrimMax.
            if (range.MinX > lastValue)
            {
                Refresh();
                return;
            }
            
            var removed = new List<ChildItem>();
            var m = firstValue;
            while (m < (range.MinX - 
                (range.MaxX - range.MinX) * 1E-10))
            {
                removed.Add(ticks.First());
                ticks.RemoveFirst();
                tickCount--;

                m += step;
                firstValue = m;
            }

            base.RemoveChildren(removed);
            foreach (var disposable in removed.OfType<IDisposable>())
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// A new spacing moves every tick position, so the whole series is rebuilt from MinX rather
        /// than adjusted.
        /// </summary>
        internal void SetStep(double spacing)
        {
            step = spacing;

            Refresh();
        }
    }

    /// <summary>
    /// One straight line at a fixed axisValue that runs from the cross range's MinX to its MaxX.
    /// With Metric it is the segment (axisValue, MinX) to (axisValue, MaxX). Otherwise it is (MinX,
    /// axisValue) to (MaxX, axisValue).
    /// </summary>
    internal class GridLine : OverlayBase, IChildView, ChildItem, IDisposable
    {
        private readonly ThemeResources theme;
        private readonly int layer;
        private readonly Point2D axisDirection;
        private readonly Point2D crossDirection;
        private readonly double axisValue;
        private readonly IRangeReadOnly range;
        private List<IShape> shapes;
        private BarPath line;

        internal GridLine(
            ThemeResources persp,
            IChannelIndices gl,
            UnitSystem2 axis,
            double axisValue,
            IRangeReadOnly range)
        {
            base.Alignment = ChartAlignment.None;

            theme = persp;
            theme.ThemeChanged += OnThemeChanged;
            theme.ColorsChanged += OnColorsChanged;
            // The draw layer is taken once from the channel indices' Index08.
            layer = gl.Index08;

            if (axis == UnitSystem2.Metric)
            {
                axisDirection = new Point2D(1, 0);
                crossDirection = new Point2D(0, 1);
            }
            else
            {
                axisDirection = new Point2D(0, 1);
                crossDirection = new Point2D(1, 0);
            }

            this.axisValue = axisValue;
            this.range = range;
            // Either end of the cross range changing rebuilds the line so that it keeps spanning
            // the range. Dispose removes these handlers.
            this.range.MinChanged += Rebuild;
            this.range.MaxChanged += Rebuild;

            Rebuild();
        }

        public override int Layer
        {
            get
            {
                return layer;
            }
        }

        public override ICollection<IShape> Shapes
        {
            get
            {
                return shapes;
            }
        }

        public override ChartAlignment Dimension
        {
            get
            {
                return ChartAlignment.Stretch;
            }
        }

        private void OnThemeChanged()
        {
            // Only the existing line's colour is replaced. Rebuild reads the colour afresh
            // whenever it creates a new line.
            line.Color = GetGridColor();
        }

        private void OnColorsChanged(List<long> _)
        {
            line.Color = GetGridColor();
        }

        private ThemeColor GetGridColor()
        {
            return theme.GetColor("Grid_Color");
        }

        private void Rebuild()
        {
            // Example with Metric, axisValue 3, range 0..8: start = (1,0)*3 + (0,1)*0 = (3,0) and
            // end = (3,8).
            var start = 
                axisDirection * axisValue + 
                crossDirection * range.MinX;
            var end = 
                axisDirection * axisValue + 
                crossDirection * range.MaxX;

            // Each rebuild replaces both the path and the shape list, then calls Invalidate.
            line = new BarPath(
                new List<Point2D> { start, end },
                    GetGridColor(), 1, global::FillMode.None, LineCap.Flat);
            shapes = new List<IShape> { line };
            base.Invalidate();
        }

        /// <summary>
        /// Detaches all four handlers this line registered, on the range and on the theme.
        /// </summary>
        public void Dispose()
        {
            range.MinChanged -= Rebuild;
            range.MaxChanged -= Rebuild;
            theme.ThemeChanged -= OnThemeChanged;
            theme.ColorsChanged -= OnColorsChanged;
        }
    }
}
