/*
 * Exported IFinalizerFactory that holds a view provider, a host factory, a generator and a loader
 * and, for each project context, creates a new ProjectMessagesDialogController. Every controller
 * it creates shares the same generator and loader instances; the project is the only input that
 * changes per call.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal partial class ProjectMessagesDialogControllerFactory : IFinalizerFactory
    {
        private readonly IEventSourceProvider formViewGuiFactory;

        private readonly IAuditLogger modalHostControllerFactory;

        private IGenerator systemDefinition;

        private ILoader sdefIdentifier;

        public ProjectMessagesDialogControllerFactory(IEventSourceProvider formViewGuiFactory, IAuditLogger modelHostControllerFactory, IGenerator systemDefinition, ILoader sdefIdentifier)
        {
            this.sdefIdentifier = sdefIdentifier;
            this.systemDefinition = systemDefinition;
            this.formViewGuiFactory = formViewGuiFactory;
            this.modalHostControllerFactory = modelHostControllerFactory;
        }

        public IFinalizer CreateFinalizer(IDocumentContext project)
        {
            // The project goes second, matching the controller constructor, whose order differs
            // from this factory's own constructor.
            return new ProjectMessagesDialogController(this.formViewGuiFactory, project, this.modalHostControllerFactory, this.systemDefinition, this.sdefIdentifier);
        }
    }
}
