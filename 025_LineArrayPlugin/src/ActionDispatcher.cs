/*
 * Adapts a delegate to IChangeReceiver: each ReceiveChange call passes its ChangeKind straight to
 * the action given at construction.
 */
namespace LineArrayPlugin
{
    using System;

    internal class ActionDispatcher : IChangeReceiver
    {
        readonly Action<ChangeKind> action;

        public ActionDispatcher(Action<ChangeKind> action)
        {
            this.action = action;
        }

        public void ReceiveChange(ChangeKind change)
        {
            this.action(change);
        }
    }
}
