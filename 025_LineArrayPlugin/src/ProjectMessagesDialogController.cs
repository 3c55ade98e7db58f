/*
 * On Finish, generates validation items, groups them by the shape model the loader returns for
 * each item's Id, and loads the groups into a new source view. The view is shown in a host that
 * closes on the view's Refreshed event or on a close request. After Show is called, if the view
 * has a Key, this controller is attached to the project under that key.
 */
namespace LineArrayPlugin
{
    using BRASATRA.Focus;

    using System.Linq;

    internal partial class ProjectMessagesDialogController : IFinalizer
    {
        private readonly IEventSourceProvider formViewGuiFactory;

        private readonly IAuditLogger modalHostControllerFactory;

        private readonly IDocumentContext project;

        private IGenerator systemDefinition;

        private ILoader sdefIdentifier;

        public ProjectMessagesDialogController(IEventSourceProvider formViewGuiFactory, IDocumentContext project, IAuditLogger modelHostControllerFactory, IGenerator systemDefinition, ILoader sdefIdentifier)
        {
            this.sdefIdentifier = sdefIdentifier;
            this.systemDefinition = systemDefinition;
            this.formViewGuiFactory = formViewGuiFactory;
            this.modalHostControllerFactory = modelHostControllerFactory;
            this.project = project;
        }

        public void Finish()
        {
            // Groups become dictionary keys by IShapeModel equality, so items whose Ids load equal
            // models share one list; a null model from Load makes ToDictionary throw.
            var superSimpleMessages = this.systemDefinition.Generate().Items.GroupBy(ResolveShape, m => m).ToDictionary(i => i.Key, j => j.ToList());

            var allpurposeView = formViewGuiFactory.CreateSource();
            allpurposeView.Load(superSimpleMessages);

            var dialogDefiniton = new DialogDefinition(Strings.ProjectMessageBoxTitle, allpurposeView, "ProjectMessagesDialog", false);
            var allpurposeController = this.modalHostControllerFactory.CreateHost(dialogDefiniton);
            // Refreshed closes the host, so a refresh in the view also ends the dialog.
            allpurposeView.Refreshed += allpurposeController.Close;
            allpurposeController.CloseRequested += allpurposeController.Close;
            allpurposeController.Show();

            // Key is read after Show is called; the project gets this controller only when the
            // view has set a key.
            if (allpurposeView.Key != null)
            {
                project.Attach(this, allpurposeView.Key);
            }
        }

        private IShapeModel ResolveShape(ValidationIssue m)
        {
            return this.sdefIdentifier.Load(m.Id);
        }
    }
}
