/*
 * Paints a set of layout nodes onto a GDI+ Graphics in pixel units. Paint walks the active nodes
 * in order and, for each one, draws images first, then solid fills, gradient regions, open
 * polylines and filled closed outlines, and text last, so later kinds cover earlier ones. Every
 * position and length goes through the shared screen transformation. Render-quality, line-style
 * and alignment settings are translated into GDI+ modes, and unknown values throw. A vector item
 * with any point beyond ±1e9 is skipped whole.
 */
using IScreenTransform = IVisualObject;
using VisualObject = LayoutNode;
using Viewport = Bounds;
using PointSequence = PolygonData;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using Visualization.Geometry;
using Point = System.Drawing.Point;

public class SceneDrawer : IPainter
{
    /// <summary>
    /// Converts model positions and lengths for drawing; the same instance serves every node and
    /// every item.
    /// </summary>
    readonly IScreenTransform transformation;
    /// <summary>
    /// Kept as a live sequence: the IsActive filter is evaluated anew on each Paint, so changes to
    /// the container appear in the next paint.
    /// </summary>
    readonly IEnumerable<VisualObject> visualObjects;
    static readonly FontFactory fontFactory = new FontFactory();

    public SceneDrawer(IScreenTransform modelScreenTransformation, IEnumerable<VisualObject> visuObjContainer)
    {
        Guard.NotNull(modelScreenTransformation, "modelScreenTransformation");
        Guard.NotNull(visuObjContainer, "visuObjContainer");

        transformation = modelScreenTransformation;
        visualObjects = visuObjContainer;
    }

    public void Paint(Graphics graphics)
    {
        // Pixel page units make the drawing calls below read every coordinate as device pixels.
        graphics.PageUnit = GraphicsUnit.Pixel;
        
        // Objects that are not active are not painted at all.
        foreach (VisualObject visuObjContainer in visualObjects.Where(s => s.IsActive))
        {
            drawVisualizationObjects(visuObjContainer, graphics);
        }
    }

    /// <summary>
    /// The call order fixes the stacking within one node: images at the bottom, text on top.
    /// </summary>
    void drawVisualizationObjects(VisualObject visualObject, Graphics graphics)
    {
        drawImages(visualObject, graphics);
        drawPolygon(visualObject, graphics);
        drawText(visualObject, graphics);
    }

    void drawImages(VisualObject visualObject, Graphics graphics)
    {
        // The layer's render quality picks nearest-neighbour or bilinear scaling for every image
        // of the node.
        graphics.InterpolationMode = getInterpolationMode(visualObject.Layer.qvgb);

        foreach (ImageItem image in visualObject.Layer.qvgo)
        {
            // Both image extents are converted with the layer's qvgg setting, while the anchor
            // below uses qvgf.
            double height = transformation.xudg(image.xpsn, visualObject.Layer.qvgg);
            double width = transformation.xudg(image.xpso, visualObject.Layer.qvgg);

            Point2D op1_ = transformation.xudh(image.xpsp, visualObject.Scope, visualObject.Layer.qvgf);
            // Moves the anchor so the image's named corner or edge sits on it. For example, a
            // height of 40 and a width of 20 with MiddleCenter shift it by (-20, -10). BottomLeft
            // leaves it unchanged, and the Top cases subtract the full second extent.
            switch (image.xpsq)
            {
                case TextAlignment.TopLeft:
                    op1_ += new Point2D(0, -width);
                    break;
                case TextAlignment.TopCenter:
                    op1_ += new Point2D(-height / 2, -width);
                    break;
                case TextAlignment.TopRight:
                    op1_ += new Point2D(-height, -width);
                    break;
                case TextAlignment.MiddleLeft:
                    op1_ += new Point2D(0, -width / 2);
                    break;
                case TextAlignment.MiddleCenter:
                    op1_ += new Point2D(-height / 2, -width / 2);
                    break;
                case TextAlignment.MiddleRight:
                    op1_ += new Point2D(-height, -width / 2);
                    break;
                case TextAlignment.BottomLeft:
                    op1_ += new Point2D(0, 0);
                    break;
                case TextAlignment.BottomCenter:
                    op1_ += new Point2D(-height / 2, 0);
                    break;
                case TextAlignment.BottomRight:
                    op1_ += new Point2D(-height, 0);
                    break;
                default:
                    throw new Exception("Aligment value not supported");
            }

            Rectangle rect;

            try
            {
                // Math.Round rounds the position and Convert.ToInt32 rounds the extents; a value
                // outside the int range raises OverflowException.
                rect = new Rectangle(Convert.ToInt32(Math.Round(op1_.X)), Convert.ToInt32(Math.Round(op1_.Y)), Convert.ToInt32(height), Convert.ToInt32(width));
            }
            catch (OverflowException)
            {
                break;
            }

            int imageWidth = image.xpsm.Width;
            int imageHeight = image.xpsm.Height;
            ImageAttributes imageAttributes = new ImageAttributes();
            ColorMatrix colorMatrix = new ColorMatrix();
            // A fresh ColorMatrix is the identity, and Matrix33 scales the alpha channel, so xpsr
            // acts as an opacity factor: 0.5 draws the bitmap half transparent.
            colorMatrix.Matrix33 = (float)image.xpsr;
            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            // The whole source bitmap is stretched into rect, whatever its own pixel size.
            graphics.DrawImage(image.xpsm, rect, 0, 0, imageWidth, imageHeight, GraphicsUnit.Pixel, imageAttributes);
        }
    }

