/*
 * Checks themes end to end. A config text is parsed by Theme.FromFile, saved to a binary archive
 * and read back. Config errors must raise specific exceptions and messages, and gradient styles
 * must combine a base gradient with a highlight gradient. Theme's values sit in non-public
 * properties, which Get reads by reflection. Each test instance owns a temporary folder that
 * Dispose deletes recursively.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Xunit;

public class ThemeStyleTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "theme-test-" + Guid.NewGuid().ToString("N"));

    public ThemeStyleTests()
    {
        Directory.CreateDirectory(_dir);
    }

    public void Dispose()
    {
        Directory.Delete(_dir, true);
    }

    private static T Get<T>(Theme theme, string property)
    {
        // The property is looked up by name among non-public instance members and cast to T.
        return (T)typeof(Theme).GetProperty(property, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(theme);
    }

    private string WriteConfig(string text)
    {
        // Every config is written to the same file name, so each call overwrites the previous
        // text.
        string path = Path.Combine(_dir, "theme.cfg");
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void ThemeFromConfigSavedAndLoadedBack()
    {
        // Blocks nest with braces. hi_colors maps highlight states to colours, and gradients map
        // stop positions to colours.
        string config = WriteConfig(string.Join("\n",
            "name = Test", "colors {", "  background = 0xFF102030", "}",
            "hi_colors {", "  frame {", "    none = 0xFF000000", "    selected = 0xFFFF0000", "  }", "}",
            "gradients {", "  level {", "    0 = 0xFF000000", "    1 = 0xFFFFFFFF", "  }", "}",
            "hi_gradients {", "  level {", "    none {", "      0 = 0xFF000000", "      1 = 0xFF0000FF", "    }", "  }", "}"));
        string archive = Path.Combine(_dir, "theme.bin");

        Theme.FromFile(config).Save2(archive, null);
        Theme loaded = Theme.FromBytes(archive, null);

        Assert.Equal("Test", Get<string>(loaded, "Name"));
        Assert.Equal(Color.FromArgb(unchecked((int)0xFF102030)), Get<Dictionary<string, Color>>(loaded, "Colors")["background"]);
        IStateColorMap frame = Get<Dictionary<string, IStateColorMap>>(loaded, "ColorMaps")["frame"];
        Assert.Equal(Color.Red.ToArgb(), frame[HighlightState.Selected].ToArgb());
        // Hidden was never configured and reads back as Pink.
        Assert.Equal(Color.Pink, frame[HighlightState.Hidden]);
        // Halfway between black and white gives 127 per channel.
        Assert.Equal(Color.FromArgb(255, 127, 127, 127), Get<Dictionary<string, IColorSampler>>(loaded, "Gradients")["level"].SampleColor(0.5));
        Assert.Equal(Color.Blue.ToArgb(), Get<Dictionary<string, IPositionalColor>>(loaded, "GradientMaps")["level"].ColorAt(HighlightState.None, 1).ToArgb());
    }

    [Fact]
    public void ConfigErrorsAreReported()
    {
        // An unknown state name such as "glowing" throws KeyNotFoundException.
        Assert.Throws<KeyNotFoundException>(() => Theme.FromFile(WriteConfig("name = T\nhi_colors {\n  frame {\n    glowing = 0xFF000000\n  }\n}")));
        Exception missingName = Assert.Throws<Exception>(() => Theme.FromFile(WriteConfig("colors {\n}")));
        Assert.Equal("Name of theme not found.", missingName.Message);
        Exception badColor = Assert.Throws<Exception>(() => Theme.FromFile(WriteConfig("name = T\ncolors {\n  a = red\n}")));
        Assert.Equal("Failed to read color: a", badColor.Message);
    }

    [Fact]
    public void StylesFollowTheirMaps()
    {
        var factory = new ThemeFactory();
        // ThemeFactory gives Pink for the Selected state of any style name.
        Assert.Equal(Color.Pink, factory.GetColorStyle("any").ColorMap[HighlightState.Selected]);
        var highlight = new HighlightGradientMap();
        highlight[HighlightState.Highlighted] = Gradient(Color.FromArgb(255, 0, 100, 200));
        var style = new GradientStyle(new TwoGradients { Gradient = Gradient(Color.FromArgb(255, 200, 100, 0)), HighlightGradient = highlight }, 0.5);
        // Sampling at 0.5 halves each channel of (200, 100, 0), giving (100, 50, 0).
        Assert.Equal(Color.FromArgb(255, 100, 50, 0).ToArgb(), style.Color.ToArgb());
        // The highlighted colour comes from the highlight gradient at the same position: (0, 50,
        // 100).
        Assert.Equal(Color.FromArgb(255, 0, 50, 100).ToArgb(), style.ColorMap[HighlightState.Highlighted].ToArgb());
    }

    private static LinearColorGradient Gradient(Color end) =>
        new LinearColorGradient(new[] { Tuple.Create(0.0, Color.Black), Tuple.Create(1.0, end) });

    /// <summary>
    /// TwoGradients is a bare IGradientStyle whose two gradients are set directly and whose Size is
    /// 0.
    /// </summary>
    private class TwoGradients : IGradientStyle
    {
        public long Size => 0;
        public IColorSampler Gradient { get; set; }
        public IPositionalColor HighlightGradient { get; set; }
    }
}
