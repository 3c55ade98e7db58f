using System.ComponentModel.Composition;
using System.Globalization;

namespace LineArrayPlugin
{
    /// <summary>
    /// The text the status bar shows for a point (StatusBarReporter): its coordinates in the
    /// display length unit, two decimals each, and with a value the level in dB after them, for
    /// example "x: 1.25 m  y: -3.00 m  z: 1.20 m  |  94.3 dB".
    /// </summary>
    [Export]
    internal class StatusBarFormatter : IFormatter
    {
        public string Format(Point3D point, double value)
        {
            return Format(point) + Level(value);
        }

        public string Format(Point2D point, double value)
        {
            return Format(point) + Level(value);
        }

        public string Format(Point3D point)
        {
            return Coordinate("x", point.X) + "  " + Coordinate("y", point.Y) + "  " + Coordinate("z", point.Z);
        }

        public string Format(Point2D point)
        {
            return Coordinate("x", point.X) + "  " + Coordinate("y", point.Y);
        }

        private static string Coordinate(string name, double metres)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0}: {1:0.00} {2}", name, DisplayUnits.ToDisplayLength(metres), DisplayUnits.LengthUnit);
        }

        private static string Level(double value)
        {
            return double.IsNaN(value) ? string.Empty : string.Format(CultureInfo.CurrentCulture, "  |  {0:0.0} dB", value);
        }
    }
}
