namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Paints the side view's level map in the background (IRegistry): for a request (Register)
    /// it colours, in the side view's plane (the projection's frame), a cell around every marker
    /// with a band of the request's peak (as the top view's painter) by its level with the side
    /// view's colour scale, the cells of coarser bands first, and tells the image with the plane
    /// corners it spans (Changed) once done. A new request cancels a running one; Unregister cancels and tells the
    /// image is gone (Ready).
    /// </summary>
    internal class CalculationRegistry : IRegistry
    {
        private const int MaxSide = 4096;
        private readonly ISelectableItem colorSpectrum;
        private readonly IProvidedItem projection;
        private readonly LatestRequestWorker<Request, PaintedImage> worker;

        public CalculationRegistry(ISelectableItem colorSpectrum, IProvidedItem projection)
        {
            Guard.NotNull(colorSpectrum, "colorSpectrum");
            Guard.NotNull(projection, "projection");
            this.colorSpectrum = colorSpectrum;
            this.projection = projection;
            worker = new LatestRequestWorker<Request, PaintedImage>(Paint, image => Changed?.Invoke(this, image.Args));
        }

        public event ElementChangedHandler Changed;

        public event Action Ready;

        public void Register(RegistryEntry entry)
        {
            // The frame and the colours are taken now, so the worker reads no shared state.
            worker.Run(new Request(entry, projection.Value, colorSpectrum.Size()));
        }

        public void Unregister()
        {
            worker.Cancel();
            Ready?.Invoke();
        }

        private static PaintedImage Paint(Request request, Func<bool> cancelled)
        {
            RegistryEntry entry = request.Entry;
            double resolution = entry.Resolution > 0 ? entry.Resolution : 1;
            List<BeamMarker> markers = entry.Markers == null
                ? new List<BeamMarker>()
                : entry.Markers.Where(marker => marker != null && (marker.Alignment & entry.Peak) != 0 && !double.IsNaN(marker.Level)).ToList();
            // The plane area spans the cell centres; the image reaches half a cell beyond them.
            double minX = entry.MinX - resolution / 2;
            double maxX = entry.MaxX + resolution / 2;
            double minY = entry.MinY - resolution / 2;
            double maxY = entry.MaxY + resolution / 2;
            if (markers.Count == 0 || !(maxX > minX) || !(maxY > minY))
            {
                return null;
            }
            double scale = Math.Min(1 / resolution, MaxSide / Math.Max(maxX - minX, maxY - minY));
            int width = Math.Max(1, (int)Math.Ceiling((maxX - minX) * scale));
            int height = Math.Max(1, (int)Math.Ceiling((maxY - minY) * scale));
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.Transparent);
                // A marker stands for a cell as wide as its coarsest band's spacing (FindLowestSetBit
                // starts at the coarsest); the coarse cells are painted first, so the finer ones lie
                // over them.
                foreach (BeamMarker marker in markers.OrderByDescending(m => m.Alignment.FindLowestSetBit().GetWeight()))
                {
                    if (cancelled())
                    {
                        bitmap.Dispose();
                        return null;
                    }
                    Point2D place = request.Frame.ToFrame(new Point3D(marker.Position.X, marker.Position.Y, marker.Position.Z));
                    int cell = Math.Max(1, (int)Math.Ceiling(resolution * marker.Alignment.FindLowestSetBit().GetWeight() * scale));
                    int x = (int)((place.X - minX) * scale) - cell / 2;
                    // Rows run from the top, heights from the bottom.
                    int y = (int)((maxY - place.Y) * scale) - cell / 2;
                    using (Brush brush = new SolidBrush(request.Colors.GetColor(marker.Level)))
                    {
                        graphics.FillRectangle(brush, x, y, cell, cell);
                    }
                }
            }
            return new PaintedImage(new ElementChangedArgs(bitmap, new Point2D(minX, minY), new Point2D(maxX, maxY)));
        }

        /// <summary>A painted image with its corners; disposing it frees the image.</summary>
        private sealed class PaintedImage : IDisposable
        {
            public PaintedImage(ElementChangedArgs args)
            {
                Args = args;
            }

            public ElementChangedArgs Args { get; }

            public void Dispose()
            {
                ((Bitmap)Args.oivy).Dispose();
            }
        }

        private sealed class Request
        {
            public Request(RegistryEntry entry, CoordinateFrame frame, ColorBlendSettings colors)
            {
                Entry = entry;
                Frame = frame;
                Colors = colors;
            }

            public RegistryEntry Entry { get; }

            public CoordinateFrame Frame { get; }

            public ColorBlendSettings Colors { get; }
        }
    }
}
