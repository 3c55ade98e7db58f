/*
 * Adapts a PlacementOptions object to the ISkin interface, exposing a background bitmap and its
 * calibration in both directions. The getters read the image, width percentage, offset and the two
 * calibration points out of the options and convert them to Point2D. Height is derived from the
 * bitmap's pixel height and a pixels-per-unit scale. Draw writes all of these values back into the
 * same options object, recomputing CalibrationLength so that Height returns the height passed in,
 * up to rounding of the points to integers, and then raises Invalidated. The options instance
 * belongs to the caller, so changes made to it elsewhere show through the getters.
 */
using System;
using System.Drawing;

namespace LineArrayPlugin
{
    internal class BitmapCalibration : ISkin
    {
        private PlacementOptions options;

        private Action invalidated;

        public AnnotationList Id
        {
            get
            {
                return id;
            }
        }

        private AnnotationList id = new AnnotationList();

        public BitmapCalibration(PlacementOptions options)
        {
            this.options = options;
        }

        public Bitmap Image
        {
            get
            {
                return options.Image;
            }
        }

        public double Height
        {
            get
            {
                // Converts the bitmap's pixel height into units; for example, 600 pixels at 3
                // pixels per unit gives 200.
                return options.Image.Height / GetPixelsPerUnit();
            }
        }

        public double Width
        {
            get
            {
                // WidthPercent is stored as a whole percentage, so a stored 75 reads back as 0.75.
                return options.WidthPercent / 100.0;
            }
        }

        public Point2D Primary
        {
            get
            {
                return new Point2D((double)options.OffsetX, (double)options.OffsetY);
            }
        }

        public Point2D Secondary
        {
            get
            {
                return new Point2D((double)options.StartPoint.X, (double)options.StartPoint.Y);
            }
        }

        public Point2D Accent
        {
            get
            {
                return new Point2D((double)options.EndPoint.X, (double)options.EndPoint.Y);
            }
        }

        private double GetPixelsPerUnit()
        {
            // The pixel distance between StartPoint and EndPoint is divided by the length it
            // represents; a 300-pixel line calibrated as 100 units gives 3 pixels per unit.
            return (new Point2D((double)options.EndPoint.X, (double)options.EndPoint.Y) - new Point2D((double)options.StartPoint.X, (double)options.StartPoint.Y)).Length / options.CalibrationLength;
        }

        public void Draw(Bitmap image, double width, double height, Point2D offset, Point2D start, Point2D end)
        {
            options.Image = image;
            // The cast truncates toward zero, so a width of 0.756 is stored as 75.
            options.WidthPercent = (int)(width * 100.0);
            options.SetOffset((float)offset.X, (float)offset.Y);
            // Point coordinates are truncated to integers, so the calibration line read back can
            // differ slightly from start and end.
            options.StartPoint = new Point((int)start.X, (int)start.Y);
            options.EndPoint = new Point((int)end.X, (int)end.Y);
            // Back-computes the scale so that Height reproduces the height argument. A 600-pixel
            // image drawn at height 200 gives 3 pixels per unit, and a 300-pixel calibration line
            // is then stored as 100 units.
            var pixelsPerUnit = image.Height / height;
            options.CalibrationLength = (float)((end - start).Length / pixelsPerUnit);
            // Raised only after every option has been written, so handlers read a complete set of
            // values.
            RaiseInvalidated();
        }

        /// <summary>
        /// Add and remove use a compare-exchange loop. The combined delegate is stored only if the
        /// field still holds the value it was built from; otherwise the loop retries with the newer
        /// value, so concurrent subscriptions are not lost.
        /// </summary>
        public event Action Invalidated
        {
            add
            {
                Action a = invalidated;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref invalidated, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action a = invalidated;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref invalidated, c, b);
                }
                while (a != b);
            }
        }

        private void RaiseInvalidated()
        {
            // Copying the field first means an unsubscribe between the null check and the call
            // cannot leave a null delegate to invoke.
            var handler = invalidated;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
