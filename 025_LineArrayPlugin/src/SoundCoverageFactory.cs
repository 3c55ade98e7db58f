/*
 * Exported edge factory that keeps the barrier source, projection plane and measurer from its
 * constructor. It hands them, with the scene and both elements, to each new SoundCoverageTracker.
 */
using System.ComponentModel.Composition;


namespace LineArrayPlugin
{
	[Export]
	class SoundCoverageFactory : IEdgeFactory
	{
		readonly IEventSource2 barriers;
		readonly IMeasurer measurer;
		readonly IExtentSource projectionPlane;
		public SoundCoverageFactory(IExtentSource projectionPlane, IEventSource2 barriers, IMeasurer measurer)
		{
			this.projectionPlane = projectionPlane;
			this.barriers = barriers;
			this.measurer = measurer;
		}

		public IConnection Create(IScene soundSourcePosition, IHeaderItem upperElement, IHeaderItem lowerElement)
		{
			return new SoundCoverageTracker(soundSourcePosition, upperElement, lowerElement, this.barriers, this.projectionPlane, this.measurer);
		}
	}
}
