using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The key/value store that settings and documents are saved to: miuk reads a value (or gives back
/// the default when the key is missing), miuz writes it. Values are kept as invariant text.
/// </summary>
public class SettingsStore
{
    /// <summary>
    /// How a store is written out.
    /// </summary>
    public enum upqf
    {
        Plain,
        Compressed
    }

    private readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public double miuk(string key, double defaultValue)
    {
        string text;
        double value;
        return values.TryGetValue(key, out text)
               && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
            ? value
            : defaultValue;
    }

    public void miuz(string key, double value)
    {
        values[key] = value.ToString("R", CultureInfo.InvariantCulture);
    }
}