    void drawPolygon(VisualObject visualObject, Graphics graphics)
    {
        graphics.SmoothingMode = this.getSmoothingMode(visualObject.Layer.qvgb);

        // One pen and one brush are created per node and recoloured per item by the helpers below.
        Pen pen = new Pen(Color.Black);
        SolidBrush brush = new SolidBrush(Color.Black);

        var palette = visualObject.Layer.qvgc;

        // Drawing order: solid fills from Texts, then gradient regions from Arcs, open polylines
        // from Polygons and, last, filled outlines from Lines.
        drawPolygon(visualObject, graphics, brush, palette);
        
        drawBrushedCircles(visualObject, graphics);

        drawLines(visualObject, graphics, pen, palette);
        drawLinesCombined(visualObject, graphics, pen, palette, brush);
    }

    void drawLines(VisualObject visualObject, Graphics graphics, Pen pen, ColorScheme palette)
    {
        // Each item sets its colour through the layer palette, its width through xudg with the
        // layer's qvge setting, and its dash style before its path is built.
        foreach (PolylineItem line in visualObject.Polygons)
        {
            ColorStop color = line.haap;
            LineStyle lineStyle = line.haan;
            IReadOnlyList<Point2D> points = line.haal;
            double lineThickness = line.haam;
            pen.Color = color.ipxu.get_uvme(palette);
            var realUnitThicknss = transformation.xudg(lineThickness, visualObject.Layer.qvge);
            pen.Width = (float)realUnitThicknss;
            pen.DashStyle = this.getDashStyle(lineStyle);

            var realUnitsPoints = new PointF[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                // Polylines go through transformPoint, which can choose a different mapping from
                // the plain xudh used for fills and images.
                Point2D v = this.transformPoint(visualObject, transformation, points[i]);
                realUnitsPoints[i] = new PointF((float)v.X, (float)v.Y);
            }

            // A single point beyond ±1e9 on either axis drops the whole polyline rather than
            // clipping it.
            if (isInRange(realUnitsPoints))
            {
                // Type byte 1 is PathPointType.Line, so consecutive points are joined by straight
                // segments.
                GraphicsPath path = new GraphicsPath(realUnitsPoints, Enumerable.ToArray(Enumerable.Repeat((byte)1, realUnitsPoints.Length)));
                graphics.DrawPath(pen, path);
            }
        }
    }

    void drawLinesCombined(VisualObject visualObject, Graphics graphics, Pen pen, ColorScheme palette, SolidBrush solidBrush)
    {
        foreach (PolygonItem combinedLines in visualObject.Lines)
        {
            ColorStop brushColor = combinedLines.qjvd;
            ColorStop color = combinedLines.qjve;
            LineStyle lineStyle = combinedLines.qjvb;
            PointSequence points = combinedLines.qjuz;
            double lineThickness = combinedLines.qjva;

            pen.Color = color.ipxu.get_uvme(palette);
            var realUnitThicknss = transformation.xudg(lineThickness, visualObject.Layer.qvge);
            pen.Width = (float)realUnitThicknss;

            solidBrush.Color = brushColor.ipxu.get_uvme(palette);
            pen.DashStyle = this.getDashStyle(lineStyle);

            // The arrays get one extra slot for a copy of the first point: with 3 corners they
            // hold 4 entries, and index 3 repeats index 0.
            var realUnitsPoints = new PointF[points.ryte + 1];
            var val = new byte[points.ryte + 1];
            for (int i = 0; i < points.ryte; i++)
            {
                Point2D v = points.get_ryte(i);
                Point2D pos = this.transformPoint(visualObject, transformation, v);
                realUnitsPoints[i] = new PointF((float)pos.X, (float)pos.Y);
                val[i] = (byte)1;
            }

            //Connect first and last point 
            realUnitsPoints[points.ryte] = new PointF(realUnitsPoints[0].X, realUnitsPoints[0].Y);
            val[points.ryte] = (byte)1;

            if (isInRange(realUnitsPoints))
            {
                // Filling before drawing leaves the outline on top of the fill; CloseFigure also
                // marks the figure as closed.
                GraphicsPath path = new GraphicsPath(realUnitsPoints, val);
                path.CloseFigure();
                graphics.FillPath(solidBrush, path);
                graphics.DrawPath(pen, path);
            }
        }
    }

