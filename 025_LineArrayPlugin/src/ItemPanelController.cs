/*
 * Fills a panel view with a project file's details, its first revision's version, a four-character
 * short id, an optional external DLL version and plugin infos. It then keeps the panel's active
 * state in step with the shared selection. Add and remove requests from the view edit that
 * selection. An open request raises ItemSelected and then ItemActivated with the same file.
 */
using Support;
using SupportUi;
using System;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Panel for one project file that shows its details and tracks whether it is in the shared
    /// selection. Call Dispose to unsubscribe from the model, which otherwise keeps this controller
    /// reachable. In the listing (App.Listing) its panel is Content, opening it is ItemActivated and
    /// SetSelectedState is SetEnabled.
    /// </summary>
    internal class ItemPanelController : IItemPanelController, App.Listing.IItemPanelController, IDisposable
    {
        private readonly IPartSource pluginInfoGenerator;
        private readonly IItemPanelView view;
        private ProjectFile item;
        /// <summary>
        /// Shared with other panels; membership in it is judged by Id, not by object identity.
        /// </summary>
        private Selection model;

        public ItemPanelController(ProjectFile item, IItemPanelViewFactory itemPanelViewFactory, Selection model, IPartSource pluginInfoGenerator)
        {
            Guard.NotNull((object)model, "model");
            Guard.NotNull((object)item, "item");
            Guard.NotNull((object)itemPanelViewFactory, "itemPanelViewFactory");
            Guard.NotNull((object)pluginInfoGenerator, "pluginInfoGenerator");
            Item = item;
            Model = model;
            this.pluginInfoGenerator = pluginInfoGenerator;
            view = itemPanelViewFactory.CreateView();
            // The view must exist before ShowItemInfo runs, because it writes into the view.
            ShowItemInfo();
            Model.SelectionChanged += UpdateActiveState;
            view.AddRequested += OnAddRequested;
            view.RemoveRequested += OnRemoveRequested;
            view.OpenRequested += OnOpenRequested;
            // Sets the initial active state; later changes arrive through SelectionChanged.
            UpdateActiveState();
        }

        private ProjectFile Item
        {
            get { return item; }
            set { item = value; }
        }

        private Selection Model
        {
            get { return model; }
            set { model = value; }
        }

        /// <summary>
        /// Sets the view state directly. The next SelectionChanged replaces it with the
        /// selection-based state.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            view.SetActive(enabled);
        }

        public object View
        {
            get { return view; }
        }

        public event Action<ProjectFile> ItemSelected;

        public event Action<App.Listing.ListItem> ItemActivated;

        public object Content
        {
            get { return view; }
        }

        public void SetSelectedState(bool selected)
        {
            SetEnabled(selected);
        }

        public void Dispose()
        {
            // Only the selection subscription is removed; the handlers attached to the view stay
            // in place.
            Model.SelectionChanged -= UpdateActiveState;
        }

        private void ShowItemInfo()
        {
            view.SetDescription(Item.Description);
            view.SetManufacturer(Item.Manufacturer);
            view.SetDisplayName(Item.DisplayName);
            // First throws InvalidOperationException when the file has no revisions, so a file
            // needs at least one revision to build a panel.
            view.SetVersion(Item.Revisions.First().Version);
            ShowShortId();
            // The key is optional, so the DLL version field is set only when it is present.
            if (Item.Properties.Keys.Contains("ExternalSpeakerDllVersion"))
            {
                view.SetExternalDllVersion(Item.Properties["ExternalSpeakerDllVersion"]);
            }

            view.SetPluginInfos(pluginInfoGenerator.GetParts(Item));
        }

        private void ShowShortId()
        {
            // Takes at most the first four characters. An Id "a1b2c3" shows as "a1b2", and a
            // shorter Id is shown whole.
            view.SetShortId(new string(Item.Id.Take(4).ToArray()));
        }

        private void UpdateActiveState()
        {
            // The panel is active when any selected item has this file's Id, so a different
            // ProjectFile object with the same Id also counts.
            view.SetActive(((ItemSelector)Model).SelectedItems.Any(IsCurrentItem));
        }

        private void OnAddRequested()
        {
            ((ItemSelector)Model).AddItem(Item);
        }

        private void OnRemoveRequested()
        {
            ((ItemSelector)Model).RemoveItem(Item);
        }

        private void OnOpenRequested()
        {
            EventHelper.Raise(ItemSelected, Item);
            EventHelper.Raise(ItemActivated, Item);
        }

        /// <summary>
        /// Comparing by Id is what lets a selection holding other instances of the same file mark
        /// this panel active.
        /// </summary>
        private bool IsCurrentItem(ProjectFile candidate)
        {
            return candidate.Id == Item.Id;
        }
    }
}
