/*
 * Computes the evaluation grid over the projection's visible section and stores the surviving
 * points as markers in the output data. UpdateSink reads the levels from the settings and lays out
 * a grid whose cell size follows the finest level. It tags every cell with the levels it falls on,
 * maps all cells through the projection and filters them by distance. Locations and masks travel
 * in two parallel lists that are matched by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Calculates the points where the source is evaluated over the visible section of the projection.
    /// </summary>
    internal class GridSink : CalculationBase
    {
        public GridSink(IChannelReader projection, IChannelHolder mappingResolutionSettings, IChannelData mappingPoints)
            : base((IChangeNotifier)mappingPoints)
        {
            Guard.NotNull(projection, "projection");
            Guard.NotNull(mappingResolutionSettings, "mappingResolutionSettings");
            Guard.NotNull(mappingPoints, "mappingPoints");

            this.projection = projection;
            this.mappingResolutionSettings = mappingResolutionSettings;
            this.mappingPoints = mappingPoints;

            AddSource((IChangeNotifier)projection);
            AddSource((IChangeNotifier)mappingResolutionSettings);
            SetUpdateDelay(100);

            // While the static flag is unset, a recalculation is requested right away.
            if (!IsInitialized)
            {
                Invalidate();
            }
        }

        public static bool IsInitialized { get; set; }

        protected override void UpdateSink(IList<IChangeNotifier> sources)
        {
            mappingPoints.BeginUpdate();
            mappingPoints.Clear();

            // Materialized because the levels are enumerated again by Min, by Max and by GetMask
            // for every cell.
            IEnumerable<Alignment4> levels = GetLevels().ToList();
            GridLayout layout = CreateLayout(levels);
            mappingPoints.Position = layout.Area;

            var evaluationLocations = new List<Point2D>();
            var masks = new List<Alignment4>();

            // Columns are the outer loop and rows the inner one, so both lists are column-major
            // and masks[i] always belongs to evaluationLocations[i].
            for (int column = 0; column < layout.ColumnCount; column++)
            {
                for (int row = 0; row < layout.RowCount; row++)
                {
                    Alignment4 mask = GetMask(levels, layout, column, row);
                    double x = layout.Area.Min.X + column * layout.CellSize;
                    double y = layout.Area.Min.Y + row * layout.CellSize;
                    evaluationLocations.Add(new Point2D(x, y));
                    masks.Add(mask);
                }
            }

            mappingPoints.Items = CreateMarkers(evaluationLocations, masks);
            mappingPoints.NotifyChanged();
        }

        protected override void Terminate()
        {
        }

        private IEnumerable<Alignment4> GetLevels()
        {
            // Walks from the highest set level down through PreviousState until the value reaches
            // zero. If no level is yielded, Min and Max in CreateLayout throw on the empty list.
            Alignment4 level = TernaryStateExtensions.FindHighestSetBit(mappingResolutionSettings.Measurement.Levels);
            while (level != 0)
            {
                yield return level;
                level = TernaryStateExtensions.PreviousState(level);
            }
        }

        private static Alignment4 GetMask(IEnumerable<Alignment4> levels, GridLayout layout, int column, int row)
        {
            Alignment4 mask = Alignment4.None;

            foreach (Alignment4 level in levels)
            {
                // Uses integer division. A level of weight 4 on scale 1 gives step 4 and offset 1,
                // so it claims columns and rows 1, 5, 9 and so on. Weight 1 gives step 1 and
                // offset 0, which claims every cell. For column 0 with offset 1, (0 - 1) % 4 is -1
                // in C#, so that cell is not claimed.
                int step = TernaryStateExtensions.GetWeight(level) / layout.Scale;
                int offset = (step - 1) / 2;
                if ((column - offset) % step == 0 && (row - offset) % step == 0)
                {
                    mask |= level;
                }
            }

            return mask;
        }

        private GridLayout CreateLayout(IEnumerable<Alignment4> levels)
        {
            var layout = new GridLayout();
            layout.Scale = levels.Min(level => TernaryStateExtensions.GetWeight(level));
            int maxWeight = levels.Max(level => TernaryStateExtensions.GetWeight(level));
            layout.CellSize = layout.Scale * mappingResolutionSettings.Measurement.GridSpacing;

            double step = maxWeight / layout.Scale * layout.CellSize;
            // The step comes from maxWeight / Scale, which is integer division. The edges snap
            // outward to the half-step grid (k + 0.5) * step and are then pulled in by half a
            // cell. For example, step 4, cell 1, Min.X 5 and Max.X 11 give left 2.5 and right
            // 13.5.
            double left = SnapDown(projection.Source.Min.X, step) + layout.CellSize / 2d;
            double top = SnapDown(projection.Source.Min.Y, step) + layout.CellSize / 2d;
            double right = SnapUp(projection.Source.Max.X, step) - layout.CellSize / 2d;
            double bottom = SnapUp(projection.Source.Max.Y, step) - layout.CellSize / 2d;

            layout.Area = new Rectangle2(new Point2D(left, top), new Point2D(right, bottom));
            // Adding half a cell before rounding up counts both edges: width 11 with cell 1 gives
            // 12 columns, at 2.5 through 13.5.
            layout.ColumnCount = (int)Math.Ceiling((layout.Area.Width + 0.5 * layout.CellSize) / layout.CellSize);
            layout.RowCount = (int)Math.Ceiling((layout.Area.Height + 0.5 * layout.CellSize) / layout.CellSize);

            return layout;
        }

        private static double SnapDown(double value, double step)
        {
            // Returns the largest (k + 0.5) * step that is not above value. For example, value 5
            // with step 4 gives index 0 and the result 2; value 1 gives index -1 and the result
            // -2.
            double index = Math.Floor((value - 0.5 * step) / step);
            return (0.5 + index) * step;
        }

        private static double SnapUp(double value, double step)
        {
            // Returns the smallest (k + 0.5) * step that is not below value; value 11 with step 4
            // gives 14.
            double index = Math.Ceiling((value - 0.5 * step) / step);
            return (0.5 + index) * step;
        }

        private List<BeamMarker> CreateMarkers(List<Point2D> evaluationLocations, List<Alignment4> masks)
        {
            List<ProjectedPoint> projectedPoints = projection.ReadItems(evaluationLocations).ToList();
            // Each point's tolerance is GridSpacing / √2 times the weight of the finest level in
            // its mask.
            double distancePerWeight = mappingResolutionSettings.Measurement.GridSpacing / Math.Sqrt(2d);

            var markers = new List<BeamMarker>();
            for (int i = 0; i < projectedPoints.Count; i++)
            {
                double maximumDistance = distancePerWeight * TernaryStateExtensions.GetWeight(TernaryStateExtensions.FindLowestSetBit(masks[i]));
                // Only points farther than their tolerance are dropped; a NaN distance fails the
                // comparison and so keeps the point.
                if (!(projectedPoints[i].MinDistance > maximumDistance))
                {
                    Point3D location = projectedPoints[i].Location;
                    markers.Add(new BeamMarker(new ArrayPosition(location.X, location.Y, location.Z), masks[i], null));
                }
            }

            return markers;
        }

        private readonly IChannelReader projection;

        private readonly IChannelHolder mappingResolutionSettings;

        private readonly IChannelData mappingPoints;

        private class GridLayout
        {
            public double CellSize { get; set; }

            public int ColumnCount { get; set; }

            public int RowCount { get; set; }

            public int Scale { get; set; }

            public Rectangle2 Area { get; set; }
        }
    }
}
