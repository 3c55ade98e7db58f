/*
 * Creates NameObserver instances for editable items. Each observer subscribes to the item's
 * TextChanged on construction, unsubscribes in Dispose, and forwards the current Text to its
 * Message listeners.
 */
namespace LineArrayPlugin
{
    internal class NameObserverFactory : GenericObserverBase<IEditableItem>
    {
        protected override INotice CreateObserver(IEditableItem anInstance)
        {
            if (anInstance == null)
            {
                throw new System.ArgumentNullException("anInstance");
            }

            return new NameObserver(anInstance);
        }

        private class NameObserver : INotice, System.IDisposable
        {
            private readonly IEditableItem item;

            public string Label
            {
                get { return item.Text; }
            }

            public NameObserver(IEditableItem item)
            {
                this.item = item;

                this.item.TextChanged += OnTextChanged;
            }
            private void OnTextChanged(string text)
            {
                if (message == null)
                {
                    return;
                }
                // The event argument is not forwarded; Label re-reads item.Text, so listeners get
                // the item's text at the time of the call.
                message(this.Label);
            }
            private System.Action<string> message;

            public event System.Action<string> Message
            {
                add { message += value; }
                remove { message -= value; }
            }
            /// <summary>
            /// Only this call detaches from the item's TextChanged event; until then the item keeps
            /// a reference to this observer.
            /// </summary>
            public void Dispose()
            {
                item.TextChanged -= this.OnTextChanged;
            }
        }
    }
}
