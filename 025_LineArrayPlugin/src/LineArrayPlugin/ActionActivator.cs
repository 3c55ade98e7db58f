using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Hands out, for any item container, the activation that runs the action the main window
    /// gave (its project settings dialog).
    /// </summary>
    internal class ActionActivator : IActivator
    {
        private readonly Action action;

        public ActionActivator(Action action)
        {
            this.action = action;
        }

        public IActivatable GetActivatable(IItemContainer container)
        {
            return new ActionActivatable(action);
        }

        private sealed class ActionActivatable : IActivatable
        {
            private readonly Action action;

            public ActionActivatable(Action action)
            {
                this.action = action;
            }

            public void Activate()
            {
                action();
            }
        }
    }
}
