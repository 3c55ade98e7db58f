using System;
using System.Collections.Generic;
using System.Drawing;

namespace LineArrayPlugin
{
    /// <summary>
    /// The active theme as the views see it: 015's theme-factory contract (styles by name, and the
    /// events telling that the theme or some of its colours changed) under the names 025's views
    /// call. ThemeManager.ActiveTheme is one; a theme implements the five IThemeFactory members and
    /// gets the rest from here.
    /// </summary>
    public abstract class IDockPanel : IThemeFactory
    {
        public abstract event Action Invalidated;

        public abstract event Action<List<long>> InvalidatedIds;

        public abstract IStyle GetColorStyle(string nm);

        public abstract IGradientStyle GetGradientStyle(string nm);

        public abstract IImageStyle GetImageStyle(string nm);

        /// <summary>Raised when another theme was chosen: every colour may have changed.</summary>
        public event Action ThemeChanged { add { Invalidated += value; } remove { Invalidated -= value; } }

        public event Action laxy { add { Invalidated += value; } remove { Invalidated -= value; } }

        public event Action Changed { add { Invalidated += value; } remove { Invalidated -= value; } }

        public event Action MyThemeChanged { add { Invalidated += value; } remove { Invalidated -= value; } }

        /// <summary>Raised with the ids (IColorSetting.Id) of the colours that changed.</summary>
        public event Action<List<long>> ColorsRemovedFromCache { add { InvalidatedIds += value; } remove { InvalidatedIds -= value; } }

        public event Action<List<long>> laxz { add { InvalidatedIds += value; } remove { InvalidatedIds -= value; } }

        public event Action<List<long>> ColorsChanged { add { InvalidatedIds += value; } remove { InvalidatedIds -= value; } }

        /// <summary>The theme colour of that name (read from the theme in use, also after another is chosen).</summary>
        public IColorSetting GetColor(string name) => new ThemeColorSetting(() => GetColorStyle(name));

        public IColorSetting GetRgbaThemeBy(string name) => GetColor(name);

        public IColorSetting GetColorSetting(string name) => GetColor(name);

        /// <summary>The theme image of that name.</summary>
        internal ResourceImage GetImage(string name) => new ResourceImage(GetImageStyle(name));
    }

    /// <summary>
    /// One colour of the theme: its plain colour, its id (the number the theme's change events
    /// report), and its colours by highlight state.
    /// </summary>
    public interface IColorSetting
    {
        Color Color { get; }

        Color Value { get; }

        Color ipxs { get; }

        Color MyColor { get; }

        long Id { get; }

        long Key { get; }

        long ipxt { get; }

        ColorPalette Palette { get; }

        ColorPalette ipxu { get; }
    }

    /// <summary>
    /// A theme colour read from a 015 style (IStyle): Size is the style's id. Made from a lookup,
    /// it reads the style anew each time, so a view that keeps it gets the colours of the theme
    /// chosen since.
    /// </summary>
    public class ThemeColorSetting : IColorSetting
    {
        private readonly Func<IStyle> lookup;

        public ThemeColorSetting(IStyle style)
            : this(() => style)
        {
        }

        public ThemeColorSetting(Func<IStyle> lookup)
        {
            this.lookup = lookup;
        }

        private IStyle Style => lookup();

        public Color Color => Style.Color;

        public Color Value => Color;

        public Color ipxs => Color;

        public Color MyColor => Color;

        public long Id => Style.Size;

        public long Key => Id;

        public long ipxt => Id;

        public ColorPalette Palette => new ColorPalette(Style.ColorMap, Style.Color);

        public ColorPalette ipxu => Palette;
    }
}
