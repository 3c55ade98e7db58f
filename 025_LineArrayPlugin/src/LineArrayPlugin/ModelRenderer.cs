using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Draws a source's side-view outlines (the rigging view, the report images) in model
    /// coordinates, with Y up: the graphics' transform maps the model onto the picture. With
    /// Dimensions it adds the overall height and depth as dimension lines. It also widens a
    /// model rectangle by margins and measures an array's splay angle.
    /// </summary>
    internal static class ModelRenderer
    {
        [Flags]
        public enum RenderFlags
        {
            None = 0,
            Outline = 1,
            Outlines = Outline,
            qtgx = Outline,
            Dimensions = 2,
        }

        // The dimension lines stand this share of the outlines' size away from them.
        private const float DimensionGap = 0.05f;

        /// <summary>
        /// Widens the rectangle by the margins, in model units: top is added above (larger Y, the
        /// rectangle's Bottom), bottom below (smaller Y, its Top), left and right on their sides.
        /// </summary>
        public static void AddMargins(ref RectangleF bounds, float top, float right, float bottom, float left)
        {
            bounds = RectangleF.FromLTRB(bounds.Left - left, bounds.Top - bottom, bounds.Right + right, bounds.Bottom + top);
        }

        public static void InflateRect(ref RectangleF bounds, float top, float right, float bottom, float left) =>
            AddMargins(ref bounds, top, right, bottom, left);

        public static void InflateForDimensions(ref RectangleF bounds, float top, float right, float bottom, float left) =>
            AddMargins(ref bounds, top, right, bottom, left);

        public static void yape(ref RectangleF bounds, float top, float right, float bottom, float left) =>
            AddMargins(ref bounds, top, right, bottom, left);

        /// <summary>
        /// Draws the source's outlines (filled in the theme's chart background, outlined in its chart
        /// foreground colour, as the rigging view's chart) and, with Dimensions, its overall height
        /// to the right and its depth below.
        /// </summary>
        public static void Render(IWorkspaceItem source, Graphics graphics, RenderFlags flags)
        {
            List<GraphicsPath> outlines = source.GetOutlines(source.Settings.X, source.Settings.Y, false);
            if (outlines.Count == 0)
            {
                return;
            }

            using (var pen = new Pen(ThemeManager.ActiveTheme.GetColor("Charts_ForegroundColor").Color, 0f))
            using (var fill = new SolidBrush(ThemeManager.ActiveTheme.GetColor("Charts_BackroundColor").Color))
            {
                if ((flags & RenderFlags.Outline) != 0)
                {
                    foreach (GraphicsPath path in outlines)
                    {
                        graphics.FillPath(fill, path);
                        graphics.DrawPath(pen, path);
                    }
                }

                if ((flags & RenderFlags.Dimensions) != 0)
                {
                    DrawDimensions(graphics, pen, Bounds(outlines));
                }
            }
        }

        public static void Draw(IWorkspaceItem source, Graphics graphics, RenderFlags flags) => Render(source, graphics, flags);

        /// <summary>
        /// Draws the height limits that hold for the source (its own or the project's) as dashed
        /// lines across the whole picture: the upper one at UpperLimit and the lower one at
        /// LowerLimit, each only while it is switched on.
        /// </summary>
        public static void RenderLayout(LimitRange limits, IWorkspaceItem source, Graphics graphics)
        {
            if (limits == null)
            {
                return;
            }

            RectangleF visible = graphics.VisibleClipBounds;
            using (var pen = new Pen(Color.Gray, 0f) { DashStyle = DashStyle.Dash })
            {
                if (limits.UpperLimitEnabled)
                {
                    graphics.DrawLine(pen, visible.Left, (float)limits.UpperLimit, visible.Right, (float)limits.UpperLimit);
                }

                if (limits.LowerLimitEnabled)
                {
                    graphics.DrawLine(pen, visible.Left, (float)limits.LowerLimit, visible.Right, (float)limits.LowerLimit);
                }
            }
        }

        public static void yape(IWorkspaceItem source, Graphics graphics, RenderFlags flags) => Render(source, graphics, flags);

        /// <summary>
        /// The splay angle of an array in degrees: how far the last box's top edge is turned from
        /// the first box's, counter-clockwise positive; and each box's first corner.
        /// </summary>
        public static void GetSplayAngle(IWorkspaceItem source, out double angle, out PointF[] points)
        {
            List<GraphicsPath> outlines = source.GetOutlines(source.Settings.X, source.Settings.Y, false)
                .Where(path => path.PointCount >= 2).ToList();
            points = outlines.Select(path => path.PathPoints[0]).ToArray();
            if (outlines.Count < 2)
            {
                angle = 0.0;
                return;
            }

            double first = EdgeAngle(outlines[0]);
            double last = EdgeAngle(outlines[outlines.Count - 1]);
            double turn = last - first;
            while (turn > Math.PI)
            {
                turn -= 2 * Math.PI;
            }

            while (turn <= -Math.PI)
            {
                turn += 2 * Math.PI;
            }

            angle = turn * 180.0 / Math.PI;
        }

        public static void yape(IWorkspaceItem source, out double angle, out PointF[] points) => GetSplayAngle(source, out angle, out points);

        private static double EdgeAngle(GraphicsPath path)
        {
            PointF[] p = path.PathPoints;
            return Math.Atan2(p[1].Y - p[0].Y, p[1].X - p[0].X);
        }

        private static RectangleF Bounds(IEnumerable<GraphicsPath> outlines)
        {
            RectangleF result = RectangleF.Empty;
            bool first = true;
            foreach (GraphicsPath path in outlines)
            {
                RectangleF b = path.GetBounds();
                result = first ? b : RectangleF.Union(result, b);
                first = false;
            }

            return result;
        }

        private static void DrawDimensions(Graphics graphics, Pen pen, RectangleF bounds)
        {
            float gap = DimensionGap * Math.Max(bounds.Width, bounds.Height);

            // Height, to the right of the outlines.
            float x = bounds.Right + gap;
            graphics.DrawLine(pen, x, bounds.Top, x, bounds.Bottom);
            graphics.DrawLine(pen, bounds.Right, bounds.Top, x + gap / 2, bounds.Top);
            graphics.DrawLine(pen, bounds.Right, bounds.Bottom, x + gap / 2, bounds.Bottom);
            DrawLabel(graphics, FormatLength(bounds.Height), new PointF(x + gap / 2, bounds.Top + bounds.Height / 2), gap, pen.Color);

            // Depth, below the outlines (the smaller Y is the rectangle's Top).
            float y = bounds.Top - gap;
            graphics.DrawLine(pen, bounds.Left, y, bounds.Right, y);
            graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Left, y - gap / 2);
            graphics.DrawLine(pen, bounds.Right, bounds.Top, bounds.Right, y - gap / 2);
            DrawLabel(graphics, FormatLength(bounds.Width), new PointF(bounds.Left + bounds.Width / 2, y - gap / 2), gap, pen.Color);
        }

        private static string FormatLength(double metres) => DisplayUnits.ToLength(metres).ToString("0.00") + " " + DisplayUnits.LengthUnit;

        // Text is drawn upright: the Y flip of the model transform is undone around the anchor.
        private static void DrawLabel(Graphics graphics, string text, PointF anchor, float height, Color colour)
        {
            System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
            try
            {
                graphics.TranslateTransform(anchor.X, anchor.Y);
                graphics.ScaleTransform(1f, -1f);
                using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(height, 1e-6f), GraphicsUnit.World))
                using (var brush = new SolidBrush(colour))
                {
                    graphics.DrawString(text, font, brush, PointF.Empty);
                }
            }
            finally
            {
                graphics.Restore(state);
            }
        }
    }
}
