/*
 * Exposes three numbers of the open project as a range, read from the project on every access: Min
 * returns the zoom, Max the horizontal offset and Step the vertical offset. Each save of the
 * project raises Updated so that listeners re-read them. Changes made between saves raise nothing
 * here. A null project is rejected at construction.
 */
using S4.SoundSources.DllInterfaceTypes;
using System;

namespace LineArrayPlugin
{
    internal class ProjectSummary : IRange
    {
        private readonly IDocumentContext project;

        private Action updated;

        public ProjectSummary(IDocumentContext project)
        {
            // Checked before subscribing, because the subscription on the next lines would
            // otherwise dereference null.
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            this.project = project;
            this.project.Saved += new Action(OnSaved);
        }

        private void OnSaved()
        {
            // This is the only place Updated is raised, so it fires once per save.
            EventHelper.Raise(updated);
        }

        public double Min
        {
            get
            {
                return project.Zoom;
            }
        }

        public double Max
        {
            get
            {
                return project.OffsetX;
            }
        }

        public double Step
        {
            get
            {
                return project.OffsetY;
            }
        }

        /// <summary>
        /// Uses the same lock-free add and remove as the other event accessors.
        /// </summary>
        public event Action Updated
        {
            add
            {
                Action a = updated;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref updated, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action a = updated;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref updated, c, b);
                }
                while (a != b);
            }
        }
    }
}
