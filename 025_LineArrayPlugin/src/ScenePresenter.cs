/*
 * Provides a fixed coordinate frame built from a Plane3D with (0, 1, 0) and 0, and a fixed
 * rectangle from (0, 0) to (20, 10). Dispose does nothing.
 */
using System;


namespace LineArrayPlugin
{
	class ScenePresenter : IProvidedItem, IDisposable
	{
		readonly CoordinateFrame frame;
		public CoordinateFrame Value
		{
			get { return frame; }
		}
		readonly Rectangle2 bounds;
		public IBoundingBox Source
		{
			get { return bounds; }
		}
		public ScenePresenter()
		{
			var dir = new Plane3D(new Point3D(0, 1, 0), 0);
			frame = new CoordinateFrame(dir);
			bounds = new Rectangle2(new Point2D(0, 0), new Point2D(20, 10));
		}
		public event Action Updated;
		public void Dispose()
		{
		}
	}
}
