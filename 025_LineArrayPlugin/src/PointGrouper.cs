/*
 * Turns the beam markers of a layout into rows of 2D points, one row per marker group key. A
 * layout change stores the level range and the marker list. Each rebuild projects every marker
 * through the extent, shifts it down by its level scaled into the vertical band between the
 * bounds' top and bottom values, and sorts each row by X. Layout changes, scale-point Y changes
 * and bottom changes trigger a rebuild, while the change source's Ready event and the loss of the
 * bottom bound empty the rows. Every rebuild or clear replaces Rows and then raises Refreshed
 * through the GUI framework's Invoke.
 */
using BRASATRA.Drawing.TwoD.Extensions;
using S4.Geometry.TwoDimensional;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class PointGrouper : IMatrixSource
    {
        private readonly Geometry.GuiFramework gui;
        private readonly IExtentSource extentSource;
        private readonly IPoint2D scalePoint;
        private readonly IBoundsSetting bounds;

        /// <summary>
        /// The level range from the last layout; both values stay zero until OnChanged runs.
        /// </summary>
        private double maximum;

        private double minimum;

        private Action refreshed;

        private ICollection<ICollection<Point2D>> rows = new List<ICollection<Point2D>>();

        /// <summary>
        /// Replaced rather than edited on each layout change. It starts empty, so a rebuild before
        /// any layout yields no rows.
        /// </summary>
        private List<BeamMarker> markers = new List<BeamMarker>();

        public PointGrouper(IChangeSource changeSource, IExtentSource extentSource, IPoint2D scalePoint, IBoundsSetting bounds, Geometry.GuiFramework gui)
        {
            this.extentSource = extentSource;
            changeSource.Changed += new StateChangedHandler(OnChanged);
            changeSource.Ready += new Action(Clear);
            this.scalePoint = scalePoint;
            this.bounds = bounds;
            this.gui = gui;
            this.bounds.BottomChanged += new Action(OnBottomChanged);
            this.scalePoint.YChanged += new Action(OnYChanged);
        }

        public event Action Refreshed
        {
            add
            {
                Action a = refreshed;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref refreshed, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action a = refreshed;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref refreshed, c, b);
                }
                while (a != b);
            }
        }

        public ICollection<ICollection<Point2D>> Rows
        {
            get
            {
                // Rebuilds swap in a new list instead of editing this one, so a collection already
                // returned here does not change afterwards.
                return rows;
            }
        }

        private void OnYChanged()
        {
            Rebuild();
        }

        private void OnChanged(object sender, ILayoutInfo layout)
        {
            // Stores the level range that Rebuild uses to place markers vertically.
            minimum = layout.Start.Minimum;
            maximum = layout.Start.Maximum;
            markers = layout.Layout.Markers.Where(delegate (BeamMarker marker)
            {
                return marker.IsActive = true;
            }).ToList();
            Rebuild();
        }

        private void OnBottomChanged()
        {
            // With a bottom bound the band can be computed, so the rows are rebuilt; without one
            // they are cleared.
            if (bounds.HasBottom)
            {
                Rebuild();
                return;
            }
            Clear();
        }

        private void Clear()
        {
            rows = new List<ICollection<Point2D>>();
            // Rows has already been replaced on the calling thread, and Refreshed is then
            // dispatched through gui.Invoke.
            gui.Invoke(new Action(RaiseRefreshedAfterClear));
        }

        private void Rebuild()
        {
            // LINQ GroupBy keeps groups in the order their keys first appear, so rows come out in
            // that order.
            var groups = markers.GroupBy((BeamMarker marker) => marker.GroupKey);
            var newRows = new List<ICollection<Point2D>>();
            // The top and bottom bound values are scaled by the scale point's Y and the
            // millimetres-per-pixel factor, and height is the distance between them.
            var top = scalePoint.Y * bounds.TopValue * Metrics.MmPerPixel;
            var height = scalePoint.Y * bounds.BottomValue * Metrics.MmPerPixel - top;
            var range = maximum - minimum;

            foreach (var group in groups)
            {
                var row = new List<Point2D>();

                foreach (var marker in group)
                {
                    var point = extentSource.Extent.Project(new Point3D(marker.Position.X, marker.Position.Y, marker.Position.Z));
                    // Levels map linearly into the band. With top 100, height 50, minimum 0 and
                    // maximum 10, a marker at level 4 is shifted down by 100 + 50 * 4 / 10 = 120.
                    point += new Point2D(0.0, top + height * (marker.Level - minimum) / range);
                    row.Add(point);
                }

                // Orders each row from left to right by X.
                row.Sort((Point2D first, Point2D second) => first.X.CompareTo(second.X));
                newRows.Add(row);
            }

            // The finished list is swapped in whole, so readers never see a partly built set of
            // rows.
            rows = newRows;
            gui.Invoke(new Action(RaiseRefreshedAfterRebuild));
        }

        private void RaiseRefreshedAfterClear()
        {
            EventHelper.Raise(refreshed);
        }

        private void RaiseRefreshedAfterRebuild()
        {
            EventHelper.Raise(refreshed);
        }
    }
}
