namespace LineArrayPlugin
{
    /// <summary>
    /// A catalog entry that gives the data engine's definition of its kind of source
    /// (SystemDefinitionView): a loudspeaker (GetPen), a cluster (GetBrush) or a line array
    /// (GetFont); the others give null.
    /// </summary>
    internal interface IStyleProvider
    {
        LoudspeakerDefinition GetPen();

        ClusterDefinition GetBrush();

        LinearrayDefinition GetFont();
    }

    /// <summary>Opens the signal processing of a source's boxes.</summary>
    internal interface IFlowProvider
    {
        IFlowGroup Open(IPathSink sink);
    }

    /// <summary>
    /// The signal network of a source as a plugin that controls it sees it (the source's filter
    /// session).
    /// </summary>
    internal interface ISignalNetwork
    {
        IDocumentSession Session { get; }
    }

    internal class SignalNetwork : ISignalNetwork
    {
        public SignalNetwork(IDocumentSession session)
        {
            Session = session;
        }

        public IDocumentSession Session { get; }
    }
}
