/*
 * Immutable record of a ray crossing: the polyline, the crossed edge index (edge k joins Points k
 * and k+1), and the crossing point.
 */
namespace LineArrayPlugin
{
	class RayHit
	{
		readonly int edgeIndex;
		public int EdgeIndex
		{
			get { return edgeIndex; }
		}
		readonly Point2D hitPoint;
		public Point2D HitPoint
		{
			get { return hitPoint; }
		}
		readonly PointPath path;
		public PointPath Path
		{
			get { return path; }
		}
		public RayHit(
			int edgeIndex, 
			Point2D hitPoint, 
			PointPath path)
		{
			this.edgeIndex = edgeIndex;
			this.hitPoint = hitPoint;
			this.path = path;
		}
	}
}
