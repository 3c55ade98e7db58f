/*
 * Exported factory that builds a new MouseHandleTracker for each set of mouse handles passed to
 * Connect, giving every tracker the binder and amount factory injected at construction.
 */
using System.ComponentModel.Composition;
using S4.SoundSources.DllInterfaceTypes;

namespace LineArrayPlugin
{
    [Export]
    internal class HandleViewFactory : IConnector3
    {
        private readonly IBinder2 binder;

        private readonly IAmountFactory factory;

        public HandleViewFactory(IBinder2 binder, IAmountFactory factory)
        {
            this.binder = binder;
            this.factory = factory;
        }

        public IRowSource Connect(IMouseHandles handles)
        {
            return new MouseHandleTracker(handles, binder, factory);
        }
    }
}
