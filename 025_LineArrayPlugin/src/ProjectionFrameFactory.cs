/*
 * Exported factory that returns a new ProjectionFrame on each Build call.
 */
using System.ComponentModel.Composition;


namespace LineArrayPlugin
{
	[Export]
	class ProjectionFrameFactory : IBuilderFactory
	{
		public ISkin Build()
		{
			return new ProjectionFrame();
		}
	}
}
