/*
 * Renders the top view into bitmaps. Each bitmap combines the project view painted through a
 * world-to-pixel matrix, a signal overlay from SystemRenderer and numbered labels for workspace
 * items. When mapping is active, a 50-pixel colour legend is appended on the right. RenderImage
 * frames the whole padded workspace, RenderRegion frames a given world rectangle, and RenderView
 * starts from the BitmapProvider's bitmap; callers own the returned bitmap.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    internal class ProjectImageRenderer 
    {
        private readonly TopViewDockContent view;
        private readonly BitmapProvider bitmapProvider;
        private readonly ColorSpectrumModel spectrum;
        private readonly ISignalHolder signals;
        private readonly IHasShape shapeSource;
        private readonly IColorSetting numberBackColor;
        private readonly IColorSetting numberColor;
        public ProjectImageRenderer(TopViewDockContent view, BitmapProvider bitmapProvider, ColorSpectrumModel spectrum, ISignalHolder signals, IHasShape shapeSource, IColorSetting numberBackColor, IColorSetting numberColor)
        {
            this.view = view;
            this.bitmapProvider = bitmapProvider;
            this.spectrum = spectrum;
            this.signals = signals;
            this.shapeSource = shapeSource;
            this.numberBackColor = numberBackColor;
            this.numberColor = numberColor;
        }
        /// <summary>
        /// The returned bitmap is 50 pixels wider than width when the legend is shown.
        /// </summary>
        public Bitmap RenderImage(int width, int height)
        {
            Bitmap bitmap = this.CreateProjectBitmap(width, height, this.GetPaddedBounds(width, height));
            this.AppendLegend(ref bitmap);
            return bitmap;
        }
        /// <summary>
        /// Paints neither the project view nor the numbers itself. It overlays the shape-based
        /// signals on the provider's bitmap, appends the legend, then adds a one-pixel black frame
        /// around the final, possibly widened, bitmap.
        /// </summary>
        public Bitmap RenderView()
        {
            Bitmap bitmap = this.CreateBaseBitmap();
            this.AppendLegend(ref bitmap);
            this.DrawBorder(bitmap);
            return bitmap;
        }
        private void DrawBorder(Bitmap bitmap)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                using (Pen pen = new Pen(Color.Black, 1f))
                {
                    graphics.DrawRectangle(pen, 0, 0, bitmap.Width - 1, bitmap.Height - 1);
                }
            }
        }
        private Bitmap CreateBaseBitmap()
        {
            Bitmap bitmap = this.bitmapProvider.ufof();
            this.DrawShapeSignals(bitmap);
            return bitmap;
        }
        /// <summary>
        /// True only when the mapping setting is on and both the ydqy and ydqz collections of the
        /// view are non-empty. CreateLegend tests the same conditions plus spectrum.CanMove.
        /// </summary>
        private bool IsMappingShown
        {
            get
            {   
            return MainWindow.AppSettings.MappingSettingsMappingOn && this.view.ldtc.ydqy.Count > 0 && this.view.ldtc.ydqz.Count > 0;

            }
        }
        /// <summary>
        /// Pads the workspace bounds by 10% on each side, then grows one axis so the rectangle
        /// takes the bitmap's aspect ratio while staying centred. Example: padded bounds 100 × 50
        /// and a 200 × 200 bitmap give scaleX 0.5 and scaleY 0.25, so extraHeight = 50 × 0.5 / 0.25
        /// − 50 = 50. The height becomes 100 and Y decreases by 25, giving a square that matches
        /// the square bitmap.
        /// </summary>
        private RectangleF GetPaddedBounds(int width, int height)
        {
            RectangleF rectangleF = this.view.ldtc.GetBounds();
            rectangleF.X -= rectangleF.Width * 0.1f;
            rectangleF.Y -= rectangleF.Height * 0.1f;
            rectangleF.Width *= 1.2f;
            rectangleF.Height *= 1.2f;

            // The legend is appended beside the bitmap, so the horizontal scale is measured
            // against the full width.
            float scaleX = rectangleF.Width / (float)width;
            float scaleY = rectangleF.Height / (float)height;
            if (scaleX > scaleY)
            {
                float extraHeight = (rectangleF.Height * scaleX / scaleY) - rectangleF.Height;
                rectangleF.Height += extraHeight;
                rectangleF.Y -= extraHeight / 2f;
            }
            else if (scaleX < scaleY)
            {
                float extraWidth = (rectangleF.Width * scaleY / scaleX) - rectangleF.Width;
                rectangleF.Width += extraWidth;
                rectangleF.X -= extraWidth / 2f;
            }
            return rectangleF;
        }
        /// <summary>
        /// Swaps the caller's bitmap, through ref, for a new one 50 pixels wider holding both
        /// images, and disposes the old bitmap and the legend. When mapping is not shown, the
        /// bitmap is left untouched.
        /// </summary>
        private void AppendLegend(ref Bitmap bitmap)
        {
            if (this.IsMappingShown)
            {
                Bitmap legend = this.CreateLegend(0x32, bitmap.Height);
                Bitmap image = new Bitmap(bitmap.Width + 50, bitmap.Height);
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    graphics.DrawImage(bitmap, 0, 0);
                    graphics.DrawImage(legend, bitmap.Width, 0);
                }
                legend.Dispose();
                bitmap.Dispose();
                bitmap = image;
            }
        }
        private Bitmap CreateLegend(int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                using (SolidBrush brush = new SolidBrush(Color.White))
                {
                    // Filling two pixels past every edge makes sure the white background covers
                    // the whole bitmap.
                    graphics.FillRectangle(brush, -2, -2, width + 4, height + 4);
                }
                if ((MainWindow.AppSettings.MappingSettingsMappingOn && (this.view.ldtc.ydqy.Count > 0)) && ((this.view.ldtc.ydqz.Count > 0) && this.spectrum.CanMove))
                {
                    this.spectrum.Start.bxnk(graphics, width, height);
                }
            }
            return bitmap;
        }
        public Bitmap RenderRegion(int width, int height, RectangleF area)
        {
            return this.CreateProjectBitmap(width, height, area);
        }
        private Bitmap CreateProjectBitmap(int width, int height, RectangleF area)
        {
            Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // Maps the area's top-left corner to the bitmap's bottom-left, its top-right to the
            // bottom-right and its bottom-left to the pixel origin. As a result, world Y grows
            // upward on screen while X keeps its direction.
            Matrix matrix = new Matrix(area, new PointF[] { new PointF(0f, (float)height), new PointF((float)width, (float)height), new PointF(0f, 0f) });
            using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                using (SolidBrush brush = new SolidBrush(Color.White))
                {
                    graphics.FillRectangle(brush, -2, -2, width + 4, height + 4);
                }
                graphics.Transform = matrix;
                this.view.PaintView(new PaintContext(new PaintEventArgs(graphics, new Rectangle(0, 0, width, height)), false), new RectangleF(0f, 0f, (float)width, (float)height), Permissions.wapo | Permissions.wapp);
                // Reset to identity so the frame is drawn in pixels along the bitmap's edge rather
                // than in world units.
                graphics.Transform = new Matrix();
                graphics.DrawRectangle(Pens.Black, 0, 0, width - 1, height - 1);

            }
            // Signals go over the painted view and the numbers over both, so this order decides
            // what stays visible.
            this.DrawSignals(area, bitmap);
            this.DrawNumbers(bitmap, matrix);
            return bitmap;
        }
            private void DrawSignals(RectangleF bounds, Bitmap bitmap)
        {
            ViewportBoundsProvider area = new ViewportBoundsProvider();
            area.Position.uudi(new Point2D((double)bounds.Left, (double)bounds.Top),
            new Point2D((double)bounds.Right, (double)bounds.Bottom));
            using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                // The overlay has the bitmap's size and a transparent background, so drawing it at
                // the origin leaves the view visible underneath.
                Bitmap image = new SystemRenderer(signals.Input, area, new List<ElementVisu> { signals.Output }).CreateBitmapAt(bitmap.Width, bitmap.Height, Color.Transparent);
                graphics.DrawImage(image, 0, 0);
            }
        }
        private void DrawShapeSignals(Bitmap bitmap)
        {
            using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                Bitmap image = new SystemRenderer(signals.Input, shapeSource.Shape, new List<ElementVisu> { signals.Output }).CreateBitmap(bitmap.Width, Color.Transparent);
                graphics.DrawImage(image, 0, 0);
            }
        }
        private void DrawNumbers(Bitmap bitmap, Matrix matrix)
        {
            using (Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.Transform = matrix;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                // World units per pixel along X, taken from the matrix's horizontal scale. With a
                // 100-unit-wide area in a 200-pixel bitmap it is 0.5, so a 24 × 0.5 = 12-unit font
                // comes out about 24 pixels high.
                float width = Math.Abs((float)(1f / graphics.Transform.Elements[0]));
                foreach (IWorkspaceItem source in this.view.ldtc.srpw())
                {
                    this.DrawNumber(source, width, graphics);
                }
            }
        }
        /// <summary>
        /// Draws the item's 1-based position in ldtc.Views as a filled text path in world
        /// coordinates, in numberColor. The brush's first colour, taken from numberBackColor, is
        /// overwritten before any drawing.
        /// </summary>
        private void DrawNumber(IWorkspaceItem source, float scale, Graphics graphics)
        {
            using (SolidBrush brush = new SolidBrush(this.numberBackColor.ipxu.get_uvme(ColorRole.Default)))
            {
                brush.Color = this.numberColor.ipxs;
                GraphicsPath path = new GraphicsPath();
                path.AddString((this.view.ldtc.Views.IndexOf(source) + 1).ToString(), FontFamily.GenericSansSerif, 0, 24f * scale, default(PointF), StringFormat.GenericDefault);
                RectangleF bounds = path.GetBounds();
                Matrix matrix = new Matrix();
                // Scale and Translate default to prepend order, so each path point is translated
                // first and then mirrored in Y. This undoes the flip in the graphics transform and
                // keeps the digits upright. The path's bottom lands at source.Height and its top
                // one text height above it, centred horizontally on source.Width.
                matrix.Scale(1f, -1f);
                matrix.Translate((float)source.Width - (bounds.Width / 2f) - bounds.X, (float)-source.Height - bounds.Height - bounds.Y);
                path.Transform(matrix);
                graphics.FillPath(brush, path);
            }
        }
    }
}
