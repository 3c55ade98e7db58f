/*
 * Keeps a view in step with a project. Whenever sections are added to or removed from the
 * collection it pushes the project's Views to the view, and when the project raises Closed it
 * pushes the project's CurrentView. Nothing is pushed at construction, so the view reflects the
 * project only after the first event. Dispose removes all three subscriptions.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;

    internal class ProjectSoundSourcesRefresher : IDisposable
    {
        private readonly IElementSink view;

        private readonly IItemCollection2<ISectionItem> projectSoundSources;

        private readonly IDocumentContext project;

        public ProjectSoundSourcesRefresher(IElementSink view, IItemCollection2<ISectionItem> projectSoundSources, IDocumentContext project)
        {
            Guard.NotNull(view, "view");
            Guard.NotNull(projectSoundSources, "projectSoundSources");
            Guard.NotNull(project, "project");

            this.view = view;
            this.projectSoundSources = projectSoundSources;
            this.project = project;

            this.projectSoundSources.Added += Selection_changed;
            this.projectSoundSources.Removed += Selection_changed;
            this.project.Closed += SelectionRequirement_changed;
        }

        private void SelectionRequirement_changed()
        {
            this.view.SetCurrent(this.project.CurrentView);
        }
        /// <summary>
        /// The changed items are ignored; the full Views list is sent on every add or remove.
        /// </summary>
        private void Selection_changed(IEnumerable<ISectionItem> i)
        {
            SelectionCount_changed();
        }
        private void SelectionCount_changed()
        {
            this.view.SetViews(this.project.Views);
        }
        public void Dispose()
        {
            projectSoundSources.Added -= Selection_changed;
            projectSoundSources.Removed -= Selection_changed;
            project.Closed -= SelectionRequirement_changed;
        }
    }
}
