/*
 * Binds a target object to secondary properties by creating a SecondaryPropertiesAdapter from the
 * controller, the target and the injected ISecondaryPropertiesHandler, which every adapter shares.
 */
using System.ComponentModel.Composition;
using S4.Plugin.SecondaryProperties;

namespace LineArrayPlugin
{
	[Export]
	internal class SecondaryPropertyBindingFactory : ISecondaryPropertiesWriter
	{
		private readonly ISecondaryPropertiesHandler handler;


		public SecondaryPropertyBindingFactory(ISecondaryPropertiesHandler secondaryPropertiesHandler)
		{
			handler = secondaryPropertiesHandler;
		}


		public IKeyValueSource ApplySecondary(ISecondaryPropertiesController controller, object target)
		{
			return new SecondaryPropertiesAdapter(controller, target, handler);
		}
	}
}
