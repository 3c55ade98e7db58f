namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Paints the top view's level map in the background (ICalculatorHost): for a request
    /// (Attach) it colours, for each height band of the markers, a cell of the band's finest grid's
    /// step around every marker of the peak mask (a marker of a coarser grid too carries
    /// the finer grids' bits, as the level statistics count it) by its level, and tells the
    /// bitmaps (Changed) once done.
    /// A marker's level is its computed one, else the Calculator's value for it. With Relative,
    /// cells more than RelativeRangeDb below the colour scale's upper end stay clear (the top view
    /// then sets the scale's upper end to the zones' highest level). A new request cancels a
    /// running one; Detach cancels without a new one.
    /// </summary>
    internal class MappingBitmapsWorker : ICalculatorHost
    {
        private const int MaxSide = 4096;
        private readonly LatestRequestWorker<CalculationSource, BitmapCache> worker;

        public MappingBitmapsWorker()
        {
            worker = new LatestRequestWorker<CalculationSource, BitmapCache>((source, cancelled) => Paint(source, Calculator, cancelled), cache => Changed?.Invoke(this, cache));
        }

        public CurveFunction Calculator { get; set; }

        public event ValueChangedHandler2 Changed;

        public void Attach(CalculationSource source)
        {
            worker.Run(source);
        }

        public void Detach()
        {
            worker.Cancel();
        }

        private static BitmapCache Paint(CalculationSource source, CurveFunction calculator, Func<bool> cancelled)
        {
            List<BeamMarker> markers = source.Markers == null ? new List<BeamMarker>() : source.Markers.Where(marker => marker != null).ToList();
            double resolution = source.Resolution > 0 ? source.Resolution : 1;
            if (markers.Count == 0)
            {
                return new BitmapCache(RectangleF.Empty, resolution);
            }
            Dictionary<BeamMarker, double> levels = new Dictionary<BeamMarker, double>();
            foreach (BeamMarker marker in markers)
            {
                double level = marker.HasData || calculator == null ? marker.Level : calculator(marker);
                levels[marker] = level;
            }
            // A band's cells span its finest grid's step, its weight times the resolution (GridSink).
            double reach = resolution * markers.Max(m => m.Alignment.FindHighestSetBit().GetWeight()) / 2;
            double minX = markers.Min(marker => marker.Position.X) - reach;
            double maxX = markers.Max(marker => marker.Position.X) + reach;
            double minY = markers.Min(marker => marker.Position.Y) - reach;
            double maxY = markers.Max(marker => marker.Position.Y) + reach;
            double scale = Math.Min(1 / resolution, MaxSide / Math.Max(maxX - minX, maxY - minY));
            int width = Math.Max(1, (int)Math.Ceiling((maxX - minX) * scale));
            int height = Math.Max(1, (int)Math.Ceiling((maxY - minY) * scale));
            RectangleF area = new RectangleF((float)minX, (float)minY, (float)(maxX - minX), (float)(maxY - minY));
            BitmapCache cache = new BitmapCache(area, resolution);
            foreach (IGrouping<Alignment4, BeamMarker> band in markers.Where(marker => (marker.Alignment & source.Peak) != 0).GroupBy(marker => marker.Alignment))
            {
                Bitmap bitmap = new Bitmap(width, height);
                int step = band.Key.FindHighestSetBit().GetWeight();
                int cell = Math.Max(1, (int)Math.Ceiling(step * resolution * scale));
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Transparent);
                    foreach (BeamMarker marker in band)
                    {
                        if (cancelled())
                        {
                            bitmap.Dispose();
                            return cache;
                        }
                        double level = levels[marker];
                        if (source.Relative && level < source.Colors.Maximum - source.RelativeRangeDb)
                        {
                            continue;
                        }
                        using (Brush brush = new SolidBrush(source.Colors.GetColor(level)))
                        {
                            int x = (int)((marker.Position.X - minX) * scale) - cell / 2;
                            // Rows run from the top, y from the bottom.
                            int y = (int)((maxY - marker.Position.Y) * scale) - cell / 2;
                            graphics.FillRectangle(brush, x, y, cell, cell);
                        }
                    }
                }
                cache[band.Key] = bitmap;
            }
            return cache;
        }
    }
}
