/*
 * Checks the WinForms back end of the drawing layer through what it produces: the renderer's
 * pixels on a bitmap, the events the view control raises, text measurements and the model's
 * transform and cursors. Frame builds a 100 × 100 frame on a 0..100 model box with no margins, so
 * model and pixel units match one to one, with y flipped. Protected input handlers of the control
 * are reached by reflection through Raise, and its events are subscribed by name because the view
 * is known only as a Control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using CursorConverter = Visualization.Drawing.TwoD.WinFormsGui.CursorConverter;
using Xunit;

public class WinFormsGuiSceneTests
{
    static ChartFrame Frame(int width, int height) =>
        new ChartFrame(width, height, true, null, new BoundingBox(new Point2D(0, 0), new Point2D(100, 100)),
            new PageMargins(0, 0, 0, 0), TextAlignment.MiddleCenter, 1, 1, PlacementInfo.Uniform, new BrushStyle(Color.White), TextAlignment.BottomLeft);

    static PolygonData Square(double from, double to) =>
        new PolygonData(new[] { new Point2D(from, from), new Point2D(to, from), new Point2D(to, to), new Point2D(from, to) });

    [Fact]
    public void RendererFillsAnAreaInModelCoordinatesWithYUp()
    {
        var node = new TestLayer();
        node.FilledPolygons.Add(new FilledPolygon(new ColorStop(Color.Red), Square(10, 50)));
        node.PointPaths.Add(new Polyline(new[] { new Point2D(60, 20), new Point2D(90, 20) }, new ColorStop(Color.Blue), 4, LineCap.Flat, LineJoin.Miter));
        using (var bitmap = new Bitmap(100, 100))
        using (var graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
            new RendererFactory().CreateRenderer().Draw(new GraphicNodeBase[] { node }, graphics, Frame(100, 100));
            // Model (10..50, 10..50) lands on pixels x 10..50, y 50..90 (y counted from the bottom).
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(30, 70).ToArgb());
            // Pixel (30,30) is model y 70, above the square, so it stays white.
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(30, 30).ToArgb());
            // The blue line lies at model y 20, which is pixel row 80, and spans x 60..90 with
            // width 4.
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(75, 80).ToArgb());
        }
    }

    [Fact]
    public void InactiveLayersAndPaletteColours()
    {
        var hidden = new TestLayer { Visible = false };
        hidden.FilledPolygons.Add(new FilledPolygon(new ColorStop(Color.Black), Square(0, 100)));
        var themed = new TestLayer { Palette = new ColorScheme() };
        themed.Palette.Colors["accent"] = Color.Blue;
        themed.FilledPolygons.Add(new FilledPolygon(new ColorStop(Color.Red, "accent"), Square(10, 50)));
        using (var bitmap = new Bitmap(100, 100))
        using (var graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
            new RendererFactory().CreateRenderer().Draw(new GraphicNodeBase[] { hidden, themed }, graphics, Frame(100, 100));
            // The hidden layer's square covers the whole frame, yet this pixel, outside the themed
            // square, stays white, so an invisible layer draws nothing.
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(80, 20).ToArgb());
            // The stop's own colour is red, but its "accent" key names blue in the layer's
            // palette, and the palette entry wins.
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(30, 70).ToArgb());
        }
    }

    /// <summary>
    /// Looks up the protected Control method by name and calls it; a wrong name makes GetMethod
    /// return null and the call throw.
    /// </summary>
    internal static void Raise(Control control, string handler, EventArgs args) =>
        typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });

    [Fact]
    public void ControlReportsMappedButtonsAndKeysWithYCountedFromTheBottom()
    {
        var control = (Control)new ModelFactory().Create().View;
        control.Size = new Size(100, 50);
        var pressed = new List<Tuple<MouseButtonIndex, Point2D>>();
        var keys = new List<Key>();
        control.GetType().GetEvent("ButtonPressed").AddEventHandler(control, new Action<MouseButtonIndex, Point2D>((b, p) => pressed.Add(Tuple.Create(b, p))));
        control.GetType().GetEvent("KeyboardDown").AddEventHandler(control, new Action<Key>(keys.Add));
        Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 20, 0));
        // Neither XButton1 nor F1 raises an event, so each list holds one entry.
        Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.XButton1, 1, 10, 20, 0));
        Raise(control, "OnKeyDown", new KeyEventArgs(Keys.A));
        Raise(control, "OnKeyDown", new KeyEventArgs(Keys.F1));
        // The 50-pixel-high control maps mouse y 20 to 50 − 20 = 30, counted from the bottom.
        Assert.Equal(Tuple.Create(MouseButtonIndex.Left, new Point2D(10, 30)), pressed.Single());
        Assert.Equal(Key.Key_A, keys.Single());
    }

    [Fact]
    public void MeasuredTextIsOffsetByItsAlignment()
    {
        var measurer = new MeasurerFactory().CreateMeasurer();
        // Both labels are the same apart from alignment, so any difference between the two
        // measurements comes from the alignment alone.
        TextLabel Text(TextAlignment alignment) =>
            new TextLabel("Hello", new Point2D(0, 0), new ColorStop(Color.Black), 1, FontFamilyKind.Arial, false, alignment, true, true, 0);
        var centred = measurer.MeasureText(Text(TextAlignment.MiddleCenter));
        var topLeft = measurer.MeasureText(Text(TextAlignment.TopLeft));
        Assert.True(topLeft.wovx.X > 0 && topLeft.wovx.Y > 0);
        Assert.Equal(0, topLeft.wovw.X);
        Assert.Equal(-centred.wovw.X, centred.wovx.X, 6);
        Assert.Equal(topLeft.wovx.X, centred.wovx.X - centred.wovw.X, 6);
    }

    [Fact]
    public void ModelSizesItsTransformToTheViewAndCursorsLoad()
    {
        var model = new ModelFactory().Create();
        var control = (Control)model.View;
        control.Size = new Size(200, 80);
        // The transform's offset follows the control's new size, 200 × 80.
        Assert.Equal(Tuple.Create(200, 80), model.Transform.Offset);
        Assert.NotNull(CursorConverter.ToCursor(CursorKind.CursorMoveGrab));
        // Assert.Same checks that the default kind maps to the shared Cursors.Default instance and
        // not to a copy.
        Assert.Same(Cursors.Default, CursorConverter.ToCursor(CursorKind.CursorDefault));
    }
}
