/*
 * Keeps settings as a dictionary of strings in invariant form, keyed by name. Typed reads parse
 * the text back and fall back to the caller's default, and typed writes format values through
 * Format. mius writes the whole dictionary as escaped key=value lines, optionally deflated and in
 * base64 after the deflate: mark, and miun clears the dictionary and rebuilds it from such text.
 * Escape and Unescape must stay inverse, and Format and TryParse must agree for each type, or
 * saved values will not read back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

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

    /// <summary>
    /// Holds every value as text, with keys compared ordinally and case-sensitively by the
    /// dictionary's default string comparer.
    /// </summary>
    private readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public double miuk(string key, double defaultValue)
    {
        string text;
        double value;
        // Text that is missing or is not an invariant number gives the default: "1,5" fails under
        // NumberStyles.Float without thousands separators, so it reads as the default rather than
        // throwing.
        return values.TryGetValue(key, out text)
               && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
            ? value
            : defaultValue;
    }

    public void miuz(string key, double value)
    {
        // The round-trip format keeps every bit, so 0.1 written here parses back to exactly 0.1 in
        // miuk.
        values[key] = value.ToString("R", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Copied to an array so callers can Remove keys while enumerating the result.
    /// </summary>
    public IEnumerable<string> Keys => values.Keys.ToArray();

    public bool Contains(string key)
    {
        return values.ContainsKey(key);
    }

    public void Remove(string key)
    {
        values.Remove(key);
    }

    /// <summary>
    /// Reads a value of any type kept as invariant text (numbers, flags, enums, strings, Guids,
    /// byte arrays as base64); the default when the key is missing or its text does not convert.
    /// </summary>
    public T miuk<T>(string key, T defaultValue)
    {
        string text;
        if (!values.TryGetValue(key, out text))
        {
            return defaultValue;
        }
        object value;
        // Text that does not convert to T, such as "abc" read as an int, gives the default instead
        // of throwing.
        return TryParse(text, typeof(T), out value) ? (T)value : defaultValue;
    }

    public void miuz<T>(string key, T value)
    {
        values[key] = Format(value);
    }

    /// <summary>
    /// Removes every value.
    /// </summary>
    public void miuc()
    {
        values.Clear();
    }

    /// <summary>
    /// All values as text, one "key=value" line each (escaped); compressed gives the deflated
    /// text in base64 after a "deflate:" mark. miun reads either form back.
    /// </summary>
    public string mius(bool compressed)
    {
        var text = new StringBuilder();
        // Ordinal key order gives the same text for the same values, whatever order they were
        // inserted in.
        foreach (var pair in values.OrderBy(pair => pair.Key, StringComparer.Ordinal))
        {
            text.Append(Escape(pair.Key)).Append('=').Append(Escape(pair.Value)).Append('\n');
        }
        if (!compressed)
        {
            return text.ToString();
        }
        byte[] plain = Encoding.UTF8.GetBytes(text.ToString());
        using (var buffer = new MemoryStream())
        {
            // The deflate stream is disposed before ToArray so that its last block is flushed into
            // the buffer.
            using (var deflate = new DeflateStream(buffer, CompressionMode.Compress))
            {
                deflate.Write(plain, 0, plain.Length);
            }
            return CompressedMark + Convert.ToBase64String(buffer.ToArray());
        }
    }

    /// <summary>
    /// Replaces the values with those of a text mius wrote.
    /// </summary>
    public void miun(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(nameof(text));
        }
        if (text.StartsWith(CompressedMark, StringComparison.Ordinal))
        {
            byte[] packed = Convert.FromBase64String(text.Substring(CompressedMark.Length));
            using (var deflate = new DeflateStream(new MemoryStream(packed), CompressionMode.Decompress))
            using (var reader = new StreamReader(deflate, Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
        }
        // Old values are dropped first, so a key absent from the text is gone afterwards.
        values.Clear();
        foreach (string line in text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            // Lines without a separator are skipped, including the empty piece after the final
            // newline.
            if (separator < 0)
            {
                continue;
            }
            // The split is at the first '=', which is sound because Escape turns every '=' in a
            // key into \e; a key given twice keeps its last value.
            values[Unescape(line.Substring(0, separator))] = Unescape(line.Substring(separator + 1));
        }
    }

    private const string CompressedMark = "deflate:";

    private static string Format(object value)
    {
        if (value == null)
        {
            // Null is stored as empty text, so a null string reads back as an empty one.
            return string.Empty;
        }
        var bytes = value as byte[];
        if (bytes != null)
        {
            return Convert.ToBase64String(bytes);
        }
        if (value is double)
        {
            // Doubles and floats use the round-trip format so the parse in TryParse restores them
            // exactly.
            return ((double)value).ToString("R", CultureInfo.InvariantCulture);
        }
        if (value is float)
        {
            return ((float)value).ToString("R", CultureInfo.InvariantCulture);
        }
        var formattable = value as IFormattable;
        // Other IFormattable values such as ints, enums (by name) and Guids use invariant
        // formatting; bools fall to ToString, whose "True" and "False" bool.Parse reads back.
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
    }

    private static bool TryParse(string text, Type type, out object value)
    {
        value = null;
        try
        {
            if (type == typeof(string) || type == typeof(object))
            {
                value = text;
            }
            else if (type == typeof(byte[]))
            {
                value = Convert.FromBase64String(text);
            }
            else if (type.IsEnum)
            {
                // Enums are tested before IConvertible because they implement it, and
                // Convert.ChangeType cannot turn a name into an enum value.
                value = Enum.Parse(type, text);
            }
            else if (type == typeof(Guid))
            {
                value = new Guid(text);
            }
            else if (type == typeof(bool))
            {
                value = bool.Parse(text);
            }
            else if (typeof(IConvertible).IsAssignableFrom(type))
            {
                value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            else
            {
                value = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
            }
            return true;
        }
        catch (FormatException)
        {
            // These four exception types mean the text does not convert to the type, and miuk<T>
            // then returns the default.
            return false;
        }
        catch (OverflowException)
        {
            return false;
        }
        catch (ArgumentException)
        {
            return false;
        }
        catch (NotSupportedException)
        {
            return false;
        }
    }

    private static string Escape(string text)
    {
        // Backslashes are doubled first so the backslashes added by the later escapes are not
        // doubled again; the key a=b becomes a\eb.
        return text.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
    }

    private static string Unescape(string text)
    {
        var result = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            // A lone backslash at the very end is kept as it is.
            if (c != '\\' || i + 1 == text.Length)
            {
                result.Append(c);
                continue;
            }
            char next = text[++i];
            // Any other escaped character stands for itself, so a doubled backslash gives one
            // backslash.
            result.Append(next == 'n' ? '\n' : next == 'r' ? '\r' : next == 'e' ? '=' : next);
        }
        return result.ToString();
    }
}
