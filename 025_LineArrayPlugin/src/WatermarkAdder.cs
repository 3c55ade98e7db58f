/*
 * Draws the project title onto a bitmap in place as a watermark. The title becomes a text path,
 * the path is moved to the top right, and it is filled with a semi-transparent black brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LineArrayPlugin
{
    internal class WatermarkAdder : IBitmapSink
    {
        private readonly IProjectInfo projectInfo;

        public WatermarkAdder(IProjectInfo projectInfo)
        {
            if (projectInfo == null)
            {
                throw new ArgumentNullException("appCustomization");
            }

            this.projectInfo = projectInfo;
        }

        public void AddWatermark(Bitmap bitmap)
        {
            Graphics graphics = CreateGraphics(bitmap);
            GraphicsPath path = CreateTextPath();
            PositionPath(bitmap, path);
            FillPath(graphics, path);
        }

        private Graphics CreateGraphics(Bitmap bitmap)
        {
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            return graphics;
        }

        private GraphicsPath CreateTextPath()
        {
            GraphicsPath path = new GraphicsPath();
            // Keeps the font's own style bits, adds Bold, and uses 1.5 times the font size.
            path.AddString(projectInfo.Title, projectInfo.Font.FontFamily, (int)(projectInfo.Font.Style | FontStyle.Bold), projectInfo.Font.Size * 1.5f, default(PointF), new StringFormat());
            return path;
        }

        private static void PositionPath(Bitmap bitmap, GraphicsPath path)
        {
            RectangleF bounds = path.GetBounds();
            Matrix matrix = new Matrix();
            // Moves the path's right edge to 102 pixels inside the bitmap's right border and its
            // top edge to 2 pixels down; on an 800-pixel bitmap the text ends at x = 698.
            matrix.Translate(bitmap.Width - bounds.Right - 102f, -bounds.Top + 2f);
            path.Transform(matrix);
        }

        private static void FillPath(Graphics graphics, GraphicsPath path)
        {
            // Alpha 63 of 255 is roughly 25% opacity.
            SolidBrush brush = new SolidBrush(Color.FromArgb(63, Color.Black));
            graphics.FillPath(brush, path);
        }
    }
}
