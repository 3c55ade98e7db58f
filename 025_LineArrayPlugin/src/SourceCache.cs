/*
 * Hands out one open handle per workspace item, caching each subscription so that repeated Open
 * calls return the same object.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    [Export]
    internal class SourceCache : IOpener2
    {
        public IOpenHandle Open(IWorkspaceItem item)
        {
            if (!handles.ContainsKey(item))
                handles.Add(item, CreateHandle(item));
            return handles[item];
        }
        private IOpenHandle CreateHandle(IWorkspaceItem item)
        {
            SoundSourceSubscription subscription = new SoundSourceSubscription(item);
            // When the item invokes this callback, the cache entry is removed and the subscription
            // disposed, so a later Open builds a fresh one.
            item.Run(() =>
            {
                handles.Remove(item);
                subscription.Dispose();
            });
            return subscription;
        }
        private readonly Dictionary<IWorkspaceItem, IOpenHandle> handles = new Dictionary<IWorkspaceItem, IOpenHandle>();
    }
}
