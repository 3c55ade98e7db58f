using System.Globalization;

namespace LineArrayPlugin
{
    /// <summary>
    /// Reads a number typed into a text box, in the current culture, falling back to the given
    /// value when the text is not a number.
    /// </summary>
    internal static class ValueParser
    {
        public static double scoz(string text, double fallback)
        {
            return Parse(text, fallback);
        }

        public static double Parse(string text, double fallback)
        {
            double value;
            if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value))
            {
                return value;
            }
            return fallback;
        }
    }
}
