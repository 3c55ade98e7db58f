/*
 * Helpers over Alignment4, ComplexNumber and BeamMarker. The Alignment4 methods treat five flags
 * as a chain Top, Left, Right, Bottom, Center. NextState and PreviousState step along that chain,
 * and the two search methods walk it from either end. ToCumulativeMask gathers a flag with all
 * flags after it, and GetWeight assigns powers of three. The rest turn a clamped level into a
 * linear factor and map marker positions to 3D points.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    public static class TernaryStateExtensions
    {
        public static Alignment4 FindLowestSetBit(this Alignment4 state)
        {
            // Steps forward from Top until a flag that state contains; if it contains none of the
            // five, the walk stops once current equals 0.
            Alignment4 current = Alignment4.Top;
            while ((current & state) == 0 && current != 0)
            {
                current = NextState(current);
            }

            return current;
        }

        public static Alignment4 PreviousState(this Alignment4 state)
        {
            // Inverse of NextState; Top and any combined or unknown value give None.
            switch (state)
            {
                case Alignment4.Center:
                    return Alignment4.Bottom;
                case Alignment4.Bottom:
                    return Alignment4.Right;
                case Alignment4.Right:
                    return Alignment4.Left;
                case Alignment4.Left:
                    return Alignment4.Top;
                default:
                    return Alignment4.None;
            }
        }

        public static Alignment4 FindHighestSetBit(this Alignment4 state)
        {
            // Same walk from the Center end backwards, so it returns the contained flag nearest
            // Center.
            Alignment4 current = Alignment4.Center;
            while ((current & state) == 0 && current != 0)
            {
                current = PreviousState(current);
            }

            return current;
        }

        public static Alignment4 NextState(this Alignment4 state)
        {
            switch (state)
            {
                case Alignment4.Top:
                    return Alignment4.Left;
                case Alignment4.Left:
                    return Alignment4.Right;
                case Alignment4.Right:
                    return Alignment4.Bottom;
                case Alignment4.Bottom:
                    return Alignment4.Center;
                default:
                    return Alignment4.None;
            }
        }

        public static Alignment4 ToCumulativeMask(this Alignment4 state)
        {
            // Gathers the flag plus every flag after it in the chain, so Right gives Center |
            // Bottom | Right; a combined or unknown input gives None.
            Alignment4 mask = Alignment4.Center;
            if (state == Alignment4.Center)
            {
                return mask;
            }

            mask |= Alignment4.Bottom;
            if (state == Alignment4.Bottom)
            {
                return mask;
            }

            mask |= Alignment4.Right;
            if (state == Alignment4.Right)
            {
                return mask;
            }

            mask |= Alignment4.Left;
            if (state == Alignment4.Left)
            {
                return mask;
            }

            mask |= Alignment4.Top;
            if (state == Alignment4.Top)
            {
                return mask;
            }

            return Alignment4.None;
        }

        public static int GetWeight(this Alignment4 state)
        {
            // Powers of three rising toward Top, from Center 1 to Top 81; combined or unknown
            // values give 0.
            switch (state)
            {
                case Alignment4.Center:
                    return 1;
                case Alignment4.Bottom:
                    return 3;
                case Alignment4.Right:
                    return 9;
                case Alignment4.Left:
                    return 27;
                case Alignment4.Top:
                    return 81;
                default:
                    return 0;
            }
        }

        public static double ToLinearGain(this ComplexNumber first, ComplexNumber second, int minimum)
        {
            double loss = GetDbLoss(first, second, minimum);
            // Treats the level as power decibels: 10 gives 10 and −20 gives 0.01.
            return Math.Pow(10d, 0.1 * loss);
        }

        public static double GetDbLoss(this ComplexNumber first, ComplexNumber second, int minimum)
        {
            ComplexDistance distance = new ComplexDistance(first, second);
            // Levels below minimum are raised to it, so the gain never falls below
            // 10^(minimum/10).
            return Math.Max((double)minimum, distance.Level);
        }

        internal static IEnumerable<Point3D> ToPoints(this IEnumerable<BeamMarker> markers)
        {
            // Deferred Select: positions are read only when the sequence is enumerated.
            return markers.Select(marker => ToPoint(marker.Position));
        }

        private static Point3D ToPoint(ArrayPosition position)
        {
            return new Point3D(position.X, position.Y, position.Z);
        }
    }
}
