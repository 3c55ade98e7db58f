using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// A colour of the scene: ipxs is the colour itself and ipxu its reference into a ColorScheme,
/// which may replace it (not 020's gradient stop).
/// </summary>
public class ColorStop
{
    public ColorStop(Color color, string name = null)
    {
        ipxs = color;
        ipxu = new ColorKey(name, color);
    }

    public Color ipxs { get; }

    public ColorKey ipxu { get; }
}

/// <summary>
/// A named colour: get_uvme looks the name up in a palette and falls back to its own colour.
/// </summary>
public class ColorKey
{
    private readonly string name;
    private readonly Color color;

    public ColorKey(string name, Color color)
    {
        this.name = name;
        this.color = color;
    }

    public Color get_uvme(ColorScheme palette)
    {
        return palette != null && name != null && palette.Colors.TryGetValue(name, out var found) ? found : color;
    }
}

/// <summary>
/// A palette: colours by name.
/// </summary>
public class ColorScheme
{
    public IDictionary<string, Color> Colors { get; } = new Dictionary<string, Color>();
}
