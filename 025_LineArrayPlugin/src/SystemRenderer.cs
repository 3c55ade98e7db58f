/*
 * Renders a chart's element visuals into bitmaps through a replaceable RenderAction, which by
 * default paints with the painter from a new PainterProvider. Each public overload picks a size
 * and an area, then RenderBitmap fills the background, paints with hidden axes and zero margins,
 * and draws a black border.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace LineArrayPlugin {
    internal class SystemRenderer: IBitmapFactory {
        private readonly IChartContainer            chart;
        private readonly IPositionHolder            positionHolder;
        private readonly ICollection<ElementVisu>   elements;
        private Action<ICollection<ElementVisu>, Graphics, ChartLayout> renderAction;
        public SystemRenderer(IChartContainer chartContainer, IPositionHolder holder, ICollection<ElementVisu> visuals) {
            chart          = chartContainer;
            positionHolder = holder;
            elements       = visuals;
            RenderAction = (items, graphics, layout) => new PainterProvider().GetPainter().Paint(items, graphics, layout);
        }
        public Action<ICollection<ElementVisu>, Graphics, ChartLayout> RenderAction {
            get {
                return renderAction;
            }
            set {
                renderAction = value;
            }
        }
        /// <summary>
        /// Height follows the position's aspect ratio while the drawn area is the chart extent:
        /// width 800 with a 200×100 position gives ratio 2 and height 400.
        /// </summary>
        public Bitmap CreateBitmap(int width, System.Drawing.Color background) {
            double ratio  = positionHolder.Position.Width / positionHolder.Position.Height;
            int    height = (int)(width / ratio);
            return RenderBitmap(width, height, new Rectangle2(chart.Extent.Min, chart.Extent.Max), background);
        }
        public Bitmap CreateBitmap(System.Drawing.Color background) {
            // Natural size is the extent divided by Metrics.MmPerPixel, scaled by the chart
            // factors and truncated to whole pixels.
            double width  = (chart.Extent.Max.X - chart.Extent.Min.X) / Metrics.MmPerPixel;
            double height = (chart.Extent.Max.Y - chart.Extent.Min.Y) / Metrics.MmPerPixel;
            width                                *= chart.ScaleX;
            height                               *= chart.ScaleY;
            return RenderBitmap((int)width, (int)height, new Rectangle2(chart.Extent.Min, chart.Extent.Max), background);
        }
        /// <summary>
        /// Draws the position rectangle at the exact size given.
        /// </summary>
        public Bitmap CreateBitmapAt(int width, int height, System.Drawing.Color background) {
            return RenderBitmap(width, height, positionHolder.Position, background);
        }
        private Bitmap RenderBitmap(int width, int height, Rectangle2 area, System.Drawing.Color background) {
            Bitmap bitmap = new Bitmap(width, height);
            var    layout = new ChartLayout(width, height, chart.AxisX, chart.AxisY, new BoundingBox2(area.Min, area.Max), new Margins(0, 0, 0, 0),
                               chart.Style, chart.ScaleX, chart.ScaleY, AxisKind.Hidden, chart.GridOptions, AxisScale.Hidden);
            using (Graphics graphics = Graphics.FromImage(bitmap)) {
                using (Brush brush = new SolidBrush(background)) {
                    graphics.FillRectangle(brush, 0, 0, width, height);
                    RenderAction(elements, graphics, layout);
                    // The border is drawn at width - 1 and height - 1 so it stays inside the
                    // bitmap.
                    graphics.DrawRectangle(Pens.Black, 0, 0, width - 1, height - 1);
                }
            }
            return bitmap;
        }
    }
}
