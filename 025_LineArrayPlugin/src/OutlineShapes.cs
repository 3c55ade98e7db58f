/*
 * Builds the five-corner flag outline used by the receiver visuals. It has a flat top edge at
 * Height, shoulders at plus and minus Width at y 0.00275, and narrows to a tip at the origin.
 * CreateFlagOutline returns the five corners for a filled shape. GetFlagOutlinePoints repeats the
 * first corner at the end, so a line drawn through the list closes.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
	internal class OutlineShapes
	{
		private const double topHalfWidth = 0.0010583333333333332;
		private const double shoulderHeight = 0.0027516666666666666;

		public const double Height = 0.00635;
		public const double Width = 0.0015875;

		public static PointList CreateFlagOutline()
		{
			var arcPoints = new PointList(new Point2D[]
			{
				new Point2D(-topHalfWidth, Height),
				new Point2D(+topHalfWidth, Height),
				new Point2D(Width, shoulderHeight),
				new Point2D(0, 0),
				new Point2D(-Width, shoulderHeight)
			});

			return arcPoints;
		}

		public static IList<Point2D> GetFlagOutlinePoints()
		{
			return new List<Point2D>()
			{
				new Point2D(-topHalfWidth, Height),
				new Point2D(+topHalfWidth, Height),
				new Point2D(Width, shoulderHeight),
				new Point2D(0, 0),
				new Point2D(-Width, shoulderHeight),
				new Point2D(-topHalfWidth, Height)
			};
		}
	}
}
