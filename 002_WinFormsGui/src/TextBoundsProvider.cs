/*
 * Computes the axis-aligned bounds of a text item after mapping. TextMeasurer gives a box per unit
 * of text size, and xudg turns the item's size into a scale. Each of the four scaled corners is
 * then mapped through xudk, and the envelope of the mapped corners is returned.
 */
using IScreenTransform = IVisualObject;
using ITextBounds = IBoundsProvider;
using Viewport = Bounds;
using System;
using System.Dynamic;
using System.Linq;
using Visualization.Geometry;

public class TextBoundsProvider : ITextBounds
{
    readonly IScreenTransform transformation;
    readonly ITextMeasurer textMeasurer;

    /// <summary>
    /// Neither dependency is checked here; both must be set before GetBounds is called.
    /// </summary>
    public TextBoundsProvider(IScreenTransform transformation, ITextMeasurer textMeasurer)
    {
        this.transformation = transformation;
        this.textMeasurer = textMeasurer;
    }

    public BoundingBox GetBounds(TextItem textFieldDto, Viewport orientation, ReferenceMode coordinateSystem)
    {
        var textBounds = textMeasurer.MeasureText(textFieldDto);
        // coordinateSystem only chooses how the size is scaled; the corners below always go
        // through xudk with the orientation.
        var scale = transformation.xudg(textFieldDto.qkhb, coordinateSystem);
        BoundingBox localEl = new BoundingBox(textBounds.wovw *scale, textBounds.wovx *scale );
        var localop1 = localEl.wovw;
        var localop2 = new Point2D(localEl.wovx.X, localEl.wovw.Y);
        var localop3 = localEl.wovx;
        var localop4 = new Point2D(localEl.wovw.X, localEl.wovx.Y);

        Point2D op1 = transformation.xudk(localop1, orientation);
        Point2D op2 = transformation.xudk(localop2, orientation);
        Point2D op3 = transformation.xudk(localop3, orientation);
        Point2D op4 = transformation.xudk(localop4, orientation);

        return CreateBoundingBox(op1, op2, op3, op4);
    }

    /// <summary>
    /// Taking the min and max over all four corners gives the enclosing axis-aligned box, whatever
    /// xudk does to them. For (1,5), (4,2), (3,7) and (0,3) the result is (0,2) to (4,7).
    /// </summary>
    BoundingBox CreateBoundingBox(Point2D op1, Point2D op2, Point2D op3, Point2D op4)
    {
        var xmin = Math.Min(Math.Min(op1.X, op2.X), Math.Min(op3.X, op4.X));
        var xmax = Math.Max(Math.Max(op1.X, op2.X), Math.Max(op3.X, op4.X));
        var ymin = Math.Min(Math.Min(op1.Y, op2.Y), Math.Min(op3.Y, op4.Y));
        var ymax = Math.Max(Math.Max(op1.Y, op2.Y), Math.Max(op3.Y, op4.Y));
        var minCorner = new Point2D(xmin, ymin);
        var maxCorner = new Point2D((xmax), (ymax));
        return new BoundingBox(minCorner, maxCorner);
    }
}
