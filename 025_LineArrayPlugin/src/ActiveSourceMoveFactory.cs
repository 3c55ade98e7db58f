/*
 * Exported composition part that keeps three dependencies and, for each project context handed to
 * ReadValue, builds a new ProjectMessagesPresenter from them plus that context, so presenters
 * share dependencies but never a project.
 */
namespace LineArrayPlugin
{
    using Geometry;

    using System.ComponentModel.Composition;

    [Export]
    internal class ActiveSourceMoveFactory : IValueReader
    {
        private readonly IGenerator loudspeakerSystemDefinition;

        private readonly IFinalizerFactory systemDefinitionImportersFactory;

        private readonly IViewFactory guiFactory;

        public ActiveSourceMoveFactory(
            IGenerator          loudspeakerSystemDefinition,
            IFinalizerFactory   systemDefinitionImportersFactory,
            IViewFactory        guiFactory)
        {
            this.loudspeakerSystemDefinition = loudspeakerSystemDefinition;
            this.systemDefinitionImportersFactory = systemDefinitionImportersFactory;
            this.guiFactory = guiFactory;
        }

        public IValueHolder ReadValue(IDocumentContext project)
        {
            // The view factory goes first here, then the generator and finalizer factory, then the
            // project; this differs from the constructor's parameter order.
            return new ProjectMessagesPresenter(this.guiFactory, this.loudspeakerSystemDefinition, this.systemDefinitionImportersFactory, project);
        }
    }
}