    void drawText(VisualObject visualObject, Graphics graphics)
    {
        graphics.SmoothingMode = this.getSmoothingMode(visualObject.Layer.qvgb);
        SolidBrush solidBrush = new SolidBrush(Color.Black);

        // A copy of the incoming transform is restored for unrotated cells and after the loop, so
        // no rotation carries over to later drawing.
        var originalTransform = (Matrix)graphics.Transform.Clone();

        // Cells and Flags are indexed in parallel, and a cell is drawn only when the Flags entry
        // at its position is set, so Flags needs at least as many entries as Cells.
        foreach (var item in visualObject.Cells.Select((text, i) => new { Text = text, i }))
        {
            if (visualObject.Flags[item.i])
            {
                var visuObject = item.Text;

                Point2D v = transformation.xudh(visuObject.qkha, visualObject.Scope, visualObject.Layer.qvgf);

                // Rotation applies only when qkhd is set and the scope's pvkp angle is non-zero.
                // The radian value is negated and turned into degrees around the anchor, so π/2
                // gives -90°. The new matrix replaces the current transform instead of composing
                // with it.
                if (visuObject.qkhd &&  Math.Abs(visualObject.Scope.chsv.pvkp) > double.Epsilon)
                {
                    Matrix rotation = new Matrix();
                    rotation.RotateAt((float)(-visualObject.Scope.chsv.pvkp / Math.PI * 180), new PointF((float)v.X, (float)v.Y));
                    graphics.Transform = rotation;
                }
                else
                {
                    graphics.Transform = originalTransform;
                }                

                solidBrush.Color = visuObject.qkgw.ipxu.get_uvme(visualObject.Layer.qvgc);

                // The measured box is per unit of size, so it is multiplied by the converted font
                // height before use.
                var textDim = new TextMeasurer().MeasureText(visuObject);
                var fontHeight = transformation.xudg(visuObject.qkhb, visualObject.Layer.qvgh);
                var offset = scaleTextBounds(textDim, fontHeight);
                Font font = fontFactory.CreateFont(visuObject.qkgy, visuObject.qkgz, fontHeight, visuObject.qkgx);
                // The origin is shifted by the box's minimum X and lifted by its maximum Y. For
                // TopLeft, with a measured size of w by h, the box is (0,0) to
                // (w,h)·fontHeight/10, so the origin rises by h·fontHeight/10. For BottomLeft the
                // box's maximum Y is 0, so the origin stays on the anchor.
                graphics.DrawString(visuObject.qkgv, font, solidBrush, new PointF((float)v.X + (float)offset.wovw.X, (float)v.Y - (float)offset.wovx.Y));
            }
        }

        graphics.Transform = originalTransform;
    }

    static BoundingBox scaleTextBounds(BoundingBox textDim, double fontHeight)
    {
        return new BoundingBox(new Point2D(textDim.wovw.X, textDim.wovw.Y) * fontHeight, new Point2D(textDim.wovx.X, textDim.wovx.Y) * fontHeight);
    }

    /// <summary>
    /// Chooses the mapping from the layer's qvgp flag and qvgf mode: unflagged Screen uses xudi,
    /// flagged Model uses xudj, and unflagged Relative uses xudk. Every other combination falls
    /// back to xudh with the mode.
    /// </summary>
    Point2D transformPoint(VisualObject visualObject, IScreenTransform screenTransform, Point2D point)
    {
        bool flagged = visualObject.Layer.qvgp;
        bool notFlagged = !flagged;

        if (notFlagged && visualObject.Layer.qvgf == ReferenceMode.Screen)
        {
            return screenTransform.xudi(point, visualObject.Scope);
        }

        if (flagged && visualObject.Layer.qvgf == ReferenceMode.Model)
        {
            return screenTransform.xudj(point, visualObject.Scope);
        }

        if (notFlagged && visualObject.Layer.qvgf == ReferenceMode.Relative)
        {
            return screenTransform.xudk(point, visualObject.Scope);
        }

        return screenTransform.xudh(point, visualObject.Scope, visualObject.Layer.qvgf);
    }

