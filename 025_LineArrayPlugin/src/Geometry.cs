/*
 * Static 2D and 3D helpers for line-array geometry: distances, projecting a point onto a
 * horizontal direction, intersecting lines with segments and arcs, clipping and drawing short
 * paths, and tilting positions. Directions are Angle2 values read through Cos, Sin and Radians.
 * Lines are given as a point plus a direction, and segments as two end points. The intersection
 * helpers report no result with a NaN PointF or an empty list rather than by throwing.
 * LineParameter is the shared solver behind both segment intersections.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace LineArrayPlugin
{
    internal partial class GeometryMath
    {
        /// <summary>
        /// 두 Vector32객체 사이의 x,y,z축 절대값 거리
        /// </summary>
        public static double Distance(Vector32 start, Vector32 end)
        {
            var distanceTemp = start - end;
            return Math.Sqrt(
                distanceTemp.X * distanceTemp.X
                + distanceTemp.Y * distanceTemp.Y
                + distanceTemp.Z * distanceTemp.Z);
        }

        /// <summary>
        /// Result X is the offset's length times the cosine of its angle relative to direction,
        /// which is its signed distance along direction from the origin and is negative behind it.
        /// Result Y is z unchanged. Both are narrowed to float.
        /// </summary>
        public static PointF ProjectPoint(double x, double y, double z, double originX, double originY, Angle2 direction)
        {
            var distanceXTemp = x - originX;
            var distanceYTemp = y - originY;
            // Built from (dy, dx), the same argument order used for every Angle2 made from an
            // offset in this class.
            var vectorTemp = new Angle2(distanceYTemp, distanceXTemp);
            return new PointF(
                (float)(Math.Sqrt(
                    distanceXTemp * distanceXTemp
                    + distanceYTemp * distanceYTemp) * Math.Cos(vectorTemp.Radians - direction.Radians)),
                (float)z);
        }
        /// <summary>
        /// The line through (x, y) is unbounded in both directions. Only the segment side is
        /// limited, by requiring its parameter to lie in [0, 1] with the ends included.
        /// </summary>
        public static PointF SegmentLineIntersection(double x, double y, Angle2 direction, double startX, double startY, double endX, double endY)
        {
            var distanceXTemp = endX - startX;
            var distanceYTemp = endY - startY;
            var tempT = LineParameter(x, y, direction, startX, startY, endX, endY);
            if (double.IsNaN(tempT) || tempT < 0 || tempT > 1)
            {
                return new PointF(float.NaN, float.NaN);
            }

            return new PointF(
                (float)(startX + tempT * distanceXTemp),
                (float)(startY + tempT * distanceYTemp));
        }
        private static double SegmentParameter(PointF point, PointF start, PointF end)
        {
            var dx = (double)end.X - start.X;
            var dy = (double)end.Y - start.Y;
            // Projection parameter of point onto the line start→end, 0 at start and 1 at end. A
            // zero-length segment divides by zero and yields NaN or an infinity, which the strict
            // range checks in SegmentIntersection reject.
            return ((point.X - start.X) * dx + (point.Y - start.Y) * dy) / (dx * dx + dy * dy);
        }
        public static PointF SegmentIntersection(PointF startA, PointF endA, PointF startB, PointF endB)
        {
            // Near-parallel segments are tested for overlap directly. The first end point, in the
            // order startB, endB, startA, endA, that lies within 0.001 of the other segment's line
            // and strictly between its ends is returned. Segments that touch only at shared end
            // points give NaN because the check is strictly 0 < t < 1.
            if (GeometryMath.AreParallel(startA, endA, startB, endB, 0.1))
            {
                if (GeometryMath.PointToLine(startB, startA, endA) < 0.001)
                {
                    var tTemp = SegmentParameter(startB, startA, endA);
                    if (tTemp > 0 && tTemp < 1)
                    {
                        return startB;
                    }
                }
                if (GeometryMath.PointToLine(endB, startA, endA) < 0.001)
                {
                    var tTemp = SegmentParameter(endB, startA, endA);
                    if (tTemp > 0 && tTemp < 1)
                    {
                        return endB;
                    }
                }
                if (GeometryMath.PointToLine(startA, startB, endB) < 0.001)
                {
                    var tTemp = SegmentParameter(startA, startB, endB);
                    if (tTemp > 0 && tTemp < 1)
                    {
                        return startA;
                    }
                }
                if (GeometryMath.PointToLine(endA, startB, endB) < 0.001)
                {
                    var tTemp = SegmentParameter(endA, startB, endB);
                    if (tTemp > 0 && tTemp < 1)
                    {
                        return endA;
                    }
                }
                return new PointF(float.NaN, float.NaN);
            }
            var distanceAYTemp = endA.Y - startA.Y;
            var distanceAXTemp = endA.X - startA.X;
            var distanceBYTemp = endB.Y - startB.Y;
            var distanceBXTemp = endB.X - startB.X;
            var vectorATemp = new Angle2(distanceAYTemp, distanceAXTemp);
            var vectorBTemp = new Angle2(distanceBYTemp, distanceBXTemp);
            // This call gives the parameter along segment B where A's line crosses it. The second
            // call swaps the roles and gives the parameter along A. Both must be in [0, 1] for the
            // segments themselves to cross, not just their lines.
            var tATemp = LineParameter(
                startA.X, startA.Y, vectorATemp,
                startB.X, startB.Y, endB.X, endB.Y);
            if (double.IsNaN(tATemp) || tATemp < 0 || tATemp > 1)
            {
                return new PointF(float.NaN, float.NaN);
            }
            var tBTemp = LineParameter(
                startB.X, startB.Y, vectorBTemp,
                startA.X, startA.Y, endA.X, endA.Y);
            if (double.IsNaN(tBTemp) || tBTemp < 0 || tBTemp > 1)
            {
                return new PointF(float.NaN, float.NaN);
            }

            return new PointF(
                (float)(startB.X + tATemp * distanceBXTemp),
                (float)(startB.Y + tATemp * distanceBYTemp));
        }
        /// <summary>
        /// Solves for t so that start + t·(end − start) lies on the line through (x, y) with
        /// direction (Cos, Sin), by setting the cross product of offset and direction to zero.
        /// Example: (0, 0) with Cos 1 and Sin 0 against (2, −1)→(2, 1) gives denominator 0·0 − 1·2
        /// = −2 and numerator 1·(−1 − 0) + 0 = −1. That makes t = 0.5, the point (2, 0).
        /// </summary>
        public static double LineParameter(double x, double y, Angle2 direction, double startX, double startY, double endX, double endY)
        {
            var distanceXTemp = endX - startX;
            var distanceYTemp = endY - startY;
            // The threshold is absolute and the segment is not normalised, so a segment shorter
            // than 0.001 is always reported as parallel.
            var tempT = (direction.Sin * distanceXTemp - direction.Cos * distanceYTemp);
            //NOTE: 분모로 쓰이기 떄문에 0과 가까우면 0이라 보면 됨
            if (Math.Abs(tempT) < 0.001)
            {
                return double.NaN;
            }
            return (direction.Cos * (startY - y) + direction.Sin * (x - startX)) / tempT;
        }

        /// <summary>
        /// 원과 직선의 교점을 찾음
        /// </summary>
        public static List<PointF> LineCircleIntersections(double x, double y, Angle2 direction, double centerX, double centerY, double radius, Angle2 startAngle, Angle2 sweepAngle)
        {
            var maxRadianTemp = startAngle.Copy();
            var minRadianTemp = startAngle.Copy();
            // A negative sweep extends the arc below startAngle and a positive one above it.
            if (sweepAngle.Degrees < 0)
            {
                minRadianTemp.Add(sweepAngle);
            }
            else
            {
                maxRadianTemp.Add(sweepAngle);
            }
            sweepAngle.Normalized = true;
            // angleSinTemp holds direction.Cos and angleCosTemp holds direction.Sin; together they
            // are the unit step along the line.
            var angleSinTemp = direction.Cos;
            var angleCosTemp = direction.Sin;

            var pointRTemp = x + angleSinTemp;
            var pointSTemp = y + angleCosTemp;
            var distanceTTemp = 1;                  //원점과 피타고라스 정리에 의해 1
            // Putting (x, y) + s·step into the circle equation gives a quadratic in s. This is its
            // linear coefficient, 2·step·(P − C), and the next line is the constant term |P − C|²
            // − radius², expanded.
            var distanceUTemp = (2 * ((pointRTemp - x) * (x - centerX) + (pointSTemp - y) * (y - centerY)));
            var distanceVTemp = (centerX * centerX + centerY * centerY + x * x + y * y
                                - 2 * (centerX * x + centerY * y) - radius * radius);
            var crossPointsTemp = new List<PointF>();

            // Example: P (−5, 0), step (1, 0), centre (0, 0), radius 3 give b −10, c 16 and
            // discriminant 100 − 64 = 36. So s = 8 and 2, the points (3, 0) and (−3, 0). A
            // negative discriminant means the line misses the circle.
            var determinantTemp = (distanceUTemp * distanceUTemp - 4 * distanceTTemp * distanceVTemp);
            if (determinantTemp < 0)
            {
                return crossPointsTemp;
            }

            var residualADistanceTemp = ((-distanceUTemp + Math.Sqrt(determinantTemp)) / 2 * distanceTTemp);
            var residualBDistanceTemp = ((-distanceUTemp - Math.Sqrt(determinantTemp)) / 2 * distanceTTemp);
            var residualAPointF = new PointF(
                    (float)(x + residualADistanceTemp * angleSinTemp),
                    (float)(y + residualADistanceTemp * angleCosTemp));
            var residualBPointF = new PointF(
                    (float)(x + residualBDistanceTemp * angleSinTemp),
                    (float)(y + residualBDistanceTemp * angleCosTemp));
            // A candidate is kept only if its angle about the centre lies strictly inside the arc.
            // When max compares below min the arc wraps, and a point passes if it is above min or
            // below max. A tangent line gives the same point twice, and it is added twice if it
            // lies on the arc.
            var residualARadianTemp = new Angle2(
                residualAPointF.Y - centerY,
                residualAPointF.X - centerX);
            var residualBRadianTemp = new Angle2(
                residualBPointF.Y - centerY,
                residualBPointF.X - centerX);
            //NOTE: minRadian이 0인 경우 비교 불가라서 이런식으로 처리함
            if (residualARadianTemp > minRadianTemp && residualARadianTemp < maxRadianTemp ||
                maxRadianTemp < minRadianTemp && (residualARadianTemp > minRadianTemp || residualARadianTemp < maxRadianTemp))
            {
                crossPointsTemp.Add(residualAPointF);
            }
            if (residualBRadianTemp > minRadianTemp && residualBRadianTemp < maxRadianTemp ||
                maxRadianTemp < minRadianTemp && (residualBRadianTemp > minRadianTemp || residualBRadianTemp < maxRadianTemp))
            {
                crossPointsTemp.Add(residualBPointF);
            }
            return crossPointsTemp;
        }

        #region draw directivity

        /// <summary>
        /// Reads only the first two path points, so the path needs at least two, and later points
        /// are dropped. The end is pulled back along X and then along Y to the rectangle edge on
        /// its side, or to the padding distance beyond start if that is farther out. The other
        /// coordinate is recomputed on the original line each time. Example: start (10, 5), end
        /// (−100, 5), rect (0, 0, 20, 20), no padding: end X becomes max(−100, min(0, 10)) = 0 and
        /// Y stays 5.
        /// </summary>
        public static GraphicsPath ClipPathEnds(GraphicsPath path, RectangleF rect, bool flagIsPaddingItems)
        {
            var pointsTemp = path.PathPoints;
            PointF startTemp = pointsTemp[0];
            PointF endTemp = pointsTemp[1];

            // Padding is one fiftieth of the rectangle's larger side, 4 for a 200 × 120 rectangle,
            // and 0 when flagIsPaddingItems is false.
            var distanceTemp = (flagIsPaddingItems) ? Math.Max(rect.Width, rect.Height) / 50 : 0;
            if (pointsTemp[0].X > pointsTemp[1].X)
            {
                endTemp.X = Math.Max(endTemp.X, Math.Min(rect.X, startTemp.X - distanceTemp));
            }
            else
            {
                endTemp.X = Math.Min(endTemp.X, Math.Max(rect.X + rect.Width, startTemp.X + distanceTemp));
            }
            // Near-vertical lines skip this slope step, so the division never uses a width under
            // 0.001.
            if (Math.Abs(pointsTemp[1].X - pointsTemp[0].X) > 0.001)
            {
                endTemp.Y = (endTemp.X - startTemp.X) * (pointsTemp[1].Y - pointsTemp[0].Y) / (pointsTemp[1].X - pointsTemp[0].X) + startTemp.Y;
            }
            if (pointsTemp[0].Y > pointsTemp[1].Y)
            {
                endTemp.Y = Math.Max(endTemp.Y, Math.Min(rect.Y, startTemp.Y - distanceTemp));
            }
            else
            {
                endTemp.Y = Math.Min(endTemp.Y, Math.Max(rect.Y + rect.Height, startTemp.Y + distanceTemp));
            }
            if (Math.Abs(pointsTemp[1].Y - pointsTemp[0].Y) > 0.001)
            {
                endTemp.X = (endTemp.Y - startTemp.Y) * (pointsTemp[1].X - pointsTemp[0].X) / (pointsTemp[1].Y - pointsTemp[0].Y) + startTemp.X;
            }
            return new GraphicsPath(
                new[]
                {
                        startTemp,
                        endTemp,
                },
                new byte[]
                {
                        1,
                        1,
                });
        }

        /// <summary>
        /// 각도가 있는 선을 그려서 GraphicsPath를 반환함
        /// (화살표 본체용)
        /// </summary>
        public static GraphicsPath ArrowheadPath(PointF northPointF, Angle2 angle, double scaleFactor)
        {
            var returnTemp = new GraphicsPath();

            // With scale 1, Cos 1, Sin 0 and the point at (0, 0), x0 is (−2, 0), xr1 (0, −1), xr2
            // (0, 1) and x2 (2, 0). The first four lines trace a triangle behind the point with
            // its base through it, and the last draws a forward shaft of length 2.
            var x0Temp = (float)(northPointF.X - 2 * scaleFactor * angle.Cos);
            var y0Temp = (float)(northPointF.Y - 2 * scaleFactor * angle.Sin);
            var x1Temp = (float)northPointF.X;
            var y1Temp = (float)northPointF.Y;
            var x2Temp = (float)(x1Temp + 2 * scaleFactor * angle.Cos);
            var y2Temp = (float)(y1Temp + 2 * scaleFactor * angle.Sin);
            var xr1Temp = (float)(x1Temp + scaleFactor * angle.Sin);
            var yr1Temp = (float)(y1Temp - scaleFactor * angle.Cos);
            var xr2Temp = (float)(x1Temp - scaleFactor * angle.Sin);
            var yr2Temp = (float)(y1Temp + scaleFactor * angle.Cos);

            returnTemp.AddLine(x1Temp, y1Temp, xr2Temp, yr2Temp);
            returnTemp.AddLine(xr2Temp, yr2Temp, x0Temp, y0Temp);
            returnTemp.AddLine(x0Temp, y0Temp, xr1Temp, yr1Temp);
            returnTemp.AddLine(xr1Temp, yr1Temp, x1Temp, y1Temp);
            returnTemp.AddLine(x1Temp, y1Temp, x2Temp, y2Temp);

            return returnTemp;
        }
        #endregion

        /// <summary>
        /// Rotates (x, z) in its plane by angle. Example: with Cos 0 and Sin 1, (1, 0) becomes (0,
        /// 1).
        /// </summary>
        public static double[] RotatePoint(double x, double z, Angle2 angle)
        {
            return new double[] {
                    x * angle.Cos - z * angle.Sin,
                    x * angle.Sin + z * angle.Cos,
            };
        }

        /// <summary>
        /// Tilts a position about a horizontal axis through the origin that is perpendicular to
        /// direction. The signed distance along direction and the height are rotated by tilt. The
        /// horizontal part is then shifted by the change in that distance along (Cos, Sin), so the
        /// part across direction is unchanged. The distance passes through PointF and so carries
        /// float precision.
        /// </summary>
        public static Vector32 RotatePosition(Vector32 position, Angle2 direction, Angle2 tilt)
        {
            var standardPointTemp = ProjectPoint(position.X, position.Y, position.Z, 0, 0, direction);
            var relativePointTemp = RotatePoint(standardPointTemp.X, position.Z, tilt);
            return new Vector32(
                relativePointTemp[0] * direction.Cos + position.X - standardPointTemp.X * direction.Cos,
                relativePointTemp[0] * direction.Sin + position.Y - standardPointTemp.X * direction.Sin,
                relativePointTemp[1]);
        }
        /// <summary>
        /// The same computation as RotatePosition on raw coordinates, returned as [x, y, z].
        /// </summary>
        public static double[] RotatePositionFromDistance(double x, double y, double z, Angle2 direction, Angle2 tilt)
        {
            var returnTemp = new double[3];
            var standardPointTemp = ProjectPoint(
                    x,
                    y,
                    z,
                    0, 0,
                    direction);
            var relativePointTemp = RotatePoint(
                    standardPointTemp.X,
                    z,
                    tilt);

            returnTemp[0] = relativePointTemp[0] * direction.Cos + x - standardPointTemp.X * direction.Cos;
            returnTemp[1] = relativePointTemp[0] * direction.Sin + y - standardPointTemp.X * direction.Sin;
            returnTemp[2] = relativePointTemp[1];

            return returnTemp;
        }
    }
}
