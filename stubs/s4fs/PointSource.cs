// Stand-in for the loudspeaker data engine's acoustic side (s4fs), which can't be had: it gives
// each box of a system definition the response of a point source. The level falls 6 dB per
// doubling of distance from the box's sensitivity at 1 m, the sound arrives after distance /
// speed of sound, and the directivity is flat or a simple one: 0 dB on the aiming axis, -6 dB at
// half the box's coverage angle off axis, falling with the square of the angle down to a floor.
// The box data comes from the system-definition file (GllDecoder.cs, key "box").
using System;

namespace s4fs
{
    /// <summary>
    /// One box of a system definition: its name, its on-axis level at 1 m (dB SPL) and its
    /// horizontal and vertical coverage angles in degrees (0 = no directivity, flat).
    /// </summary>
    public class BoxData
    {
        public BoxData(string name, double sensitivity, double horizontalCoverage, double verticalCoverage)
            : this(name, sensitivity, horizontalCoverage, verticalCoverage, 0.0, 0.0, 0.0)
        {
        }

        /// <summary>With the box's outer size in metres (0 where not given).</summary>
        public BoxData(string name, double sensitivity, double horizontalCoverage, double verticalCoverage, double width, double height, double depth)
        {
            Name = name;
            Sensitivity = sensitivity;
            HorizontalCoverage = horizontalCoverage;
            VerticalCoverage = verticalCoverage;
            Width = width;
            Height = height;
            Depth = depth;
        }

        public string Name { get; }

        public double Sensitivity { get; }

        public double HorizontalCoverage { get; }

        public double VerticalCoverage { get; }

        /// <summary>The box's outer width, height and depth in metres; 0 where not given.</summary>
        public double Width { get; }

        public double Height { get; }

        public double Depth { get; }
    }

    public static class PointSource
    {
        /// <summary>The distance at which a box's sensitivity is given, in metres.</summary>
        public const double ReferenceDistance = 1.0;

        /// <summary>The lowest directivity attenuation, in dB.</summary>
        public const double DirectivityFloor = -30.0;

        /// <summary>Speed of sound in dry air at 20 °C, in m/s.</summary>
        public const double StandardSpeedOfSound = 343.2;

        /// <summary>
        /// Speed of sound in dry air at the given temperature (°C), in m/s.
        /// </summary>
        public static double SpeedOfSound(double temperature)
        {
            return 331.3 * Math.Sqrt(1.0 + temperature / 273.15);
        }

        /// <summary>
        /// The level of the box at the given distance and angles off its aiming axis (degrees):
        /// the sensitivity, less 20·log10(distance / 1 m), plus the directivity. Distances below
        /// 1 m count as 1 m.
        /// </summary>
        public static double Level(BoxData box, double distance, double horizontalAngle, double verticalAngle)
        {
            double d = Math.Max(distance, ReferenceDistance);
            return box.Sensitivity - 20.0 * Math.Log10(d / ReferenceDistance)
                + Directivity(box.HorizontalCoverage, horizontalAngle)
                + Directivity(box.VerticalCoverage, verticalAngle);
        }

        /// <summary>
        /// The attenuation (dB, 0 or less) at an angle off axis for a coverage angle (both in
        /// degrees): -6 dB at half the coverage, following -6·(2·angle / coverage)², not below
        /// DirectivityFloor. A coverage of 0 or less is flat.
        /// </summary>
        public static double Directivity(double coverage, double angle)
        {
            if (coverage <= 0)
                return 0.0;
            double ratio = 2.0 * angle / coverage;
            return Math.Max(DirectivityFloor, -6.0 * ratio * ratio);
        }

        /// <summary>
        /// The time the sound takes over the distance, in seconds.
        /// </summary>
        public static double TravelTime(double distance, double speedOfSound)
        {
            return distance / speedOfSound;
        }
    }
}
