/*
 * Turns the Ready event of the item's Owner3 group into an Opened event followed at once by a
 * Closed event. When the item itself signals Ready, the handler moves from the old Owner3 to the
 * current one. Dispose detaches from both the item and the current group.
 */
using System;

namespace LineArrayPlugin
{
    internal class SoundSourceSubscription : IOpenHandle, IDisposable
    {
        public SoundSourceSubscription(IWorkspaceItem soundSource)
        {
            // A null item is rejected before any subscription is made.
            Guard.NotNull(soundSource, "soundSource");
            this.item = soundSource;
            group = item.Owner3;
            Attach();
            item.Ready += OnItemReady;
        }
        public void Dispose()
        {
            this.item.Ready -= OnItemReady;
            Detach();
        }
        public event Action Opened;
        public event Action Closed;
        private void OnGroupReady()
        {
            EventHelper.Raise(Opened);
            EventHelper.Raise(Closed);
        }
        private void OnItemReady()
        {
            // Detaching before re-reading Owner3 keeps only one group subscribed.
            Detach();
            group = this.item.Owner3;
            Attach();
        }
        private void Attach()
        {
            group.Ready += OnGroupReady;
        }
        private void Detach()
        {
            group.Ready -= OnGroupReady;
        }
        private readonly IWorkspaceItem item;
        private IFlowGroup group;
    }
}
