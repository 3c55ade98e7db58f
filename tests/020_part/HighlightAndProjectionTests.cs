/*
 * Exercises highlight colour lookups and their save and load, a projection from view direction to
 * screen and back, Phong-style colour shading and bitmap helpers. HighlightColors holds a colour
 * per HighlightState, with a default for unset states. PositionedHighlightColor samples a
 * per-state gradient at a fixed position and falls back to that same default where no gradient is
 * set. The serialisation test registers creators through PropertySerializer.atku before writing,
 * so loading can rebuild the objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

public class DrawingHighlightProjectionTests
{
    [Fact]
    public void HighlightColourLookedUpByState()
    {
        var colors = new HighlightColors();
        colors[HighlightState.Selected] = Color.Red;
        // Setting one state leaves the others at their default, which is Pink here.
        Assert.Equal(Color.Pink, colors[HighlightState.Locked]);

        var gradient = new LinearColorGradient(new[] { Tuple.Create(0.0, Color.Black), Tuple.Create(1.0, Color.FromArgb(255, 200, 100, 0)) });
        var map = new HighlightGradientMap();
        map[HighlightState.None] = gradient;
        var positioned = new PositionedHighlightColor(map, 0.5);
        // Halfway along the gradient from black to (200,100,0) each channel is halved, giving
        // (100,50,0).
        Assert.Equal(Color.FromArgb(255, 100, 50, 0), positioned[HighlightState.None]);
        Assert.Equal(Color.Pink, positioned[HighlightState.Hidden]);
        // Positions below the first stop clamp to its colour; ToArgb is compared because Color
        // equality also compares names, and Color.Black is a named colour.
        Assert.Equal(Color.Black.ToArgb(), gradient.SampleColor(-1).ToArgb());
    }

    [Fact]
    public void HighlightColoursSavedAndLoadedBack()
    {
        HighlightColors.Register();
        // The three-argument atku calls, each given a type key, a version and a creator, come
        // before any save or load.
        PropertySerializer.atku(NoOpHighlightStrategy.TypeKey, NoOpHighlightStrategy.DefaultVersion, () => new NoOpHighlightStrategy());
        PropertySerializer.atku(HighlightColorDecorator.DecoratorTypeName, HighlightColorDecorator.registrationDescriptor, () => new HighlightColorDecorator(Color.Black, null));
        var colors = new HighlightColors();
        colors[HighlightState.HighlightedSelected] = Color.FromArgb(10, 20, 30, 40);
        var decorator = new HighlightColorDecorator(Color.Teal, new NoOpHighlightStrategy());
        var store = new PropertyStore();
        PropertySerializer.atku(colors, store, new StoreKey("c"), new SaveContext());
        PropertySerializer.atku(decorator, store, new StoreKey("d"), new SaveContext());

        var loaded = (HighlightColors)PropertySerializer.atku(store, new StoreKey("c"), new LoadContext());
        var loadedDecorator = (HighlightColorDecorator)PropertySerializer.atku(store, new StoreKey("d"), new LoadContext());
        Assert.Equal(Color.FromArgb(10, 20, 30, 40), loaded[HighlightState.HighlightedSelected]);
        // The decorator's base colour Teal must answer for Selected after loading.
        Assert.Equal(Color.Teal.ToArgb(), loadedDecorator[HighlightState.Selected].ToArgb());
    }

    [Fact]
    public void PerspectiveProjectionOfAPoint()
    {
        IColorConverter transform = new TransformFactory().CreateConverter();
        var view = new ColorVector(1, 0, 0);
        // With a field of view of π/2, tan(fov/2) is exactly 1.
        double fov = Math.PI / 2;

        // A direction up and to the right of the view axis lands right of and above the centre.
        ScreenPoint p = transform.ConvertBackward(new ColorVector(1, -0.25, 0.25), view, fov, 200, 100);
        // The offset of 12.5 is 0.25 × 50, half the 100-pixel height, and both coordinates also
        // carry a −0.5 shift.
        Assert.Equal(100 + 12.5 - 0.5, p.X, 9);
        Assert.Equal(50 - 12.5 - 0.5, p.Y, 9);

        ColorVector back = transform.ConvertForward(p, view, fov, 200, 100);
        // The result of ConvertForward is compared component by component with qbyr() of the
        // original direction, to nine places.
        ColorVector expected = new ColorVector(1, -0.25, 0.25).qbyr();
        Assert.Equal(expected.X, back.X, 9);
        Assert.Equal(expected.Y, back.Y, 9);
        Assert.Equal(expected.Z, back.Z, 9);
    }

    [Fact]
    public void PhongShadingOfAColour()
    {
        IPhongColorFactory factory = new PhongColorFactory();
        var shaded = factory.ToShaded(Color.FromArgb(255, 255, 0, 0), ShadingOption.Option4);
        Assert.Equal(Color.FromArgb(255, 0, 229, 229), shaded.Diffuse);
        Assert.Equal(Color.FromArgb(128, 255, 255, 255), shaded.Specular);
        // Ambient is half the source channel, truncated, so 255 gives 127.
        Assert.Equal(Color.FromArgb(255, 127, 0, 0), factory.ToDiffuse(Color.FromArgb(255, 255, 0, 0)).Ambient);
    }

    [Fact]
    public void BitmapCreatedResizedAndRead()
    {
        var source = BitmapFactory.CreateSolid(4, 4, Color.FromArgb(255, 10, 20, 30));
        source.SetResolution(96, 96);          // libgdiplus leaves a new bitmap at 0 dpi
        var bitmap = source.Resize(2, 3);
        byte[] data = bitmap.ToBytes();
        // Two by three pixels at four bytes each, with no row padding.
        Assert.Equal(2 * 4 * 3, data.Length);
        // GDI+ stores 32-bit pixels in blue, green, red, alpha byte order, so the first pixel
        // reads 30, 20, 10, 255.
        Assert.Equal(new byte[] { 30, 20, 10, 255 }, new[] { data[0], data[1], data[2], data[3] });

        var rgb = bitmap.ConvertFormat(System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        // Only the 32-bit form can be read as bytes, and converting to the format a bitmap already
        // has is refused.
        Assert.Throws<ArgumentException>(() => rgb.ToBytes());
        Assert.Throws<InvalidOperationException>(() => rgb.ConvertFormat(System.Drawing.Imaging.PixelFormat.Format24bppRgb));
        // A zero width is refused.
        Assert.Throws<ArgumentException>(() => BitmapFactory.CreateSolid(0, 1, Color.Red));
    }
}
