/*
 * Makes name observers for IItemContainer items: each observer reads item.Text for its label and
 * attaches or detaches handlers on the item's TextChanged event through the two delegates. Open
 * simply forwards to CreateObserver.
 */
using System;

namespace LineArrayPlugin
{
    internal class ItemObserverFactory : GenericObserverBase<IItemContainer>, IOpener<IItemContainer>
    {
        public INotice Open(IItemContainer item)
        {
            return this.CreateObserver(item);
        }

        protected override INotice CreateObserver(IItemContainer item)
        {
            return new DelegateNameObserver(() => item.Text, delegate(Action<string> handler)
            {
                item.TextChanged += handler;
            }, delegate(Action<string> handler)
            {
                item.TextChanged -= handler;
            });
        }
    }
}
