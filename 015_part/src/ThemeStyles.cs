/*
 * Builds and caches the colour, gradient and image styles of a loaded theme by name. Each getter
 * looks first in the theme's decoration map, then in its plain map, and otherwise makes a pink
 * placeholder. It stores whatever it made, so later calls with the same name return the same
 * object.
 */
using IColorMap = IStateColorMap;
using IStateGradient = IPositionalColor;
using IGradient = IColorSampler;
using IImageMap = IStateImageMap;
using GradientStops = LinearColorGradient;
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// A loaded theme hands out its styles by name, as any theme factory does. Each name gets one
/// style object (so its Size id stays the same); a name the theme lacks gets pink, as the
/// ThemeFactory placeholder does, so a missing entry shows.
/// </summary>
public partial class Theme {
    /// <summary>
    /// There is one cache for each kind of style, and a name's first lookup fills it, placeholders
    /// included, so each name keeps one style and one Size.
    /// </summary>
    private readonly Dictionary<string, IStyle> _colorStyles = new Dictionary<string, IStyle>();
    private readonly Dictionary<string, IGradientStyle> _gradientStyles = new Dictionary<string, IGradientStyle>();
    private readonly Dictionary<string, IImageStyle> _imageStyles = new Dictionary<string, IImageStyle>();

    /// <summary>
    /// A loaded theme does not change, so these are never raised.
    /// </summary>
    public event Action Invalidated { add { } remove { } }

    public event Action<List<long>> InvalidatedIds { add { } remove { } }

    public IStyle GetColorStyle(string nm) {
        IStyle style;
        if (!_colorStyles.TryGetValue(nm, out style)) {
            IColorMap map;
            Color color;
            // A decoration wins over a plain colour of the same name and gives the style its
            // per-state colours.
            if (_colorSchemeDecorations.TryGetValue(nm, out map)) {
                style = new ColorBrushStyle(map);
            } else if (_colors.TryGetValue(nm, out color)) {
                style = new LazyColorStyle(color);
            } else {
                // An unknown name gets pink, which is cached like any other style.
                style = new LazyColorStyle(Color.Pink);
            }
            _colorStyles[nm] = style;
        }
        return style;
    }

    public IGradientStyle GetGradientStyle(string nm) {
        IGradientStyle style;
        if (!_gradientStyles.TryGetValue(nm, out style)) {
            IStateGradient decorated;
            IGradient gradient;
            // Gradients follow the same order as colours: highlight decorations first, then the
            // plain gradient.
            if (_gradientDecorations.TryGetValue(nm, out decorated)) {
                style = new GradientHighlightStyle(decorated);
            } else if (_gradients.TryGetValue(nm, out gradient)) {
                style = new GradientSourceStyle(gradient);
            } else {
                // Two stops at 0 and 1, both pink, make a flat pink gradient.
                style = new GradientSourceStyle(new GradientStops(new List<Tuple<double, Color>> {
                    new Tuple<double, Color>(0, Color.Pink),
                    new Tuple<double, Color>(1, Color.Pink),
                }));
            }
            _gradientStyles[nm] = style;
        }
        return style;
    }

    public IImageStyle GetImageStyle(string nm) {
        IImageStyle style;
        if (!_imageStyles.TryGetValue(nm, out style)) {
            IImageMap map;
            Image image;
            if (_imageSchemeDecorations.TryGetValue(nm, out map)) {
                style = new ImageStyleBrush(map);
            } else if (_imageSchemes.TryGetValue(nm, out image)) {
                style = new ImageStyle(image);
            } else {
                // The 16 by 16 bitmap is cleared to pink; the Graphics is disposed here, but the
                // bitmap stays with the style.
                Bitmap placeholder = new Bitmap(16, 16);
                using (Graphics graphics = Graphics.FromImage(placeholder)) {
                    graphics.Clear(Color.Pink);
                }
                style = new ImageStyle(placeholder);
            }
            _imageStyles[nm] = style;
        }
        return style;
    }
}
