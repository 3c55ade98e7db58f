/*
 * Keeps the projection host linked to a provider for whatever object the target collection
 * currently holds. On each ValueChanged it disposes the previous provider and builds a new one
 * through the factory. It falls back to an empty ScenePresenter when the value is null or the
 * factory returns null. The result is then linked into the host.
 */
using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Links the projection provided for the current target object to the projection host.
    /// </summary>
    internal class ProjectionBinder
    {
        public ProjectionBinder(IObjectCollection targetObject, IProviderFactory editableSectionFactory, IChannelNode projectionHost)
        {
            InitializeInstance(targetObject);
            InitializeInstance(editableSectionFactory);
            InitializeInstance(projectionHost);

            this.targetObject = targetObject;
            this.projectionHost = projectionHost;
            this.editableSectionFactory = editableSectionFactory;

            // Subscribes first and then runs the handler once, so the host is linked to the
            // current value from the start.
            this.targetObject.ValueChanged += OnTargetObjectPropertyChanged;

            OnTargetObjectPropertyChanged(targetObject.Value);
        }

        private void OnTargetObjectPropertyChanged(object newValue)
        {
            // The provider made for the previous value, including a fallback ScenePresenter, is
            // disposed before it is replaced.
            CleanUp();

            currentTargetObject = null;

            if (newValue != null)
            {
                currentTargetObject = editableSectionFactory.CreateProvider(newValue);
            }

            if (currentTargetObject == null)
            {
                currentTargetObject = new ScenePresenter();
            }

            projectionHost.Link(currentTargetObject);
        }

        private void CleanUp()
        {
            if (currentTargetObject != null)
            {
                currentTargetObject.Dispose();
            }
        }

        /// <summary>
        /// Throws ArgumentNullException, with no parameter name, for a null argument; it stores
        /// nothing.
        /// </summary>
        private void InitializeInstance(object targetObject)
        {
            if (targetObject == null)
            {
                throw new ArgumentNullException();
            }
        }

        private readonly IObjectCollection targetObject;

        private readonly IChannelNode projectionHost;

        private readonly IProviderFactory editableSectionFactory;

        private IProvidedItem currentTargetObject;
    }
}
