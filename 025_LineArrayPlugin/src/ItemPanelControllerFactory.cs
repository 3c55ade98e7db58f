using Support;
using SupportUi;

namespace LineArrayPlugin
{
    [System.ComponentModel.Composition.Export]
    internal class ItemPanelControllerFactory : IItemPanelControllerFactory
    {
        private readonly IItemPanelViewFactory itemPanelViewFactory;
        private readonly IPartSource pluginInfoGenerator;

        public ItemPanelControllerFactory(IItemPanelViewFactory itemPanelViewFactory, IPartSource pluginInfoGenerator)
        {
            this.itemPanelViewFactory = itemPanelViewFactory;
            this.pluginInfoGenerator = pluginInfoGenerator;
        }

        /// <summary>
        /// Each call creates a new controller subscribed to the model's SelectionChanged. Dispose
        /// it when its panel goes away.
        /// </summary>
        public IItemPanelController CreateItemPanelController(ProjectFile item, Selection model)
        {
            return new ItemPanelController(item, itemPanelViewFactory, model, pluginInfoGenerator);
        }
    }
}
