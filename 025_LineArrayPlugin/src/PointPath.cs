/*
 * Holds an ordered, growable list of 2D points. LastPoint reads the newest point and throws
 * ArgumentOutOfRangeException while the path is empty.
 */
using System.Collections.Generic;
using S4.Geometry;

namespace LineArrayPlugin
{
	internal class PointPath
	{
		public IList<Point2D> Points
		{
			get
			{
				return points;
			}
		}

		public void AddPoint(Point2D point)
		{
			points.Add(point);
		}

		public Point2D LastPoint
		{
			get
			{
				return points[points.Count - 1];
			}
		}

		private readonly List<Point2D> points = new List<Point2D>();
	}
}
