using System;


namespace LineArrayPlugin
{
	/// <summary>
	/// A tool state that maps every point to the origin and has no cursor limits.
	/// </summary>
	internal class IdleBehavior : ToolState
	{
		public IdleBehavior()
		{
		}


		public double Scale
		{
			get
			{
				// Zero scale means no distance in the view maps to any model distance.
				return 0.0;
			}
		}


		public Axis MinimumCursor
		{
			get
			{
				return Axis.None;
			}
		}


		public Axis MaximumCursor
		{
			get
			{
				return Axis.None;
			}
		}


		public event Action Changed;


		public Point2D ToPoint(Point2D location)
		{
			// Always returns the origin, whatever point it is given.
			return new Point2D(0.0, 0.0);
		}
	}
}
