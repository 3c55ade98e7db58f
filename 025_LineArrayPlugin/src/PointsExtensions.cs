/*
 * Lazily turns each Point2D of a PointList into a PointF in list order, converting X and Y with
 * Convert.ToSingle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace LineArrayPlugin
{
    public static class PointsExtensions
    {
        public static IEnumerable<PointF> ToPoints(this PointList points)
        {
            for (var i = 0; i < points.Count; i++)
            {
                Point2D point = points[i];
                var pointF = new PointF(Convert.ToSingle(point.X), Convert.ToSingle(point.Y));
                yield return pointF;
            }
        }
    }
}