    void drawBrushedCircles(VisualObject visualObject, Graphics graphics)
    {
        // Each region is filled with a path-gradient brush; a region that is out of range, or
        // whose brush cannot be built, is skipped.
        foreach (GradientRegionItem plane in visualObject.Arcs)
        {
            var points = plane.mhku;
            var vertices = calculateVertices(visualObject.Scope, visualObject.Layer.qvgf, transformation, points);

            if (isInRange(vertices))
            {
                var colors = plane.mhkv;
                var brush = createBrush(vertices, colors);

                if (brush != null)
                {
                    GraphicsPath fillPath = new GraphicsPath(vertices, Enumerable.ToArray(Enumerable.Repeat((byte)1, vertices.Length)));

                    graphics.FillPath(brush, fillPath);
                }
            }
        }
    }

    void drawPolygon(VisualObject visualObject, Graphics graphics, SolidBrush solidBrush, ColorScheme palette)
    {
        foreach (FillItem plane in visualObject.Texts)
        {
            solidBrush.Color = plane.dtkx.ipxu.get_uvme(palette);

            var points = plane.dtkw;
            var vertices = calculateVertices(visualObject.Scope, visualObject.Layer.qvgf, transformation, points);

            if (isInRange(vertices))
            {
                GraphicsPath fillPath = new GraphicsPath(vertices, Enumerable.ToArray(Enumerable.Repeat((byte)1, vertices.Length)));

                graphics.FillPath(solidBrush, fillPath);
            }
        }
    }

    /// <summary>
    /// Maps each corner through xudh with the given scope and mode, keeping the order; an empty
    /// sequence yields an empty array.
    /// </summary>
    PointF[] calculateVertices(Viewport orientation, ReferenceMode coordinateSystem, IScreenTransform screenTransform, PointSequence polyCorners)
    {
        var vertices = new PointF[polyCorners.ryte];
        var val = new byte[polyCorners.ryte];

        for (int i = 0; i < polyCorners.ryte; i++)
        {
            var pos = screenTransform.xudh(polyCorners.get_ryte(i), orientation, coordinateSystem);
            vertices[i] = new PointF((float)pos.X, (float)pos.Y);
            val[i] = (byte)1;
        }
        return vertices;
    }

    bool isInRange(PointF[] vertices)
    {
        // Returns true for an empty array, since All has nothing to reject.
        return Enumerable.All(vertices, p => p.X >= (-1e9) && p.X <= 1e9 && p.Y >= (-1e9) && p.Y <= 1e9);
    }

    /// <summary>
    /// Returns null when the PathGradientBrush constructor throws OutOfMemoryException, and the
    /// caller then skips the region.
    /// </summary>
    PathGradientBrush createBrush(PointF[] vertices, IList<ColorStop> colors)
    {
        PathGradientBrush brush;
        try
        {
            brush = new PathGradientBrush(vertices);
        }
        catch (OutOfMemoryException)
        {
            return null;
        }
        // The gradient starts at the first vertex with the first colour, so colors needs at least
        // one entry. The surround colours come from ipxs directly, not through the palette used
        // for solid fills.
        brush.CenterPoint = vertices[0];
        brush.CenterColor = colors[0].ipxs;
        brush.SurroundColors = Enumerable.ToArray(Enumerable.Select(colors, c => c.ipxs));

        return brush;
    }

    System.Drawing.Drawing2D.SmoothingMode getSmoothingMode(RenderQuality quality)
    {
        switch (quality)
        {
            case RenderQuality.RenderQuality_Performance:
                return System.Drawing.Drawing2D.SmoothingMode.Default;
            case RenderQuality.RenderQuality_HighQuality:
                return System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            default:
                throw new Exception("Unknown RenderQuality-setting.");
        }
    }

    System.Drawing.Drawing2D.InterpolationMode getInterpolationMode(RenderQuality render)
    {
        switch (render)
        {
            case RenderQuality.RenderQuality_Performance:
                return System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            case RenderQuality.RenderQuality_HighQuality:
                return System.Drawing.Drawing2D.InterpolationMode.Bilinear;
            default:
                throw new Exception("Unknown RenderQuality-setting.");
        }
    }
    
    /// <summary>
    /// Only the four listed styles are supported; any other value falls through to the exception.
    /// </summary>
    System.Drawing.Drawing2D.DashStyle getDashStyle(LineStyle lineStyle)
    {
        switch (lineStyle)
        {
            case LineStyle.LnTtPn_Solid:
                return System.Drawing.Drawing2D.DashStyle.Solid;
            case LineStyle.LnTtPn_Dot:
                return System.Drawing.Drawing2D.DashStyle.Dot;
            case LineStyle.LnTtPn_Dash:
                return System.Drawing.Drawing2D.DashStyle.Dash;
            case LineStyle.LnTtPn_DashDot:
                return System.Drawing.Drawing2D.DashStyle.DashDot;
        }

        throw new Exception("Unknown LineStyle-setting.");
    }
}
