/*
 * Exported measurer that builds a CoverageArea from two rays and barrier polylines, computing it
 * at construction.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;


namespace LineArrayPlugin
{
	[Export]
	class CoverageAreaFactory : IMeasurer
	{
		public IVector2 Measure(Segment2D firstRay, Segment2D secondRay, ICollection<PointPath> polylines)
		{
			return new CoverageArea(firstRay, secondRay, polylines);
		}
	}
}
