/*
 * Creates a new ItemPanelController for each request, for both the panel interface and the listing
 * interface. Each controller gets the stored view factory and plugin-info source.
 */
using Support;
using SupportUi;

namespace LineArrayPlugin
{
    [System.ComponentModel.Composition.Export]
    internal class ItemPanelControllerFactory : IItemPanelControllerFactory, App.Listing.IItemPanelControllerFactory
    {
        private readonly IItemPanelViewFactory itemPanelViewFactory;
        private readonly IPartSource pluginInfoGenerator;

        public ItemPanelControllerFactory(IItemPanelViewFactory itemPanelViewFactory, IPartSource pluginInfoGenerator)
        {
            this.itemPanelViewFactory = itemPanelViewFactory;
            this.pluginInfoGenerator = pluginInfoGenerator;
        }

        /// <summary>
        /// Each call returns a new controller that has already subscribed to the model's
        /// SelectionChanged.
        /// </summary>
        public IItemPanelController CreateItemPanelController(ProjectFile item, Selection model)
        {
            return new ItemPanelController(item, itemPanelViewFactory, model, pluginInfoGenerator);
        }

        /// <summary>
        /// The listing's panels: its items are database items (ProjectFile) and its selections the
        /// database item selections.
        /// </summary>
        public App.Listing.IItemPanelController CreateItemPanelController(App.Listing.ListItem item, App.Listing.IMutableSelection selection)
        {
            // The casts throw InvalidCastException when the item is not a ProjectFile or the
            // selection is not a Selection.
            return new ItemPanelController((ProjectFile)item, itemPanelViewFactory, (Selection)selection, pluginInfoGenerator);
        }
    }
}
