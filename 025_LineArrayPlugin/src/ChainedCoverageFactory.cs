/*
 * Exported factory that builds a ChainedSoundCoverage from a scene and an upper element, and
 * passes along the edge factory it received at construction.
 */
using System.ComponentModel.Composition;


namespace LineArrayPlugin
{
	[Export]
	class ChainedCoverageFactory : IConnectorFactory2
	{
		readonly IEdgeFactory coverageAreaFactory;
		public ChainedCoverageFactory(IEdgeFactory coverageAreaFactory)
		{
			this.coverageAreaFactory = coverageAreaFactory;
		}

		public IConnection Connect(IScene soundSourcePosition, IHeaderItem upperSoundSourceElement)
		{
			return new ChainedSoundCoverage(soundSourcePosition, upperSoundSourceElement, coverageAreaFactory);
		}
	}
}
