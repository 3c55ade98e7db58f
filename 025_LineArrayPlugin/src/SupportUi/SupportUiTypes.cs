namespace SupportUi
{
    using System;
    using System.Collections.Generic;
    using LineArrayPlugin;

    /// <summary>
    /// A plug-in named in a database item's metadata.
    /// </summary>
    public interface IPluginInfo
    {
        string Name { get; set; }

        string Version { get; set; }
    }

    /// <summary>
    /// The panel of one database item in the listing (016's item panel): it shows the item's
    /// details and asks to add it to, remove it from the selection or to open it.
    /// </summary>
    public interface IItemPanelView
    {
        event Action AddRequested;

        event Action RemoveRequested;

        event Action OpenRequested;

        void SetDescription(string description);

        void SetManufacturer(string manufacturer);

        void SetDisplayName(string displayName);

        void SetVersion(string version);

        void SetShortId(string shortId);

        void SetExternalDllVersion(string version);

        void SetPluginInfos(IEnumerable<IPluginInfo> pluginInfos);

        void SetActive(bool active);
    }

    public interface IItemPanelViewFactory
    {
        IItemPanelView CreateView();
    }

    /// <summary>
    /// The controller of one item panel: View is the panel, ItemSelected tells that the item is
    /// to be opened. It lives as long as one page of panels.
    /// </summary>
    public interface IItemPanelController : IDisposable
    {
        object View { get; }

        event Action<ProjectFile> ItemSelected;

        void SetEnabled(bool enabled);
    }

    public interface IItemPanelControllerFactory
    {
        IItemPanelController CreateItemPanelController(ProjectFile item, Support.Selection model);
    }
}
