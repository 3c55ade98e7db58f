namespace LineArrayPlugin
{
    /// <summary>
    /// A line-array source: a workspace item whose boxes, rigging and presets come from a system
    /// definition (LinearArray).
    /// </summary>
    internal interface IToolWorkspace : IWorkspaceItem, IShapeModel
    {
        IChannelModel Selection { get; set; }

        CredentialTile Tool { get; }

        IPresetCatalog Viewport { get; }

        LinearrayDefinition Swatch { get; }

        /// <summary>The request the source was made from (its rigging's element states are made for it).</summary>
        IRequest Theme { get; }

        /// <summary>
        /// Applies the preset stored under the entry name.
        /// </summary>
        void Load(string entryName);

        void Finish();

        bool Validate();

        void Place(Quality2 quality, int gain, int count);

        /// <summary>
        /// True while the rigging or its shape is missing, or the shape is valid (LinearArray).
        /// </summary>
        bool IsBusy { get; }

        Angle2 Brush { get; }

        double Progress { get; }

        void Hide();

        void Rename(SourceTarget store, string key);
    }
}
