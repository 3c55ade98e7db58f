using System.ComponentModel.Composition;
using System.Globalization;

namespace LineArrayPlugin
{
    /// <summary>
    /// The status bar's text of a point under the pointer, with or without its level: the
    /// coordinates (already taken to the shown origin) in the chosen length unit, two decimals,
    /// and the level in dB with one decimal, e.g. "X: 12.50 m  Y: -3.20 m  Z: 1.20 m  96.4 dB".
    /// </summary>
    [Export]
    internal class StatusBarFormatter : IFormatter
    {
        public string Format(Point3D point, double value)
        {
            return Format(point) + "  " + FormatLevel(value);
        }

        public string Format(Point2D point, double value)
        {
            return Format(point) + "  " + FormatLevel(value);
        }

        public string Format(Point3D point)
        {
            return Coordinate("X", point.X) + "  " + Coordinate("Y", point.Y) + "  " + Coordinate("Z", point.Z);
        }

        public string Format(Point2D point)
        {
            return Coordinate("X", point.X) + "  " + Coordinate("Y", point.Y);
        }

        private static string Coordinate(string axis, double metres)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0}: {1:F2} {2}", axis, DisplayUnits.jgxw(metres), DisplayUnits.utwn);
        }

        private static string FormatLevel(double level)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0:F1} {1}", level, BRASATRA.Focus.Strings.ThresholdUnit);
        }
    }
}
