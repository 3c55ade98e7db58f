/*
 * Exported IQueryEngine that stores six dependencies and, for each IAudioClip passed to Query,
 * returns a new ArrayPresenter built from them with the clip as the second argument. It keeps no
 * per-query state and does no null checks, so every presenter shares the same dependency instances
 * and receives any null as given.
 */
namespace LineArrayPlugin
{
    using Geometry;
    
    using System.ComponentModel.Composition;

    [Export]
    internal class SourceViewControllerFactory : IQueryEngine
    {
        private readonly GuiFactory systemDefinitionGuiFactory;

        private readonly IResourceFactory genericLoudspeakerSystemDefinitionFactory;

        private readonly ISessionResolver transactionFactory;

        private readonly UndoRedoHandler assignmentFactory;

        private readonly IValueProvider channelFactory;

        private readonly IConnectionChecker channelsFactory;

        public SourceViewControllerFactory(
            GuiFactory systemDefinitionGuiFactory
            , IResourceFactory genericLoudspeakerSystemDefinitionFactory
            , ISessionResolver transactionFactory
            , UndoRedoHandler assignmentFactory
            , IValueProvider channelFactory
            , IConnectionChecker channelsFactory)
        {
            this.assignmentFactory = assignmentFactory;
            this.genericLoudspeakerSystemDefinitionFactory = genericLoudspeakerSystemDefinitionFactory;
            this.systemDefinitionGuiFactory = systemDefinitionGuiFactory;
            this.transactionFactory = transactionFactory;
            this.channelFactory = channelFactory;
            this.channelsFactory = channelsFactory;
        }

        public IResultSet Query(IAudioClip activeConfiguration)
        {
            // Order is GUI factory, clip, resource factory, session resolver, undo/redo handler,
            // value provider, then connection checker; it follows the constructor parameters with
            // the clip inserted second.
            return new ArrayPresenter(
                this.systemDefinitionGuiFactory,
                activeConfiguration,
                this.genericLoudspeakerSystemDefinitionFactory,
                this.transactionFactory,
                this.assignmentFactory,
                this.channelFactory, 
                this.channelsFactory);
        }
    }
}
