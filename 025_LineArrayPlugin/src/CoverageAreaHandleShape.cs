/*
 * Hit shape for a coverage area handle: ToPoint reports whether a world position lies inside the
 * area, and the connection's Changed is relayed as this shape's Changed until Dispose detaches it.
 * The exported factory builds a new shape for each connection it reads.
 */
using System;
using System.ComponentModel.Composition;
using S4.Geometry;

namespace LineArrayPlugin
{
    internal class CoverageAreaHandleShape : IEditHandleShape
    {
        private readonly IConnection _coverageArea;
        #region Implementation of IEditHandleShape
        public CoverageAreaHandleShape(IConnection coverageArea)
        {
            if (coverageArea == null)
            {
                throw new ArgumentNullException("coverageArea");
            }
            _coverageArea = coverageArea;
            _coverageArea.Changed += OnTargetCustomized;
        }

        public event Action Changed
        {
            add { _changed += value; }
            remove { _changed -= value; }
        }
        private Action _changed;
        #endregion

        public Point2D ToPoint(Point2D worldPosition)
        {
            // Inside yields Point2D.Zero and outside yields (2, 0), so callers tell the two cases
            // apart by the returned point.
            return GeometryHelper.IsInside(_coverageArea.Position, worldPosition) ?
                    Point2D.Zero()
                    : new Point2D(2, 0);
        }

        public double Scale
        {
            // Scale and both cursor axes are fixed values that do not depend on the coverage area.
            get { return 0; }
        }

        public Axis MinimumCursor
        {
            get { return Axis.None; }
        }

        public Axis MaximumCursor
        {
            get { return Axis.None; }
        }
        private void OnTargetCustomized()
        {
            EventHelper.Raise(_changed);
        }
        public void Dispose()
        {
            // Detaches the handler added in the constructor; until this runs, the connection holds
            // a reference to this shape.
            _coverageArea.Changed -= OnTargetCustomized;
        }
    }

    [Export]
    internal class CoverageAreaHandleShapeFactory : ISnapshotReader
    {
        #region Implementation of ISnapshotReader

        public IEditHandleShape ReadSnapshot(IConnection coverageArea)
        {
            return new CoverageAreaHandleShape(coverageArea);
        }

        #endregion
    }

}
