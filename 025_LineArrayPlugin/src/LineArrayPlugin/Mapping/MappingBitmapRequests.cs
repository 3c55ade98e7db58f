namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// A request for the side-view level bitmaps: the markers (with their levels), the grid
    /// resolution in m, the highest height band among them, and the extent of the grid (x from
    /// MinX to MaxX, y from MinY to MaxY).
    /// </summary>
    internal class RegistryEntry
    {
        public RegistryEntry(IList<BeamMarker> markers, double resolution, Alignment4 peak, double minX, double maxX, double minY, double maxY)
        {
            Markers = markers;
            Resolution = resolution;
            Peak = peak;
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
        }

        public IList<BeamMarker> Markers { get; private set; }

        public double Resolution { get; private set; }

        public Alignment4 Peak { get; private set; }

        public double MinX { get; private set; }

        public double MaxX { get; private set; }

        public double MinY { get; private set; }

        public double MaxY { get; private set; }
    }

    internal class ynsc : RegistryEntry
    {
        public ynsc(IList<BeamMarker> markers, double resolution, Alignment4 peak, double minX, double maxX, double minY, double maxY)
            : base(markers, resolution, peak, minX, maxX, minY, maxY)
        {
        }
    }

    /// <summary>
    /// A request for the top-view level map: the markers, the grid resolution, the highest
    /// height band, the colour scale, whether to draw the zones' outlines (Outline), and whether
    /// levels are shown relative to the highest one over RelativeRangeDb.
    /// </summary>
    internal class CalculationSource
    {
        public CalculationSource(IList<BeamMarker> markers, double resolution, Alignment4 peak, ColorBlendSettings colors, bool outline, bool relative, double relativeRangeDb)
        {
            Markers = markers;
            Resolution = resolution;
            Peak = peak;
            Colors = colors;
            Outline = outline;
            Relative = relative;
            RelativeRangeDb = relativeRangeDb;
        }

        public IList<BeamMarker> Markers { get; private set; }

        public double Resolution { get; private set; }

        public Alignment4 Peak { get; private set; }

        public ColorBlendSettings Colors { get; private set; }

        public bool Outline { get; private set; }

        public bool Relative { get; private set; }

        public double RelativeRangeDb { get; private set; }
    }

    internal class ynsb : CalculationSource
    {
        public ynsb(IList<BeamMarker> markers, double resolution, Alignment4 peak, ColorBlendSettings colors, bool outline, bool relative, double relativeRangeDb)
            : base(markers, resolution, peak, colors, outline, relative, relativeRangeDb)
        {
        }
    }

    /// <summary>
    /// The level bitmaps a worker made, one a height band.
    /// </summary>
    internal class BitmapCache : IDisposable
    {
        private readonly Dictionary<Alignment4, Bitmap> bitmaps = new Dictionary<Alignment4, Bitmap>();

        public BitmapCache(RectangleF area, double resolution)
        {
            Area = area;
            Resolution = resolution;
        }

        /// <summary>
        /// The area (in m) the bitmaps cover.
        /// </summary>
        public RectangleF Area { get; private set; }

        /// <summary>
        /// The resolution (in m) the cells were painted by, the grid's spacing: a band's cells are its
        /// finest grid's weight times it.
        /// </summary>
        public double Resolution { get; private set; }

        public IEnumerable<Alignment4> Bands => bitmaps.Keys;

        public Bitmap this[Alignment4 band]
        {
            get
            {
                Bitmap bitmap;
                return bitmaps.TryGetValue(band, out bitmap) ? bitmap : null;
            }
            set
            {
                Bitmap old;
                if (bitmaps.TryGetValue(band, out old) && !ReferenceEquals(old, value))
                {
                    old.Dispose();
                }
                bitmaps[band] = value;
            }
        }

        public void Dispose()
        {
            foreach (var bitmap in bitmaps.Values)
            {
                bitmap.Dispose();
            }
            bitmaps.Clear();
        }
    }

    /// <summary>
    /// A level snapshot image is ready: oivy is the image, siwj and siwk the corners (in m) it is
    /// placed between (the lower left and upper right).
    /// </summary>
    internal class ElementChangedArgs : EventArgs
    {
        public ElementChangedArgs(Bitmap image, Point2D lowerLeft, Point2D upperRight)
        {
            oivy = new PlacedImage(image, lowerLeft, upperRight);
        }

        /// <summary>The image with its corners (SnapshotLayer reads them on it).</summary>
        public PlacedImage oivy { get; private set; }

        public Point2D siwj => oivy.siwj;

        public Point2D siwk => oivy.siwk;

        /// <summary>A snapshot image and the corners it is placed between; it is the image.</summary>
        internal class PlacedImage
        {
            public PlacedImage(Bitmap image, Point2D lowerLeft, Point2D upperRight)
            {
                Image = image;
                siwj = lowerLeft;
                siwk = upperRight;
            }

            public Bitmap Image { get; }

            public Point2D siwj { get; }

            public Point2D siwk { get; }

            public static implicit operator Bitmap(PlacedImage placed) => placed?.Image;
        }
    }

    /// <summary>
    /// The air a sound path goes through: temperature in °C, relative humidity in %, pressure in
    /// Pa.
    /// </summary>
    internal interface IPathRef
    {
        double Temperature { get; }

        double Humidity { get; }

        double Pressure { get; }
    }

    /// <summary>
    /// A running step of the calculation's data flow; rvih stops it.
    /// </summary>
    internal interface IDataObjectLink
    {
        void rvih();
    }
}

