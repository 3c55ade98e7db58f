/*
 * Builds an axis overlay of two tick series whose extents follow the box settings. ChartFactory is
 * exported for composition and passes its three constructor dependencies to each new AxisLayer.
 * AxisLayer holds two ScaleSettings ranges. It fills them from settings products (a count times
 * Width or Height) once at construction and again whenever the matching settings event fires. Each
 * range is one AxisTickSeries' own axis and the other series' cross range. Width and height
 * changes also reset the tick step of one series.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using BRASATRA.Drawing.TwoD.GuiInterfaces;

namespace LineArrayPlugin
{
    [Export]
    internal class ChartFactory : ISnapshotProvider
    {
        private ThemeResources theme;
        private IBoxSettings settings;
        private IChannelIndices channels;

        public ChartFactory(
            ThemeResources persp,
            IBoxSettings pers,
            IChannelIndices gl)
        {
            theme = persp;
            settings = pers;
            channels = gl;
        }

        /// <summary>
        /// Each call returns a new layer built over the same three dependencies.
        /// </summary>
        public AxisLayer CreateSnapshot()
        {
            return new AxisLayer(theme, settings, channels);
        }
    }

    internal class AxisLayer : OverlayBase
    {
        private IBoxSettings settings;
        private AxisTickSeries xTicks;
        private AxisTickSeries yTicks;
        private ScaleSettings xRange = new ScaleSettings();
        private ScaleSettings yRange = new ScaleSettings();
        private List<ChildItem> items = new List<ChildItem>();

        internal AxisLayer(
            ThemeResources persp,
            IBoxSettings pers,
            IChannelIndices gl)
        {
            EnsureNotNull(persp);
            EnsureNotNull(pers);
            EnsureNotNull(gl);

            base.Alignment = ChartAlignment.None;

            settings = pers;

            settings.WidthChanged += OnWidthChanged;
            settings.HeightChanged += OnHeightChanged;
            settings.RowsChanged += OnRowsChanged;
            settings.ColumnsChanged += OnColumnsChanged;
            settings.SegmentsChanged += OnSegmentsChanged;
            settings.LayersChanged += OnLayersChanged;

            // The ranges are filled before the tick series are created, because each
            // AxisTickSeries reads its range in its constructor and places its first tick at MinX.
            OnRowsChanged();
            OnColumnsChanged();
            OnSegmentsChanged();
            OnLayersChanged();

            // xTicks uses Metric, which GridLine turns into lines at a fixed X that run across
            // yRange in Y. Its step is Height, the same factor used to scale xRange's ends.
            xTicks = new AxisTickSeries(
                persp, gl, UnitSystem2.Metric, settings.Height, xRange, yRange);
            yTicks = new AxisTickSeries(
                persp, gl, UnitSystem2.Imperial, settings.Width, yRange, xRange);

            items.AddRange(new List<ChildItem>
            {
                xTicks,
                yTicks
            });

            base.AddChildren(items);
        }

        private void EnsureNotNull(
            object _)
        {
            if (_ == null)
                throw new ArgumentNullException();
        }

        private void OnWidthChanged()
        {
            ApplyRange(xRange, settings.SegmentCount * settings.Height, settings.LayerCount * settings.Height);
            // SetStep rebuilds the whole series from MinX, so the ticks land on the new spacing
            // after the range has moved.
            xTicks.SetStep(settings.Height);
        }

        private void OnHeightChanged()
        {
            ApplyRange(yRange, settings.RowCount * settings.Width, settings.ColumnCount * settings.Width);
            yTicks.SetStep(settings.Width);
        }

        /// <summary>
        /// Sets both ends of a range and picks the order by whether the new minimum lies above the
        /// current maximum. Example: current range 0..10, new 20..30. Since 20 &gt; 10, MaxX
        /// becomes 30 first, giving 0..30, and then MinX moves to 20. For new 1..2, MinX is set
        /// first (1..10) and then MaxX (1..2).
        /// </summary>
        private void ApplyRange(
            ScaleSettings range,
            double candidateMin,
            double candidateMax)
        {
            if (candidateMin > range.MaxX)
            {
                range.MaxX = candidateMax;
                range.MinX = candidateMin;
            }
            else
            {
                range.MinX = candidateMin;
                range.MaxX = candidateMax;
            }
        }

        private void OnRowsChanged()
        {
            // Only the low end of xRange moves here. xTicks subscribes to this range's MinChanged
            // and MaxChanged events and adds or trims ticks itself.
            xRange.MinX = settings.SegmentCount * settings.Height;
        }

        private void OnColumnsChanged()
        {
            xRange.MaxX = settings.LayerCount * settings.Height;
        }

        private void OnSegmentsChanged()
        {
            yRange.MinX = settings.RowCount * settings.Width;
        }

        private void OnLayersChanged()
        {
            yRange.MaxX = settings.ColumnCount * settings.Width;
        }

        public override ICollection<ChildItem> Items
        {
            get
            {
                return items;
            }
        }

        public override ChartAlignment Stage
        {
            get
            {
                return ChartAlignment.Start;
            }
        }

        public override ChartAlignment Dimension
        {
            get
            {
                return ChartAlignment.Stretch;
            }
        }

        public override ChartAlignment SubStage
        {
            get
            {
                return ChartAlignment.Start;
            }
        }
    }
}
