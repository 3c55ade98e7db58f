using System;

namespace LineArrayPlugin
{
    /// <summary>Callbacks that do nothing, for observers that need no subscription.</summary>
    internal static class EmptyActions
    {
        public static void DoNothing()
        {
        }

        public static void DoNothing<T>(T argument)
        {
        }

        /// <summary>An event handler that ignores what it is told.</summary>
        public static void Ignore<TSender, TArgs>(TSender sender, TArgs args)
        {
        }
    }

    /// <summary>
    /// Shows an object by a name a delegate gives (Label). While someone listens to Message, it
    /// is subscribed through the given subscribe delegate and reports the new name each time the
    /// object tells of a change.
    /// </summary>
    internal class DelegateNameObserver : INotice
    {
        private readonly Func<string> getName;
        private readonly Action<Action> subscribe;
        private readonly Action<Action> unsubscribe;
        private Action<string> message;

        public DelegateNameObserver(Func<string> getName, Action<Action> subscribe, Action<Action> unsubscribe)
        {
            this.getName = getName;
            this.subscribe = subscribe;
            this.unsubscribe = unsubscribe;
        }

        public string Label => getName();

        public event Action<string> Message
        {
            add
            {
                if (message == null)
                {
                    subscribe(OnChanged);
                }

                message += value;
            }
            remove
            {
                message -= value;
                if (message == null)
                {
                    unsubscribe(OnChanged);
                }
            }
        }

        private void OnChanged()
        {
            EventHelper.Raise(message, Label);
        }
    }
}
