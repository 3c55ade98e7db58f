/*
 * Mirrors another IProvidedItem while attached. It keeps its own copy of the source rectangle and
 * the last Value, refreshes them from the item's events, and re-raises Updated only when the Value
 * reference changes. StepUp detaches from those events and StepDown resyncs and reattaches;
 * Dispose is StepUp.
 */
namespace LineArrayPlugin
{
    using System;

    internal class SyncBinding : IProvidedItem, IDisposable, IStepControl
    {
        private IProvidedItem item;
        private Rectangle2 bounds;
        private ProjectionTransform currentValue;
        private bool isSuspended;

        public SyncBinding(IProvidedItem item)
        {
            this.item = item;
            bounds = new Rectangle2(this.item.Source);
            currentValue = this.item.Value;
            this.item.Source.vdjl += OnBoundsChanged;
            this.item.Updated += OnItemUpdated;
        }

        private void OnItemUpdated()
        {
            // Reference comparison: an Updated from the item that leaves the same object in Value
            // is swallowed.
            if (ReferenceEquals(currentValue, item.Value))
            {
                return;
            }
            currentValue = item.Value;
            // Copying the handler first means a handler removed between the check and the call
            // cannot cause a call on null.
            Action handler = Updated;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnBoundsChanged()
        {
            bounds.uudi(item.Source.siwj, item.Source.siwk);
        }

        public ProjectionTransform Value
        {
            get
            {
                return currentValue;
            }
        }

        public IRectangle Source
        {
            get
            {
                return bounds;
            }
        }

        public event Action Updated;

        public void Dispose()
        {
            StepUp();
        }

        /// <summary>
        /// Repeated calls do nothing; the flag keeps the handlers from being removed twice.
        /// </summary>
        public void StepUp()
        {
            if (isSuspended)
            {
                return;
            }
            item.Source.vdjl -= OnBoundsChanged;
            item.Updated -= OnItemUpdated;
            isSuspended = true;
        }

        public void StepDown()
        {
            if (!isSuspended)
            {
                return;
            }
            // Resyncing before reattaching brings changes made while suspended into the copy and
            // raises Updated once if Value changed.
            OnBoundsChanged();
            OnItemUpdated();
            item.Source.vdjl += OnBoundsChanged;
            item.Updated += OnItemUpdated;
            isSuspended = false;
        }
    }
}
