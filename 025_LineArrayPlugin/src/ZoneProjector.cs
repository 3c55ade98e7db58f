/*
 * Projects 2D points onto an area inside a zone and reports, for each point, a distance to the
 * area's triangles. Geometry is built lazily: EnsureCalculated turns the area's Shapes into
 * triangles, their edges and a bounding box, and keeps them until Invalidate marks them stale.
 * Invalidate runs on the zone owner's yogo event and on certain area state changes, and each time
 * it calls Source_Changed. Calls that read the area, zone or transform go through
 * _guiFramework.mgwm. Dispose detaches both event handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using S4.ObjectModel.Interfaces;

namespace LineArrayPlugin
{
    using BoundingBox = LineArrayPlugin.SectionBounds;

    internal class ZoneProjector : DataObjectBase, IChannelReader, IChangeNotifier, IDisposable
    {
        private readonly IEditableItem _area;
        private readonly Geometry.GuiFramework _guiFramework;
        /// <summary>
        /// Holds three edges per triangle and is rebuilt together with _triangles. ReadItems takes
        /// the smallest distance to any of them.
        /// </summary>
        private readonly List<Segment2D> _lines = new List<Segment2D>();

        private readonly IItemContainer _zone;
        private BoundingBox _area2D;
        /// <summary>
        /// False means _triangles, _lines and _area2D must be rebuilt before use. It is cleared by
        /// Invalidate, which the constructor also calls.
        /// </summary>
        private bool _calculated;
        private List<Triangle2> _triangles;
        private Action _area2D_Changed;

        public ZoneProjector(IEditableItem area, IItemContainer zone, Geometry.GuiFramework guiFramework) : base(DataObjectType.Computed)
        {
            ValidateArguments(area, zone, guiFramework);

            // Set before Invalidate runs below, because Invalidate calls Source_Changed directly.
            _area2D_Changed = xerj;
            _area = area;
            _zone = zone;
            _guiFramework = guiFramework;

            // Only marks the cache stale. Nothing is computed until Source or ReadItems is used.
            Invalidate();

            // Until Dispose detaches these handlers, the events keep this object reachable.
            _zone.Owner.yogo += Invalidate;
            _area.StateChanged += OnStateChanged;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Action Source_Changed
        {
            get
            {
                return _area2D_Changed;
            }
            set
            {
                _area2D_Changed = value;
            }
        }

        public IBoundingBox Source
        {
            get
            {
                // Reading Source may rebuild the whole cache, including mgwm calls for the meshes
                // and the transform.
                EnsureCalculated();

                return _area2D;
            }
        }

        /// <summary>
        /// Points are mapped through the zone transform's wdlv, and their heights are measured in
        /// one mgwm call. Each point then gets a distance: 0 when nmhr.vonx is true for some
        /// triangle, otherwise the smallest wdid over all edges. Each point, with its height, is
        /// mapped back through wdlw.
        /// </summary>
        public IEnumerable<ProjectedPoint> ReadItems(IEnumerable<Point2D> points)
        {
            EnsureCalculated();
            var zoneTransform = GetZoneTransform();

            var transformedPoints = points.Select(p => zoneTransform.wdlv(new Point3D(p.X, p.Y, 0))).ToList();

            List<double> zoneHeight = InvokeOnGui(() =>
            {
                // When the area isn't among the zone's children, every height is 0. Otherwise the
                // height is Measure plus the area's Opacity.
                if (!_zone.Children.Contains(_area))
                {
                    return Enumerable.Repeat<double>(0, transformedPoints.Count).ToList();
                }
                return transformedPoints.Select(p => _zone.Measure(_area, p.X, p.Y) + _area.Opacity).ToList();
            });

            var queriedPointsAndRelativeHeights = new List<ProjectedPoint>();

            for (int i = 0; i < transformedPoints.Count; i++)
            {

                var point = new Point2D(transformedPoints[i].X, transformedPoints[i].Y);

                var constantHeight = 0d;
                // A point that matches any triangle keeps 0, and only points that match none are
                // measured against the edges. With no triangles at all, Min runs over an empty
                // _lines and throws InvalidOperationException.
                if (!_triangles.Any(triangle => nmhr.vonx(triangle, point)))
                {
                    constantHeight = _lines.Min(x => x.wdid(point));
                }

                // The height is picked by index, so zoneHeight and transformedPoints must stay in
                // the same order.
                var transformedPoint = zoneTransform.wdlw(transformedPoints[i].qbyt(zoneHeight[i]));

                queriedPointsAndRelativeHeights.Add(new ProjectedPoint(transformedPoint, constantHeight));
            }

            return queriedPointsAndRelativeHeights;
        }

        /// <summary>
        /// Leaves the cached geometry in place and only stops further invalidation.
        /// </summary>
        public void Dispose()
        {
            _zone.Owner.yogo -= Invalidate;
            _area.StateChanged -= OnStateChanged;
        }

        private void OnStateChanged(PlaybackState hint)
        {
            // Only Stopped, Running and Stopping invalidate. Any other PlaybackState leaves the
            // cache as it is.
            if (hint == PlaybackState.Stopped || hint == PlaybackState.Running || hint == PlaybackState.Stopping)
            {
                Invalidate();
            }
        }

        private void Invalidate()
        {
            _calculated = false;

            // Called on every invalidation, even when the cache was already stale.
            Source_Changed();
        }

        private void EnsureCalculated()
        {
            if (!_calculated)
            {

                // The meshes and the transform are fetched through separate mgwm calls.
                var meshes = InvokeOnGui(GetMeshes);

                var zoneTransform = GetZoneTransform();

                // Triangles use the raw X and Y of each mesh's first three ekyg vertices without
                // the zone transform, while the bounding box below uses the transformed vertices.
                _triangles = meshes.Select(mesh => new Triangle2(new[]
                {
                    new Point2D(mesh.get_ekyg(0).X, mesh.get_ekyg(0).Y),
                    new Point2D(mesh.get_ekyg(1).X, mesh.get_ekyg(1).Y),
                    new Point2D(mesh.get_ekyg(2).X, mesh.get_ekyg(2).Y)
                })).ToList();

                // The list is readonly, so it is cleared and refilled; without Clear, old edges
                // would stay after a rebuild.
                _lines.Clear();

                foreach (var triangle in _triangles)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        // (i + 1) % 3 closes each triangle: for i = 2 the edge runs from vertex 2
                        // back to vertex 0.
                        _lines.Add(new Segment2D(triangle.get_aqur(i), triangle.get_aqur((i + 1) % 3)));
                    }
                }

                _area2D = new BoundingBox(meshes
                        .SelectMany(mesh => mesh.ekyg)
                        .Select(vertex => zoneTransform.wdlw(vertex))
                        .Select(vertex => new Point2D(vertex.X, vertex.Y))
                );

                // Set last, so an exception above leaves the cache stale and the next call tries
                // again.
                _calculated = true;
            }
        }

        /// <summary>
        /// A new DefaultSolver is built on each call from the zone owner's mtgm and mtgl; it is not
        /// kept with the cached geometry.
        /// </summary>
        private DefaultSolver GetZoneTransform()
        {
            return InvokeOnGui(CreateZoneTransform);
        }

        private T InvokeOnGui<T>(Func<T> func)
        {
            return _guiFramework.mgwm(func);
        }

        private static void ValidateArguments(IEditableItem area, IItemContainer zone, Geometry.GuiFramework guiFramework)
        {
            if (area == null)
                throw new ArgumentNullException("area");
            if (zone == null)
                throw new ArgumentNullException("zone");
            if (guiFramework == null)
                throw new ArgumentNullException("guiFramework");
        }

        private List<EdgeLoop> GetMeshes()
        {
            return _area.Shapes.Select(shape => new EdgeLoop(shape)).ToList();
        }

        private DefaultSolver CreateZoneTransform()
        {
            return new DefaultSolver(_zone.Owner.mtgm, _zone.Owner.mtgl);
        }
    }
}
