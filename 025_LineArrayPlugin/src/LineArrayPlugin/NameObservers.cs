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
    /// Shows an object by a name a delegate gives (Label). Handlers of Message are handed to the
    /// subscribe delegate (which attaches them to the object's own rename event) and to the
    /// unsubscribe delegate when they leave, so they hear each new name.
    /// </summary>
    internal class DelegateNameObserver : INotice
    {
        private readonly Func<string> getName;
        private readonly Action<Action<string>> subscribe;
        private readonly Action<Action<string>> unsubscribe;

        public DelegateNameObserver(Func<string> getName, Action<Action<string>> subscribe, Action<Action<string>> unsubscribe)
        {
            this.getName = getName;
            this.subscribe = subscribe;
            this.unsubscribe = unsubscribe;
        }

        public string Label => getName();

        public event Action<string> Message
        {
            add { subscribe(value); }
            remove { unsubscribe(value); }
        }
    }
}
