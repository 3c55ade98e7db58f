/*
 * Shows counts of project validation messages by severity. The constructor creates the view and
 * the message batch, fills the counts once, and then recounts whenever the batch reports changed
 * items. An open request from the view creates a finalizer for the project and calls Finish. Value
 * hands out the view's control.
 */
using System;
using System.Linq;
using Geometry;
using BRASATRA.Focus.DerivedModel;

namespace LineArrayPlugin
{
    internal class ProjectMessagesPresenter : IValueHolder
    {
        private readonly IProjectMessagesView view;
        private readonly IFinalizerFactory projectMessagesControllerFactory;
        private readonly IDocumentContext project;
        private readonly IBatch projectMessages;

        public ProjectMessagesPresenter(IViewFactory viewFactory, IGenerator projectMessagesFactory, IFinalizerFactory projectMessagesControllerFactory, IDocumentContext project)
        {
            Guard.NotNull(viewFactory, "viewFactory");
            Guard.NotNull(projectMessagesFactory, "projectMessagesFactory");
            Guard.NotNull(projectMessagesControllerFactory, "projectMessagesControllerFactory");
            Guard.NotNull(project, "project");
            view = viewFactory.CreateProjectMessagesView();
            this.projectMessagesControllerFactory = projectMessagesControllerFactory;
            this.project = project;
            projectMessages = projectMessagesFactory.Generate();
            // The counts are filled before subscribing, so the view is correct even if the batch
            // never changes.
            UpdateCounts();
            view.OpenRequested += new Action(OnOpenRequested);
            projectMessages.ItemsChanged += new Action(UpdateCounts);
        }

        public object Value
        {
            get
            {
                return view.Control;
            }
        }

        private void OnOpenRequested()
        {
            projectMessagesControllerFactory.CreateFinalizer(project).Finish();
        }

        private void UpdateCounts()
        {
            // The items are copied once so that all four counts come from the same snapshot.
            // Messages of any other severity are not counted.
            ValidationIssue[] messages = projectMessages.Items.ToArray();
            int errors = messages.Count(message => message.Severity == Severity.Error);
            int warnings = messages.Count(message => message.Severity == Severity.Warning);
            int infos = messages.Count(message => message.Severity == Severity.Info);
            int successes = messages.Count(message => message.Severity == Severity.Success);
            view.SetErrorCount(errors);
            view.SetWarningCount(warnings);
            view.SetInfoCount(infos);
            view.SetSuccessCount(successes);
        }
    }
}
