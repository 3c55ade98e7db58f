using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LineArrayPlugin;
using Xunit;
using ApplicationContext = LineArrayPlugin.ApplicationContext;

/// <summary>
/// A view's canvas (the chart container ConfigurationBuilder builds): it shows the section asked
/// for at the control's size, draws its visuals there (highlighted ones in its highlight colour),
/// moves the drawing when the section moves, zooms with the wheel while zoom is on, and the level
/// view's camera follows it.
/// </summary>
public class ChartCanvasTests
{

    private static ApplicationContext Canvas(out Control control)
    {
        var canvas = (ApplicationContext)new ConfigurationBuilder().Build();
        canvas.View.Min = new Point2D(-1, -3);
        canvas.View.Max = new Point2D(4, 1);
        control = (Control)canvas.buvp();
        control.Size = new Size(250, 200);
        return canvas;
    }

    /// <summary>What the control paints (its Paint event, as a repaint raises it) at a pixel.</summary>
    private static Color At(Control control, int x, int y)
    {
        using (var bitmap = new Bitmap(control.Width, control.Height))
        using (var graphics = Graphics.FromImage(bitmap))
        {
            var paint = typeof(Control).GetMethod("OnPaint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            paint.Invoke(control, new object[] { new PaintEventArgs(graphics, new Rectangle(0, 0, control.Width, control.Height)) });
            return bitmap.GetPixel(x, y);
        }
    }

    [Fact]
    public void TheCanvasDrawsItsVisualsWithinTheShownSection()
    {
        var canvas = Canvas(out var control);
        var bar = new MatrixBar(2, 3, 0, new LineArrayPlugin.ColorBrush(Color.Red), MatrixBar.BarOrientation.Horizontal);
        canvas.SetItems(new List<ChildItem> { bar });

        // 5 by 4 model units on 250 by 200 pixels: 50 pixels a unit (its scale is in screen
        // metres: dpi * 39.37 pixels a metre), y upwards.
        Assert.Equal(50 / ChartContainer.PixelsPerMetre, canvas.ujbn, 9);
        Assert.Equal(50 / ChartContainer.PixelsPerMetre, canvas.ujbo, 9);
        Assert.Equal(-1, canvas.ujbp.Min.X, 6);
        Assert.Equal(1, canvas.ujbp.Max.Y, 6);
        // The bar runs from (-0.5, -2) to (3, -2): pixel row 200 - 1 * 50.
        Assert.Equal(Color.Red.ToArgb(), At(control, 100, 150).ToArgb());
        Assert.NotEqual(Color.Red.ToArgb(), At(control, 100, 100).ToArgb());

        // Asking for a section one unit lower shows the bar 50 pixels higher.
        canvas.ujbg.uudi(new Point2D(-1, -4), new Point2D(4, 0));
        Assert.Equal(Color.Red.ToArgb(), At(control, 100, 100).ToArgb());
        Assert.NotEqual(Color.Red.ToArgb(), At(control, 100, 150).ToArgb());

        // A highlighted visual is drawn in the canvas's highlight colour.
        canvas.HighlightColor = new LineArrayPlugin.ColorBrush(Color.Blue);
        bar.IsHighlighted = true;
        Assert.Equal(Color.Blue.ToArgb(), At(control, 100, 100).ToArgb());
    }

    [Fact]
    public void TheWheelZoomsAboutThePointerOnlyWhileZoomIsOn()
    {
        var canvas = Canvas(out var control);
        var wheel = typeof(Control).GetMethod("OnMouseWheel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // The pointer on (1, -1): 100 pixels from the left, 100 from the top.
        var up = new MouseEventArgs(MouseButtons.None, 0, 100, 100, 120);

        canvas.Enabled = true;
        wheel.Invoke(control, new object[] { up });
        Assert.Equal(4, canvas.ujbp.Max.X, 6);

        canvas.ZoomEnabled = true;
        wheel.Invoke(control, new object[] { up });
        Assert.Equal(1 + 3 / 1.2, canvas.ujbg.Max.X, 6);
        Assert.Equal(-1 - 2 / 1.2, canvas.ujbg.Min.Y, 6);
        Assert.Equal(canvas.ujbg.Max.X, canvas.ujbp.Max.X, 6);
        Assert.Equal(60 / ChartContainer.PixelsPerMetre, canvas.ujbn, 9);
    }

    [Fact]
    public void TheLevelViewsCameraFollowsTheCanvas()
    {
        var canvas = Canvas(out _);
        var camera = new SectionCamera(canvas);
        int changes = 0;
        camera.Changed += () => changes++;

        canvas.ujbg.uudi(new Point2D(2, -3), new Point2D(12, 5));

        // 10 units on 250 pixels: a screen metre (dpi * 39.37 pixels) shows that many / 25 units.
        Assert.True(changes > 0);
        Assert.Equal(2, camera.Release, 6);
        Assert.Equal(ChartContainer.PixelsPerMetre / 25, camera.Attack, 6);
    }
}
