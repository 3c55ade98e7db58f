/*
 * Wraps a secondary-properties controller as a key-value pair. Key reads the controller's Title on
 * each access, and Value is a view chosen and wrapped once in the constructor.
 */
namespace LineArrayPlugin
{
    internal class SecondaryPropertiesView : IKeyValue
    {
        private S4.Plugin.SecondaryProperties.ISecondaryPropertiesController plugin;
        private readonly object view;

        public object Value
        {
            get
            {
                return this.view;
            }
        }

        public string Key
        {
            get
            {
                return this.plugin.Title;
            }
        }

        public SecondaryPropertiesView(S4.Plugin.SecondaryProperties.ISecondaryPropertiesController plugin, Geometry.GuiFramework guiFramework)
        {
            this.plugin = plugin;
            Guard.NotNull(plugin, nameof(plugin));
            Guard.NotNull(guiFramework, nameof(guiFramework));
            // When the Windows Forms flag is set, the Forms view is used even if WPF is also
            // supported; otherwise the WPF view is taken without checking its flag.
            if ((plugin.SupportedFrameworks & S4.Plugin.SecondaryProperties.UiFramework.WindowsForms) == S4.Plugin.SecondaryProperties.UiFramework.WindowsForms)
            {
                this.view = guiFramework.WrapView(plugin.GetFormsView());
                return;
            }
            this.view = guiFramework.WrapView(plugin.GetWpfView());
        }
    }
}
