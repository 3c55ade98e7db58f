/*
 * Exposes the project's Parameters as the collection's value, and raises ValueChanged with the
 * current Parameters each time the project reloads. Add accepts only ShapeElement items and
 * attaches them to the project with null as the first argument. Clear and Remove always throw
 * NotImplementedException.
 */
namespace LineArrayPlugin
{
    using System;

    internal class ProjectSelectionService : IObjectCollection
    {
        private readonly IDocumentContext project;

        public ProjectSelectionService(IDocumentContext project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            this.project = project;
            this.project.Reloaded += this.OnReloaded;
        }

        public event Action<object> ValueChanged;

        public object Value
        {
            get
            {
                // Read on each access rather than cached, so after a reload it returns the
                // project's current Parameters.
                return this.project.Parameters;
            }
        }

        public void Add(object item)
        {
            ShapeElement element = item as ShapeElement;
            // Any other type, including null, throws ArgumentException.
            if (element == null)
            {
                throw new ArgumentException(
                    "Cannot select an object that is not an EASEFocusProjectObject.");
            }

            this.project.Attach(null, element);
        }

        public void Clear()
        {
            throw new NotImplementedException(
                "It is (not yet) possible to change the projects selection on the way");
        }

        public void Remove(object item)
        {
            throw new NotImplementedException(
                "It is (not yet) possible to change the projects selection on the way");
        }

        private void OnReloaded(
            object sender,
            EventArgs args)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot turn it into a null invocation.
            var handler = this.ValueChanged;
            if (handler != null)
            {
                handler.Invoke(this.Value);
            }
        }
    }
}
