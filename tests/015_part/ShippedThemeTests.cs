using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>
/// The two colour themes shipped under themes/ beside the program (light and dark, the names the
/// program's profile gives ThemeLoader): both load, serve the styles the views ask for, and differ
/// where they should.
/// </summary>
public class ShippedThemeTests
{
    private static Theme Load(string name)
    {
        // The test runner shadow-copies the assemblies, so the output directory is the base directory.
        string directory = AppDomain.CurrentDomain.BaseDirectory;
        return Theme.FromBytes(Path.Combine(directory, "themes", name, "Theme.dat"), null);
    }

    private static T Get<T>(Theme theme, string property)
    {
        return (T)typeof(Theme).GetProperty(property, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(theme);
    }

    private static float Brightness(Theme theme, string key)
    {
        return theme.GetColorStyle(key).Color.GetBrightness();
    }

    [Fact]
    public void BothThemesServeTheSameStyles()
    {
        Theme light = Load("light");
        Theme dark = Load("dark");

        Assert.Equal("Default", Get<string>(light, "Name"));
        Assert.Equal("Dark", Get<string>(dark, "Name"));
        Assert.Equal(Get<Dictionary<string, Color>>(light, "Colors").Keys.OrderBy(k => k), Get<Dictionary<string, Color>>(dark, "Colors").Keys.OrderBy(k => k));
        Assert.Equal(Get<Dictionary<string, Image>>(light, "Images").Keys.OrderBy(k => k), Get<Dictionary<string, Image>>(dark, "Images").Keys.OrderBy(k => k));
        foreach (Theme theme in new[] { light, dark })
        {
            Assert.NotEqual(Color.Pink, theme.GetColorStyle("Receiver_FlagOutlineColor").Color);
            Assert.NotEqual(Color.Pink.ToArgb(), theme.GetGradientStyle("sequence").Gradient.SampleColor(1 / 3d).ToArgb());
            Assert.Equal(new Size(16, 16), theme.GetImageStyle("DockPane_Close").Image.Size);
        }
    }

    [Fact]
    public void DarkThemeHasDarkCharts()
    {
        Theme light = Load("light");
        Theme dark = Load("dark");

        Assert.True(Brightness(light, "Charts_BackroundColor") > 0.8f);
        Assert.True(Brightness(light, "Charts_ForegroundColor") < 0.2f);
        Assert.True(Brightness(dark, "Charts_BackroundColor") < 0.2f);
        Assert.True(Brightness(dark, "Charts_ForegroundColor") > 0.8f);
    }
}
