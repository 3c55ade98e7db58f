/*
 * Draws a lattice of PointMarker crosses, one for each integer grid coordinate (x, y) inside
 * bounds taken from the box settings, placed at (Height * x, Width * y). Markers are held as a
 * linked list of columns, each a linked list ordered by y, so whole columns or rows can be added
 * or removed at either edge. The bound handlers compare minX, maxX, minY and maxY with the new
 * settings and grow or trim the matching edge. They rebuild from scratch when a new bound passes
 * the opposite one. Width and height changes only move existing markers. Growth is limited by
 * MaxMarkers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class PointGridLayer : OverlayBase
    {
        /// <summary>
        /// Upper bound on markers. Initialize falls back to a 0..1 by 0..1 lattice when the
        /// settings would exceed it, and the growth handlers skip or stop early.
        /// </summary>
        private const uint MaxMarkers = 10000;

        private readonly ThemeResources theme;
        private readonly IBoxSettings settings;
        private readonly int layer;

        private readonly LinkedList<LinkedList<ChildItem>>
            columns = new
                LinkedList<LinkedList<ChildItem>>();
        
        /// <summary>
        /// Inclusive bounds of the built lattice in grid units, plus the number of markers
        /// currently held.
        /// </summary>
        private int minX;
        private int maxX;
        private int minY;
        private int maxY;
        private int markerCount;

        public PointGridLayer(
            ThemeResources persp,
            IBoxSettings ioce,
            IChannelIndices gl)
        {
            EnsureNotNull(persp);
            EnsureNotNull(ioce);
            EnsureNotNull(gl);
            
            theme = persp;
            layer = gl.Index08;

            settings = ioce;

            settings.RowsChanged += OnMinXChanged;
            settings.ColumnsChanged += OnMaxXChanged;
            settings.SegmentsChanged += OnMinYChanged;
            settings.LayersChanged += OnMaxYChanged;
            settings.WidthChanged += Reposition;
            settings.HeightChanged += Reposition;

            Initialize();
        }

        public override ICollection<ChildItem> Items
        {
            get
            {
                // Flattens every column into a new list on each read, so changing the returned
                // list does not affect the layout.
                return columns.SelectMany(_ => _).ToList();
            }
        }

        private void Initialize()
        {
            minX = settings.SegmentCount;
            maxX = settings.LayerCount;
            minY = settings.RowCount;
            maxY = settings.ColumnCount;

            // Example: SegmentCount 0 to LayerCount 9 and RowCount 0 to ColumnCount 9 give 10 * 10
            // = 100 markers, which is within MaxMarkers, so all ten columns are built. A 200 by
            // 100 lattice (20000) would instead fall back to four markers.
            if (CountY() * CountX() <= MaxMarkers)
            {
                AppendColumns(settings.SegmentCount, settings.LayerCount);
                return;
            }

            minX = 0;
            maxX = 1;
            minY = 0;
            maxY = 1;

            AppendColumns(0, 1);
        }

        private void Rebuild()
        {
            // Items is read before columns is cleared, so the base receives every current marker.
            base.RemoveChildren(Items);
            
            columns.Clear();
            markerCount = 0;

            Initialize();
        }

        /// <summary>
        /// A marker's list position gives its grid coordinate: the k-th column has x = SegmentCount
        /// + k, and the j-th marker in it has y = RowCount + j.
        /// </summary>
        private void Reposition()
        {
            var anchorX = settings.SegmentCount;
            foreach (var column in columns)
            {
                var anchorY = settings.RowCount;
                foreach (var marker in column)
                {
                    ((PointMarker)marker).MoveTo(
                        settings.Height * anchorX, 
                        settings.Width * anchorY);

                    anchorY++;
                }

                anchorX++;
            }
        }

        private void OnMinYChanged()
        {
            // delta is how far the lower y bound moved down. Example: minY 2 and RowCount 5 give
            // delta -3, so three markers come off the front of every column, unless 5 is above
            // maxY, which forces a rebuild.
            var delta = minY - settings.RowCount;
            if (delta < 0)
            {
                if (settings.RowCount > maxY)
                {
                    Rebuild();
                    return;
                }

                RemoveFirstRows(-delta);
            }

            // Example: minY 5 and RowCount 3 give delta 2. The 2 * CountX() new markers are
            // checked against MaxMarkers, then rows 3 and 4 are prepended. If the check fails, the
            // method returns before minY is updated.
            if (delta > 0)
            {
                var added = delta * CountX();
                if (markerCount + added > MaxMarkers)
                    return;

                PrependRows(settings.RowCount, minY - 1);
            }

            minY = settings.RowCount;
        }

        private void OnMaxYChanged()
        {
            // Mirror of OnMinYChanged at the upper y edge. Rows maxY + 1 through ColumnCount are
            // appended, and a ColumnCount below minY forces a rebuild.
            var delta = settings.ColumnCount - maxY;
            if (delta > 0)
            {
                var added = delta * CountX();
                if (markerCount + added > MaxMarkers)
                    return;

                AppendRows(
                    maxY + 1, 
                        settings.ColumnCount);
            }

            if (delta < 0)
            {
                if (settings.ColumnCount < minY)
                {
                    Rebuild();
                    return;
                }

                RemoveLastRows(-delta);
            }

            maxY = settings.ColumnCount;
        }

        private void OnMinXChanged()
        {
            // Mirror at the low x edge. Columns SegmentCount through SegmentCount + delta - 1
            // (that is, up to the old minX - 1) are prepended, each with rows minY..maxY.
            var delta = minX - settings.SegmentCount;
            if (delta > 0)
            {
                var added = delta * CountY();
                if (markerCount + added > MaxMarkers)
                    return;
                
                PrependColumns(settings.SegmentCount, 
                    settings.SegmentCount + delta - 1);
            }

            if (delta < 0)
            {
                if (settings.SegmentCount > maxX)
                {
                    Rebuild();
                    return;
                }

                RemoveFirstColumns(-delta);
            }

            minX = settings.SegmentCount;
        }

        private void OnMaxXChanged()
        {
            // Mirror at the high x edge. Columns maxX + 1 through LayerCount are appended, and a
            // LayerCount below minX forces a rebuild.
            var delta = settings.LayerCount - maxX;
            if (delta > 0)
            {
                var added = delta * CountY();
                if (markerCount + added > MaxMarkers)
                    return;
                
                AppendColumns(maxX + 1, maxX + delta);
            }

            if (delta < 0)
            {
                if (settings.LayerCount < minX)
                {
                    Rebuild();
                    return;
                }

                RemoveLastColumns(-delta);
            }

            maxX = settings.LayerCount;
        }

        /// <summary>
        /// Inclusive counts, so CountX() * CountY() is the full lattice size.
        /// </summary>
        private int CountY()
        {
            return maxY - minY + 1;
        }

        private int CountX()
        {
            return maxX - minX + 1;
        }

        /// <summary>
        /// Builds columns first..last, each with one marker per y in minY..maxY, so minY and maxY
        /// must already hold the wanted bounds. There is no per-marker MaxMarkers check; callers
        /// check the total beforehand.
        /// </summary>
        private void AppendColumns(
            int first, int last)
        {
            var added = new List<ChildItem>();

            for (var x = first; x <= last;
                x++)
            {
                var column = new
                    LinkedList<ChildItem>();
                for (var y = minY; y <= maxY;
                    y++)
                {
                    column.AddLast(new PointMarker(theme,
                        layer,
                        settings.Height * x,
                        settings.Width * y));
                    markerCount++;
                }

                columns.AddLast(column);

                added.AddRange(column);
            }

            base.AddChildren(added);
        }

        /// <summary>
        /// Removes count whole columns from the end, and markerCount drops by the number of markers
        /// they held. Last() throws when columns runs out, so count must not exceed the column
        /// count.
        /// </summary>
        private void RemoveLastColumns(int count)
        {
            var removed = new List<ChildItem>();

            for (var i = 0; i < count; i++)
            {
                removed.AddRange(columns.Last().ToList());
                columns.RemoveLast();
            }
            markerCount -= removed.Count;

            base.RemoveChildren(removed);
        }

        private void PrependColumns(
            int first, int last)
        {
            var added = new List<ChildItem>();

            // Walks x downward from last to first and inserts each column at the front, so the
            // columns stay in ascending x order. The per-marker MaxMarkers check can stop filling
            // a column early.
            for (var x = last; x >= first;
                x--)
            {
                var column = new
                    LinkedList<ChildItem>();
                for (var y = minY; y <= maxY;
                    y++)
                {
                    if (markerCount >= MaxMarkers)
                        break;

                    column.AddLast(new PointMarker(theme,
                        layer,
                        settings.Height * x,
                        settings.Width * y));
                    markerCount++;
                }

                columns.AddFirst(column);

                added.AddRange(column);
            }

            base.AddChildren(added);
        }

        /// <summary>
        /// Front-edge counterpart of RemoveLastColumns. The same rule applies: count must not
        /// exceed the column count.
        /// </summary>
        private void RemoveFirstColumns(int count)
        {
            var removed = new List<ChildItem>();

            for (var i = 0; i < count; i++)
            {
                removed.AddRange(columns.First().ToList());
                columns.RemoveFirst();
            }
            markerCount -= removed.Count;

            base.RemoveChildren(removed);
        }

        private void AppendRows(
            int first, int last)
        {
            var added = new List<ChildItem>();

            // Adds markers for y in first..last at the end of every column. Each column's x is
            // SegmentCount plus its position in the list.
            var anchorX = settings.SegmentCount;
            foreach (var column in columns)
            {
                for (var y = first; y <= last;
                    y++)
                {
                    if (markerCount >= MaxMarkers)
                        break;

                    var marker = new
                        PointMarker(theme, layer,
                            settings.Height * anchorX,
                                settings.Width * y);

                    column.AddLast(marker);
                    added.Add(marker);
                    markerCount++;
                }

                anchorX++;
            }

            base.AddChildren(added);
        }

        /// <summary>
        /// Takes count markers off the end of every column. Each column must hold at least count
        /// markers, or Last() throws.
        /// </summary>
        private void RemoveLastRows(int count)
        {
            var removed = new List<ChildItem>();

            foreach (var column in columns)
            {
                for (var i = 0; i < count; i++)
                {
                    removed.Add(column.Last());
                    column.RemoveLast();
                }
            }
            markerCount -= removed.Count;

            base.RemoveChildren(removed);
        }

        private void PrependRows(
            int first, int last)
        {
            var added = new List<ChildItem>();

            var anchorX = settings.SegmentCount;
            foreach (var column in columns)
            {
                // y runs downward while AddFirst inserts at the front, so each column stays
                // ordered by ascending y. Example: first 3, last 4 inserts 4 first, then 3 ahead
                // of it.
                for (var y = last; y >= first;
                    y--)
                {
                    if (markerCount >= MaxMarkers)
                        break;

                    var marker = new
                        PointMarker(theme, layer,
                            settings.Height * anchorX,
                                settings.Width * y);

                    column.AddFirst(marker);
                    added.Add(marker);
                    markerCount++;
                }

                anchorX++;
            }

            base.AddChildren(added);
        }

        /// <summary>
        /// Takes count markers off the front of every column, mirroring RemoveLastRows.
        /// </summary>
        private void RemoveFirstRows(int count)
        {
            var removed = new List<ChildItem>();

            foreach (var column in columns)
            {
                for (var i = 0; i < count; i++)
                {
                    removed.Add(column.First());
                    column.RemoveFirst();
                }
            }
            markerCount -= removed.Count;

            base.RemoveChildren(removed);
        }

        private void EnsureNotNull(
            object _)
        {
            if (_ == null)
                throw new ArgumentNullException();
        }
    }
}
