/*
 * Checks which lines the wireframe drawables emit. RecordingCanvas stores the four numbers and the
 * pen colour of every FillPath and FillPenArea call. AssertLine reads those four numbers as a
 * start x, z and an end x, z. Each check uses a fresh canvas, so the Lines indices always start at
 * zero for the drawable under test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

public class DrawingWireframeTests
{
    /// <summary>
    /// Only the two fill calls are recorded. Every other drawing call does nothing, and text
    /// measurement always returns 0.
    /// </summary>
    private class RecordingCanvas : IGraphicsCanvas
    {
        public readonly List<double[]> Lines = new List<double[]>();
        public readonly List<Color> Colors = new List<Color>();

        public void FillPath(ColorPen pen, double x, double y, double width, double height)
        {
            // The arguments are stored in call order, so the width and height slots hold the end
            // point of each line.
            Lines.Add(new[] { x, y, width, height });
            Colors.Add(pen.Color);
        }

        public void FillPenArea(Pen pen, double x, double y, double width, double height)
        {
            Lines.Add(new[] { x, y, width, height });
            Colors.Add(pen.Color);
        }

        public void DrawLine(CanvasVertex start, CanvasVertex end) { }
        public bool IsFilled { get { return false; } }
        public bool IsClosed { get { return false; } }
        public void DrawPath(ColorPen pen, double x, double y) { }
        public void DrawPenStroke(Pen pen, double x, double y) { }
        public void DrawArc(ColorPen pen, double x, double y, double radius) { }
        public void DrawShape(ColorPen pen, double x, double y, double width, double height) { }
        public void DrawPenShape(Pen pen, double x, double y, double width, double height) { }
        public void FillBrushShape(Brush brush, double x, double y, double width, double height) { }
        public void DrawTextAt(ColorPen pen, double x, double y, string text, Font font) { }
        public void DrawAlignedText(ColorPen pen, double x, double y, string text, Font font, HorizontalAlignment horizontal, VerticalAlignment vertical) { }
        public void DrawPenAlignedText(Pen pen, double x, double y, string text, Font font, HorizontalAlignment horizontal, VerticalAlignment vertical) { }
        public double MeasureTextWidth(string text, Font font) { return 0; }
        public double MeasureTextHeight(string text, Font font) { return 0; }
    }

    /// <summary>
    /// Each coordinate is compared to nine decimal places.
    /// </summary>
    private static void AssertLine(double[] line, double x1, double z1, double x2, double z2)
    {
        Assert.Equal(x1, line[0], 9);
        Assert.Equal(z1, line[1], 9);
        Assert.Equal(x2, line[2], 9);
        Assert.Equal(z2, line[3], 9);
    }

    [Fact]
    public void WireBoxDrawsItsTwelveEdgesInTheXzPlane()
    {
        var canvas = new RecordingCanvas();
        // A 2 × 4 × 6 box is centred on the origin, so x spans -1 to 1 and z spans -3 to 3. The 4
        // along y does not appear in the x-z coordinates.
        new WireBox(2, 4, 6).Draw(canvas, RenderOptions.World);
        Assert.Equal(12, canvas.Lines.Count);
        AssertLine(canvas.Lines[0], -1, -3, 1, -3);
        // The last edge starts and ends at (-1, 3), so in the x-z plane it collapses to a single
        // point.
        AssertLine(canvas.Lines[11], -1, 3, -1, 3);
    }

    [Fact]
    public void PolyLineClosesUnlessEndsAreAttachedAndDrawsSpokeTicks()
    {
        var canvas = new RecordingCanvas();
        new PolyLine(2.0, 4).Draw(canvas, RenderOptions.World);
        Assert.Equal(4, canvas.Lines.Count);
        // With a first argument of 2.0 the points lie at distance 1. The fourth line closes the
        // shape from (0, -1) back to the first point (1, 0).
        AssertLine(canvas.Lines[3], 0, -1, 1, 0);

        canvas = new RecordingCanvas();
        new PolyLine(2.0, 4, 2, true).Draw(canvas, RenderOptions.World);
        // With these arguments the shape draws three sides and two spoke ticks, and the closing
        // side is not drawn.
        Assert.Equal(3 + 2, canvas.Lines.Count);
        // Outer spokes are ticks from 95 % to 105 % of the radius.
        AssertLine(canvas.Lines[3], 0.95, 0, 1.05, 0);

        canvas = new RecordingCanvas();
        new PolyLine(2.0, 4, true, 0.5, 1.0, 1).Draw(canvas, RenderOptions.World);
        // With this constructor the first line runs from (0.5, 0) to (0, 1), and the fifth line
        // runs from the origin to (1, 0).
        AssertLine(canvas.Lines[0], 0.5, 0, 0, 1);
        AssertLine(canvas.Lines[4], 0, 0, 1, 0);
    }

    [Fact]
    public void OutlineJoinsEachPointToThePreviousAndNeedsEveryPoint()
    {
        var outline = new PolygonOutline(3);
        outline.OutlinePen = new Pen(Color.Blue);
        outline.fsbx[0] = new IAudioBlock(0, 0, 0);
        outline.fsbx[1] = new IAudioBlock(1, 0, 0);
        var canvas = new RecordingCanvas();
        // Drawing while a point slot is still unset throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => outline.Draw(canvas, RenderOptions.World));

        outline.fsbx[2] = new IAudioBlock(1, 5, 1);
        canvas = new RecordingCanvas();
        outline.Draw(canvas, RenderOptions.World);
        Assert.Equal(3, canvas.Lines.Count);
        AssertLine(canvas.Lines[0], 0, 0, 1, 1);
        AssertLine(canvas.Lines[1], 1, 0, 0, 0);
        // The third line is drawn with the colour of OutlinePen.
        Assert.Equal(Color.Blue.ToArgb(), canvas.Colors[2].ToArgb());
    }

    [Fact]
    public void GridAxesAndSegmentDrawTheirLines()
    {
        var canvas = new RecordingCanvas();
        new SurfaceGrid(2, 3).Draw(canvas, RenderOptions.World);
        // 2 rows of 2 row lines, and 3 column lines joining the 2 rows.
        Assert.Equal(4 + 3, canvas.Lines.Count);
        // The first line of a 2 by 3 grid runs from (0, 1) to (0, 0).
        AssertLine(canvas.Lines[0], 0, 1, 0, 0);

        canvas = new RecordingCanvas();
        new AxesDrawer().Draw(canvas, RenderOptions.World);
        // The axes are drawn in the order red, green, blue. The first runs along x and the third
        // along z.
        Assert.Equal(new[] { Color.Red.ToArgb(), Color.Green.ToArgb(), Color.Blue.ToArgb() }, canvas.Colors.ConvertAll(c => c.ToArgb()).ToArray());
        AssertLine(canvas.Lines[0], 0, 0, 1, 0);
        AssertLine(canvas.Lines[2], 0, 0, 0, 1);

        canvas = new RecordingCanvas();
        new LineSegment(4).Draw(canvas, RenderOptions.World);
        // A segment of length 4 is centred on the origin along x.
        AssertLine(canvas.Lines[0], -2, 0, 2, 0);
    }
}
