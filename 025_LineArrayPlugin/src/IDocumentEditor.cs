namespace LineArrayPlugin
{
    /// <summary>
    /// A loudspeaker or cluster source (LoudspeakerBox): a workspace item with a chosen input
    /// configuration and one filter definition per input.
    /// </summary>
    internal interface IDocumentEditor : IWorkspaceItem
    {
        /// <summary>
        /// The chosen input configuration.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// The box type (its catalog entry's name).
        /// </summary>
        string BoxType { get; set; }

        /// <summary>
        /// The filter definition of each input, by index.
        /// </summary>
        System.Collections.Generic.List<string> Lines { get; set; }

        /// <summary>
        /// Reads the source's network state saved under the key.
        /// </summary>
        void Rename(SourceTarget store, string key);

        /// <summary>
        /// The key of the loudspeaker model chosen in the system definition (its entry's name).
        /// </summary>
        string ModelKey { get; }

        void Insert(int index, string filterDefinition);
    }
}
