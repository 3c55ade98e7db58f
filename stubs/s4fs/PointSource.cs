// Stand-in for the loudspeaker data engine's acoustic side (s4fs), which can't be had: it gives
// each box of a system definition the response of a point source. The level falls 6 dB per
// doubling of distance from the box's sensitivity at 1 m, the sound arrives after distance /
// speed of sound, and the directivity is flat or a simple one: 0 dB on the aiming axis, -6 dB at
// half the box's coverage angle off axis, falling with the square of the angle down to a floor.
// The box data comes from the system-definition file (GllDecoder.cs, key "box").
using System;
using System.Collections.Generic;

namespace s4fs
{
    /// <summary>
    /// One box of a system definition: its name, its on-axis level at 1 m (dB SPL), its
    /// horizontal and vertical coverage angles in degrees (0 = no directivity, flat), its outer
    /// size in metres (0 = not given) and the splay angles a line array may set between two boxes
    /// of its type (none = not given).
    /// </summary>
    public class BoxData
    {
        public BoxData(string name, double sensitivity, double horizontalCoverage, double verticalCoverage)
        {
            Name = name;
            Sensitivity = sensitivity;
            HorizontalCoverage = horizontalCoverage;
            VerticalCoverage = verticalCoverage;
        }

        public string Name { get; }

        public double Sensitivity { get; }

        public double HorizontalCoverage { get; }

        public double VerticalCoverage { get; }

        /// <summary>Width, height and depth of the cabinet in metres (0 = not given).</summary>
        public double Width { get; set; }

        public double Height { get; set; }

        public double Depth { get; set; }

        /// <summary>The cabinet's mass in kg (0 = not given).</summary>
        public double Mass { get; set; }

        /// <summary>The splay angles between two boxes of this type, in file order.</summary>
        public IList<SplayAngle> SplayAngles { get; } = new List<SplayAngle>();

        /// <summary>The names of the box's input configurations, in file order (none = not given).</summary>
        public IList<string> Configurations { get; } = new List<string>();

        /// <summary>
        /// The optimizer's steps for an array of this type: their number and their size in
        /// centimetres (-1 = not given).
        /// </summary>
        public int StepCount { get; set; } = -1;

        public int StepSize { get; set; } = -1;
    }

    /// <summary>One splay angle of a box type: its value in degrees and its text as the file writes it.</summary>
    public class SplayAngle
    {
        public SplayAngle(double value, string text)
        {
            Value = value;
            Text = text;
        }

        public double Value { get; }

        public string Text { get; }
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
