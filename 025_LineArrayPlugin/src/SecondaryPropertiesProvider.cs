/*
 * Builds a SecondaryPropertiesView for each controller and passes it the Geometry.GuiFramework
 * received at construction, so all views share that framework.
 */
using System.ComponentModel.Composition;
using S4.Plugin.SecondaryProperties;

namespace LineArrayPlugin
{
	[Export]
	internal class SecondaryPropertiesProvider : ISecondaryPropertiesHandler
	{
		private readonly Geometry.GuiFramework guiFramework;


		public SecondaryPropertiesProvider(Geometry.GuiFramework framework)
		{
			guiFramework = framework;
		}


		public IKeyValue GetSecondary(ISecondaryPropertiesController controller)
		{
			return new SecondaryPropertiesView(controller, guiFramework);
		}
	}
}
