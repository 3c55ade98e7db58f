/*
 * Rotates a 2D vector about the origin by angle radians with the standard rotation matrix,
 * counter-clockwise when y points up; for example, (1, 0) rotated by π/2 gives about (0, 1).
 */
using System;

namespace LineArrayPlugin
{
    internal static class VectorExtensions
    {
        public static Point2D Rotate(this Point2D vector, double angle)
        {
            return new Point2D(
                vector.X * Math.Cos(angle) -
                    vector.Y * Math.Sin(angle),
                vector.X * Math.Sin(angle) +
                    vector.Y * Math.Cos(angle));
        }
    }
}
