using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace LineArrayPlugin
{
    /// <summary>
    /// A background image laid under a zone, a line or the project (the "layout bitmap"): the
    /// image, how wide it is shown (WidthPercent), where it is moved to (SetOffset), and its scale,
    /// given by two image points (StartPoint, EndPoint, in pixels) that lie CalibrationLength
    /// apart in the real world. Saved and loaded under a key; Changed tells the views to redraw it.
    /// </summary>
    internal class PlacementOptions
    {
        public PlacementOptions()
        {
            WidthPercent = 100;
            CalibrationLength = 1f;
        }

        public Bitmap Image { get; set; }

        public int WidthPercent { get; set; }

        public float OffsetX { get; private set; }

        public float OffsetY { get; private set; }

        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }

        public float CalibrationLength { get; set; }

        public event Action Changed;

        public void SetOffset(float x, float y)
        {
            OffsetX = x;
            OffsetY = y;
        }

        /// <summary>
        /// Tells the views the placement changed.
        /// </summary>
        public void yiqp()
        {
            Changed?.Invoke();
        }

        public void Assign(SourceTarget store, string key)
        {
            Load(store, key);
        }

        public void LoadFrom(SourceTarget store, string key)
        {
            Load(store, key);
        }

        /// <summary>
        /// Reads what Save wrote; missing keys keep the current values.
        /// </summary>
        public void Load(SourceTarget store, string key)
        {
            WidthPercent = store.Read(key + ".WidthPercent", WidthPercent);
            OffsetX = (float)store.Read(key + ".OffsetX", (double)OffsetX);
            OffsetY = (float)store.Read(key + ".OffsetY", (double)OffsetY);
            StartPoint = new Point(store.Read(key + ".StartX", StartPoint.X), store.Read(key + ".StartY", StartPoint.Y));
            EndPoint = new Point(store.Read(key + ".EndX", EndPoint.X), store.Read(key + ".EndY", EndPoint.Y));
            CalibrationLength = (float)store.Read(key + ".CalibrationLength", (double)CalibrationLength);
            byte[] bytes = store.ReadBytes(key + ".Image", new byte[0]);
            if (bytes.Length > 0)
            {
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    Image = new Bitmap(System.Drawing.Image.FromStream(stream));
                }
            }
        }

        public void Unassign(SourceTarget store, string key)
        {
            Save(store, key);
        }

        /// <summary>
        /// Writes the placement, the image as PNG bytes.
        /// </summary>
        public void Save(SourceTarget store, string key)
        {
            store.Write(key + ".WidthPercent", WidthPercent);
            store.Write(key + ".OffsetX", (double)OffsetX);
            store.Write(key + ".OffsetY", (double)OffsetY);
            store.Write(key + ".StartX", StartPoint.X);
            store.Write(key + ".StartY", StartPoint.Y);
            store.Write(key + ".EndX", EndPoint.X);
            store.Write(key + ".EndY", EndPoint.Y);
            store.Write(key + ".CalibrationLength", (double)CalibrationLength);
            byte[] bytes = new byte[0];
            if (Image != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    Image.Save(stream, ImageFormat.Png);
                    bytes = stream.ToArray();
                }
            }
            store.WriteBytes(key + ".Image", bytes);
        }
    }
}
