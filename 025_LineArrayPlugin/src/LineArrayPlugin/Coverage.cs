using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The area a sound source element covers on the projection plane, between the rays of two
    /// elements and cut by the barriers: its outline (Position), the x of its two far ends (Dx,
    /// Dy), and Changed whenever it is recomputed. Payload is the element it belongs to.
    /// </summary>
    internal interface IConnection : IPayloadHolder, IDisposable
    {
        PointList Position { get; }

        double Dx { get; }

        double Dy { get; }

        event Action Changed;
    }

    /// <summary>
    /// Makes the coverage between an upper and a lower element of a source.
    /// </summary>
    internal interface IEdgeFactory
    {
        IConnection Create(IScene soundSourcePosition, IHeaderItem upperElement, IHeaderItem lowerElement);
    }

    /// <summary>
    /// Makes the coverage of an element down to the next element below it that is open.
    /// </summary>
    internal interface IConnectorFactory2
    {
        IConnection Connect(IScene soundSourcePosition, IHeaderItem upperSoundSourceElement);
    }

    /// <summary>
    /// Computes the area between two rays where they meet the barrier polylines.
    /// </summary>
    internal interface IMeasurer
    {
        IVector2 Measure(Segment2D firstRay, Segment2D secondRay, ICollection<PointPath> polylines);
    }

    /// <summary>
    /// A computed coverage area: the outline (Offset) and the x of its two far ends (X, Y).
    /// </summary>
    internal interface IVector2
    {
        double X { get; }

        double Y { get; }

        PointList Offset { get; }
    }

    /// <summary>
    /// The infinite line through two points, for crossing tests.
    /// </summary>
    internal class LineIntersector
    {
        private readonly Point2D first;
        private readonly Point2D second;

        public LineIntersector(Point2D first, Point2D second)
        {
            this.first = first;
            this.second = second;
        }

        /// <summary>
        /// True when the two lines cross (they are not parallel); the crossing is written to
        /// intersection.
        /// </summary>
        public bool Intersects(LineIntersector other, ref Point2D intersection)
        {
            Point2D r = second - first;
            Point2D s = other.second - other.first;
            double denominator = r.X * s.Y - r.Y * s.X;
            if (denominator == 0.0)
            {
                return false;
            }
            Point2D offset = other.first - first;
            double t = (offset.X * s.Y - offset.Y * s.X) / denominator;
            intersection = first + r * t;
            return true;
        }
    }
}
