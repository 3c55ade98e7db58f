/*
 * ChartPainter draws a tree of visuals. Paint sorts the top items by z-order and paints each one
 * with the identity mapping. PaintVisual handles an OverlayBase or a VisuBase: it composes the
 * item's placement (qvgd for overlays, Placement for visuals) with its parent's mapping, draws
 * each kind of primitive through ChartLayout.ToPixel, and recurses into the children in order,
 * down to MaxDepth. The over field carries a highlight colour down the recursion and is reset
 * after each visual. PainterProvider hands out new painters, and PolygonShape is one of the
 * outlines DrawOutline can draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A closed outline filled with one colour and stroked with another (the arrow head of the
    /// view's corner arrow).
    /// </summary>
    internal class PolygonShape : IBorderShape
    {
        public PolygonShape(PointList points, IColorSetting fillColor, IColorSetting outlineColor)
        {
            Points = points;
            FillColor = fillColor;
            OutlineColor = outlineColor;
        }

        public PointList Points { get; }

        public IColorSetting FillColor { get; }

        public IColorSetting OutlineColor { get; }
    }

    /// <summary>Hands out the painter that draws the 2-D views' visuals into pictures.</summary>
    internal class PainterProvider
    {
        public ChartPainter GetPainter()
        {
            // Each call returns a separate painter with its own Highlight and over state.
            return new ChartPainter();
        }
    }

    /// <summary>
    /// Draws the visuals of a 2-D view (overlays and visuals, with their child visuals) onto a
    /// picture laid out by a ChartLayout: lower z-order first, each visual placed in its parent's
    /// coordinates by its placement, hidden ones left out. Lines are drawn as polylines, outlines
    /// filled and stroked, images at their place; a highlighted visual takes the Highlight colour.
    /// </summary>
    internal class ChartPainter
    {
        /// <summary>
        /// Depth counts from 0 at the top, so items nested more than 32 levels below it are not
        /// drawn. A visual that contains itself also stops here instead of recursing without end.
        /// </summary>
        private const int MaxDepth = 32;

        // The colour a highlighted visual (and what it holds) is drawn in while it is painted.
        private IColorSetting over;

        /// <summary>
        /// The colour highlighted visuals are drawn in instead of their own (none: their own).
        /// </summary>
        public IColorSetting Highlight { get; set; }

        public void Paint(ICollection<ElementVisu> items, Graphics graphics, ChartLayout layout)
        {
            // Antialiasing is switched on for the caller's Graphics and stays on after Paint
            // returns.
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (ChildItem item in ByOrder(items))
            {
                PaintVisual(item, graphics, layout, point => point, 0);
            }
        }

        private static IEnumerable<ChildItem> ByOrder(IEnumerable<ChildItem> items)
        {
            // OrderBy is stable, so items with the same order keep their given sequence. Example:
            // orders 2, 0, -1 paint as -1, 0, 2, and the later items cover the earlier ones.
            return items.Where(item => item != null).OrderBy(OrderOf);
        }

        private static int OrderOf(ChildItem item)
        {
            var overlay = item as OverlayBase;
            // Items that are neither overlays nor visuals count as order 0.
            if (overlay != null) return overlay.ZOrder;
            var visual = item as VisuBase;
            return visual != null ? visual.ZIndex : 0;
        }

        // The distinct collections among several names for one list.
        private static IEnumerable<T> Union<T>(params ICollection<T>[] lists) where T : class
        {
            // When several properties return the same collection it is flattened only once, and an
            // item found in two lists is drawn once, where it first appears.
            return lists.Where(list => list != null).Distinct().SelectMany(list => list).Where(item => item != null).Distinct();
        }

        private void PaintVisual(ChildItem item, Graphics graphics, ChartLayout layout, Func<Point2D, Point2D> toModel, int depth)
        {
            if (depth > MaxDepth) return;
            var overlay = item as OverlayBase;
            if (overlay != null)
            {
                if (!overlay.IsVisible) return;
                // A point in the overlay's own coordinates is passed through qvgd.ToParent into
                // its parent's coordinates, and then through the parent's mapping into model
                // coordinates.
                Func<Point2D, Point2D> local = point => toModel(overlay.qvgd.ToParent(point));
                // Within one item the drawing order is lines, outlines, filled areas, images,
                // labels and then children, so children cover the item's own drawing.
                foreach (IShape shape in Union(overlay.Shapes, overlay.Lines)) DrawLine(shape, graphics, layout, local);
                foreach (IBorderShape shape in Union(overlay.BorderShapes)) DrawOutline(shape, graphics, layout, local);
                // An overlay fills its Highlights like its Polygons. Overlays never set over, so
                // one placed inside a highlighted visual still draws in the highlight colour.
                foreach (IChartPolygon polygon in Union(overlay.Polygons, overlay.Highlights)) FillArea(polygon.Points, polygon.Color, graphics, layout, local);
                foreach (IWarningElement image in Union(overlay.Images)) DrawImage(image, graphics, layout, local);
                foreach (IChartLabel label in Union(overlay.Labels, overlay.LegendEntries)) DrawLabel(label, graphics, layout, local);
                foreach (ChildItem child in ByOrder(Union(overlay.Children, overlay.Items, overlay.Visus, overlay.LabelItems)))
                {
                    PaintVisual(child, graphics, layout, local, depth + 1);
                }
                return;
            }
            var visual = item as VisuBase;
            if (visual != null)
            {
                if (!visual.IsVisible) return;
                // The enclosing colour is saved so that this visual's highlight applies only to
                // its own subtree. A visual that is not highlighted inherits any over set by an
                // ancestor.
                var outer = over;
                // While Highlight is null, highlighting has no effect.
                if (visual.IsHighlighted && Highlight != null) over = Highlight;
                Func<Point2D, Point2D> local = point => toModel(visual.Placement.ToParent(point));
                foreach (Shape shape in Union(visual.Shapes, visual.BarItems, visual.Lines, visual.Outlines)) DrawLine(shape, graphics, layout, local);
                foreach (IBorderShape shape in Union(visual.Fills, visual.LabelShapes, visual.Plots)) DrawOutline(shape, graphics, layout, local);
                // Only the ColorizedVisu entries are filled; any other Visu2 is skipped.
                foreach (Visu2 polygon in Union(visual.Marks, visual.Polygons, visual.RingItems, visual.Series))
                {
                    var filled = polygon as ColorizedVisu;
                    if (filled != null) FillArea(filled.Points, filled.Color, graphics, layout, local);
                }
                // DrawShaded, DrawImage and DrawLabel never read over, so shaded polygons, images
                // and labels keep their own colours under a highlight.
                foreach (IShapePath path in Union(visual.Paths)) DrawShaded(path, graphics, layout, local);
                foreach (IWarningElement image in Union(visual.Items, visual.Elements)) DrawImage(image, graphics, layout, local);
                foreach (IChartLabel label in Union(visual.Labels)) DrawLabel(label, graphics, layout, local);
                foreach (ChildItem child in ByOrder(Union(visual.Children, visual.GridItems, visual.Visuals)))
                {
                    PaintVisual(child, graphics, layout, local, depth + 1);
                }
                // The enclosing visual's colour comes back before the next sibling is painted.
                over = outer;
            }
        }

        private static PointF[] ToPixels(IEnumerable<Point2D> points, ChartLayout layout, Func<Point2D, Point2D> toModel)
        {
            return points.Select(point => layout.ToPixel(toModel(point))).ToArray();
        }

        // Widths from 1 up are pixels; smaller ones are model lengths (at least one pixel).
        private static float PenWidth(double width, ChartLayout layout)
        {
            // A width of 2 draws 2 px. A width of 0.05 at 40 px per unit draws 2 px. A width of
            // 0.01 at 40 px per unit gives 0.4, which is raised to 1. Only the X scale is used.
            return (float)(width >= 1 ? width : Math.Max(1.0, width * layout.PixelsPerUnitX));
        }

        private void DrawLine(object shape, Graphics graphics, ChartLayout layout, Func<Point2D, Point2D> toModel)
        {
            IEnumerable<Point2D> points;
            IColorSetting color;
            double width;
            FillMode mode;
            // BarPath is tested first, and it is drawn without any visibility check; a Shape is
            // drawn only if Visible, and anything else is skipped.
            var path = shape as BarPath;
            var line = shape as Shape;
            if (path != null)
            {
                points = path.Points;
                color = path.Color;
                width = path.Width;
                mode = path.FillMode;
            }
            else if (line != null && line.Visible)
            {
                points = line.Points;
                color = line.Color;
                width = line.LineWidth;
                mode = line.FillMode;
            }
            else
            {
                return;
            }
            color = over ?? color;
            PointF[] pixels = ToPixels(points, layout, toModel);
            // Fewer than two points make no line, and DrawLines needs at least two, so such a
            // shape is skipped. A shape with no colour, under no highlight, is also skipped.
            if (pixels.Length < 2 || color == null) return;
            using (var pen = new Pen(color.Color, PenWidth(width, layout)))
            {
                // Dotted draws a dotted pen; every other fill mode draws a solid line.
                if (mode == FillMode.Dotted) pen.DashStyle = DashStyle.Dot;
                graphics.DrawLines(pen, pixels);
            }
        }

        private void DrawOutline(IBorderShape shape, Graphics graphics, ChartLayout layout, Func<Point2D, Point2D> toModel)
        {
            IEnumerable<Point2D> points;
            IColorSetting fill, outline;
            // PolygonShape keeps this width of 1, which PenWidth draws as one pixel; arrows use
            // their own LineWidth.
            double width = 1;
            var polygon = shape as PolygonShape;
            var arrow = shape as ArrowShape;
            if (polygon != null)
            {
                points = polygon.Points;
                fill = polygon.FillColor;
                outline = polygon.OutlineColor;
            }
            else if (arrow != null)
            {
                points = arrow.Points;
                fill = arrow.FillColor;
                outline = arrow.OutlineColor;
                width = arrow.LineWidth;
            }
            else
            {
                return;
            }
            if (over != null)
            {
                // Under a highlight only the parts a shape already has are recoloured: a shape
                // with no fill stays unfilled, and one with no outline gets no stroke.
                fill = fill == null ? null : over;
                outline = outline == null ? null : over;
            }
            PointF[] pixels = ToPixels(points, layout, toModel);
            // With fewer than three points there is no area, so neither the fill nor the outline
            // is drawn.
            if (pixels.Length < 3) return;
            // The fill goes first so the outline's stroke lies on top of its edge.
            if (fill != null)
            {
                using (var brush = new SolidBrush(fill.Color))
                {
                    graphics.FillPolygon(brush, pixels);
                }
            }
            if (outline != null)
            {
                using (var pen = new Pen(outline.Color, PenWidth(width, layout)))
                {
                    graphics.DrawPolygon(pen, pixels);
                }
            }
        }

        private void FillArea(IEnumerable<Point2D> points, IColorSetting color, Graphics graphics, ChartLayout layout, Func<Point2D, Point2D> toModel)
        {
            // over is applied before the null check, so an area with no colour of its own is still
            // filled while highlighted.
            color = over ?? color;
            if (points == null || color == null) return;
            PointF[] pixels = ToPixels(points, layout, toModel);
            if (pixels.Length < 3) return;
            using (var brush = new SolidBrush(color.Color))
            {
                graphics.FillPolygon(brush, pixels);
            }
        }

        // Each corner has its colour; the middle takes their mean, and GDI+ blends between them.
        private static void DrawShaded(IShapePath shape, Graphics graphics, ChartLayout layout, Func<Point2D, Point2D> toModel)
        {
            var polygon = shape as ShadedPolygon;
            if (polygon == null || polygon.Points == null) return;
            PointF[] pixels = ToPixels(polygon.Points, layout, toModel);
            // Null colours are dropped before use.
            Color[] colors = polygon.Colors.Where(color => color != null).Select(color => color.Color).ToArray();
            if (pixels.Length < 3 || colors.Length == 0) return;
            using (var brush = new PathGradientBrush(pixels))
            {
                brush.SurroundColors = colors;
                // Each channel is the mean of the corner colours. For opaque red and blue: A 255,
                // R (255+0)/2 = 127, G 0, B 127.
                brush.CenterColor = Color.FromArgb((int)colors.Average(c => c.A), (int)colors.Average(c => c.R), (int)colors.Average(c => c.G), (int)colors.Average(c => c.B));
                graphics.FillPolygon(brush, pixels);
            }
        }

        // A Fixed label's height and place are lengths on the screen (metres) from its visual's
        // origin; any other's are model lengths. Left sets the text to the right of its point,
        // Right to the left of it, the others centre it; it turns with its visual.
        private static void DrawLabel(IChartLabel chartLabel, Graphics graphics, ChartLayout layout, Func<Point2D, Point2D> toModel)
        {
            var label = chartLabel as ChartLegendItem;
            if (label == null || string.IsNullOrEmpty(label.Text) || label.Color == null) return;
            // Mapping the visual's origin and its unit x-point to pixels gives the label's anchor
            // base and its turn.
            PointF origin = layout.ToPixel(toModel(new Point2D(0, 0)));
            PointF axis = layout.ToPixel(toModel(new Point2D(1, 0)));
            float height;
            PointF anchor;
            if (label.FontStyle == AxisScale.Fixed)
            {
                // The product of Units.coqu and this constant serves as pixels per metre, so Fixed
                // labels keep their size at every zoom.
                double pixelsPerMetre = Units.coqu * 39.37007874015748;
                height = (float)(label.Size * pixelsPerMetre);
                // Y is subtracted because pixel y grows downward.
                anchor = new PointF(origin.X + (float)(label.Position.X * pixelsPerMetre), origin.Y - (float)(label.Position.Y * pixelsPerMetre));
            }
            else
            {
                height = (float)(label.Size * layout.PixelsPerUnitY);
                // Other labels take their height from the layout's Y scale and their place through
                // the visual's mapping, like any other point.
                anchor = layout.ToPixel(toModel(label.Position));
            }
            // Labels under a pixel high are skipped, which also keeps the Font size above zero.
            if (height < 1) return;
            // This is the angle of the visual's x-axis on screen, in degrees, clockwise-positive
            // since y points down. An axis pointing right gives 0; pointing down gives 90.
            float angle = (float)(Math.Atan2(axis.Y - origin.Y, axis.X - origin.X) * 180 / Math.PI);
            // The transform is saved and restored so the translation and rotation do not affect
            // later drawing.
            var state = graphics.Save();
            using (var font = new Font(FontFamily.GenericSansSerif, height, label.IsHighlighted ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel))
            using (var brush = new SolidBrush(label.Color.Color))
            using (var format = new StringFormat())
            {
                // With the anchor moved to 0,0, Near starts the text at the point, Far ends it
                // there, and Center centres it; vertically it is always centred.
                format.Alignment = label.FontStyle == AxisScale.Left ? StringAlignment.Near : label.FontStyle == AxisScale.Right ? StringAlignment.Far : StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                graphics.TranslateTransform(anchor.X, anchor.Y);
                // The rotation comes after the translation so the text turns about its anchor.
                if (angle != 0) graphics.RotateTransform(angle);
                graphics.DrawString(label.Text, font, brush, 0, 0, format);
            }
            graphics.Restore(state);
        }

        private static void DrawImage(IWarningElement element, Graphics graphics, ChartLayout layout, Func<Point2D, Point2D> toModel)
        {
            var image = element as ImageVisuShape;
            if (image == null || image.Image == null) return;
            // Position is the image's centre, not its corner.
            PointF centre = layout.ToPixel(toModel(image.Position));
            float width = (float)(image.Width * layout.PixelsPerUnitX);
            float height = (float)(image.Height * layout.PixelsPerUnitY);
            // If either model size is not positive, both fall back to the bitmap's own pixel size.
            // For example, a width of 0 draws the image at its native width and height.
            if (width <= 0 || height <= 0)
            {
                width = image.Image.Width;
                height = image.Image.Height;
            }
            graphics.DrawImage(image.Image, centre.X - width / 2, centre.Y - height / 2, width, height);
        }
    }
}
