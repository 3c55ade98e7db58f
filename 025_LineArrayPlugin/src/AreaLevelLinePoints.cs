/*
 * Samples each profile that a monitor reports for an editable item at evenly spaced X values and
 * turns each sample into a world-space device point. The constructor validates its inputs, creates
 * the monitor, computes the points once and then recomputes them on every Triggered. A recompute
 * clears the shared list, walks every profile from GetEvents, interpolates Y linearly between
 * neighbouring X-sorted points, and tags each sample with an alignment that cycles every 3 and 9
 * samples. It then maps each sample through the projection plane's extent, shifts Z by the item's
 * Opacity and raises Changed.
 */
using System;
using System.Collections.Generic;
using S4.Geometry;

namespace LineArrayPlugin
{
    internal class AreaLevelLinePoints : IGroupSource
    {
        private readonly IEditableItem _audienceArea;
        private readonly IMonitor _profileMonitor;
        private readonly IExtentSource _projectionPlane;
        private readonly IMeasurement _mappingResolutionSettings;

        public event Action Changed
        {
            add { _changed += value; }
            remove { _changed -= value; }
        }
        private Action _changed;
        /// <summary>
        /// Rebuilt in place on every recompute; Items hands out this same list, so readers see it
        /// cleared and refilled.
        /// </summary>
        private List<IDeviceInfo> _points = new List<IDeviceInfo>();
        public AreaLevelLinePoints(IEditableItem audienceArea, IChildFactory audienceAreaProfileFactory, IExtentSource projectionPlane, IMeasurement mappingResolutionSettings)
        {
            Assert(audienceArea, audienceAreaProfileFactory, projectionPlane,
                   mappingResolutionSettings);
            _audienceArea = audienceArea;
            _profileMonitor = audienceAreaProfileFactory.CreateChild(audienceArea);
            _projectionPlane = projectionPlane;
            _mappingResolutionSettings = mappingResolutionSettings;

            // Computed before subscribing, so Items is filled as soon as construction returns; the
            // Changed raised here has no subscribers yet.
            UpdatePoints();
            _profileMonitor.Triggered += UpdatePoints;
        }
        #region Implementation of IGroupSource

        public IEnumerable<IDeviceInfo> Items
        {
            get { return _points; }
        }

        #endregion

        private void UpdatePoints()
        {
            // Cleared once per recompute, so the points of all profiles are replaced rather than
            // appended to the previous set.
            _points.Clear();
            foreach (var profile in _profileMonitor.GetEvents())
            {
                UpdatePoints(profile);
            }
            EventHelper.Raise(_changed);
        }

        private void UpdatePoints(PointPath profile)
        {
            // Advanced once per sample, so sample k gets the alignment for index k; the sequence
            // restarts for each profile.
            var markerFunctions = MarkerFunctions().GetEnumerator();
            // Sorts a copy by X, so the profile's own point order is left untouched.
            var hipPoints = new List<Point2D>(profile.Points);
            hipPoints.Sort((hp1, hp2) => hp1.X.CompareTo(hp2.X));

            // A profile with zero or one point adds nothing, because there is no segment to
            // interpolate on.
            if (hipPoints.Count < 2)
            {
                return;
            }
            var index = 0;
            var angleStep = _mappingResolutionSettings.Value;
            var firstAngle = hipPoints[0].X;
            // Angles never ends by itself; the loop stops only through the return below, once a
            // sample passes the last point's X.
            foreach (var angle in Angles(firstAngle, angleStep))
            {
                markerFunctions.MoveNext();

                // Moves to the segment that contains the angle. Example: points at X 0, 10 and 20
                // with step 6 give samples 0 and 6 on segment 0 and samples 12 and 18 on segment
                // 1; 24 passes 20, so index becomes 2 and the check below fires.
                while (angle > hipPoints[index + 1].X)
                {
                    index += 1;
                    // index + 2 > Count means hipPoints[index + 1] no longer exists, so the last
                    // point itself is added and sampling of this profile ends.
                    if (index + 2 > hipPoints.Count)
                    {
                        // Last point out of profile
                        var hp = hipPoints[index];
                        AddPoint(hp, markerFunctions.Current, profile);
                        return;
                    }
                }
                var p1 = hipPoints[index];
                var p2 = hipPoints[index + 1];
                var estimateHipPoint = Interpolate(p2, p1, angle);

                AddPoint(estimateHipPoint, markerFunctions.Current, profile);
            }
        }

        /// <summary>
        /// Linear interpolation at X = angle. Example: from (10, 2) to (20, 6) at angle 15, the
        /// slope is 0.4 and Y = 2 + 5 * 0.4 = 4. An angle exactly at the start X returns its Y
        /// without forming the slope, so a segment whose two points share one X divides by nothing
        /// there.
        /// </summary>
        private static Point2D Interpolate(Point2D interpolateTo, Point2D interpolateFrom, double angle)
        {
            var deltaAngle = angle - interpolateFrom.X;
            if (deltaAngle == 0)
            {
                return new Point2D(angle, interpolateFrom.Y);
            }
            var slope = (interpolateTo.Y - interpolateFrom.Y) / (interpolateTo.X - interpolateFrom.X);
            return new Point2D(angle, interpolateFrom.Y + deltaAngle * slope);
        }

        /// <summary>
        /// Unbounded sequence start, start + step, start + 2 * step and so on; the caller must stop
        /// enumerating.
        /// </summary>
        private IEnumerable<double> Angles(double start, double step)
        {
            for (var angle = start; ; angle += step)
            {
                yield return angle;
            }
        }

        /// <summary>
        /// Every sample gets Center, every third also gets Bottom, and every ninth also gets Top.
        /// Because 9 is a multiple of 3, sample 0 is Center|Bottom|Top, sample 3 is Center|Bottom
        /// and sample 1 is Center only.
        /// </summary>
        private IEnumerable<Alignment4> MarkerFunctions()
        {
            for (var i = 0; ; i++)
            {
                var dataObjectFunction = Alignment4.Center;
                if (i % 3 == 0)
                {
                    dataObjectFunction |= Alignment4.Bottom;
                }
                if (i % 9 == 0)
                {
                    dataObjectFunction |= Alignment4.Top;
                }
                yield return dataObjectFunction;
            }
        }

        /// <summary>
        /// Converts the 2D sample to world coordinates through the plane's extent, raises Z by the
        /// item's Opacity and stores the result with the profile as owner.
        /// </summary>
        private void AddPoint(Point2D hipPoint, Alignment4 dataObjectFunction, object owner)
        {
            var targetPoint = _projectionPlane.Extent.ToWorld(hipPoint);
            targetPoint += new IPosition(0, 0, _audienceArea.Opacity);
            var p = new IDeviceInfo(new Vector32(targetPoint.X, targetPoint.Y, targetPoint.Z), dataObjectFunction, owner);
            _points.Add(p);
        }

        /// <summary>
        /// Checks the parameters in declaration order and throws ArgumentNullException naming the
        /// first one that is null.
        /// </summary>
        private static void Assert(IEditableItem audienceArea, IChildFactory audienceAreaProfileFactory, IExtentSource projectionPlane,
                                   IMeasurement mappingResolutionSettings)
        {
            if (audienceArea == null)
            {
                throw new ArgumentNullException("audienceArea");
            }

            if (audienceAreaProfileFactory == null)
            {
                throw new ArgumentNullException("audienceAreaProfileFactory");
            }

            if (projectionPlane == null)
            {
                throw new ArgumentNullException("projectionPlane");
            }

            if (mappingResolutionSettings == null)
            {
                throw new ArgumentNullException("mappingResolutionSettings");
            }
        }
    }
}
