using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace LineArrayPlugin
{
    /// <summary>
    /// Keeps an object handed across the plugin domain boundary alive (it sponsors the object's
    /// remoting lease) until the host releases it with cgxk. pjng tells that the object was
    /// disposed on its own (a component's Disposed), after which it needs no release.
    /// </summary>
    public class eetl : MarshalByRefObject, ISponsor
    {
        private static readonly TimeSpan RenewalTime = TimeSpan.FromMinutes(2);

        private readonly MarshalByRefObject target;
        private readonly ILease lease;
        private bool released;

        public eetl(MarshalByRefObject target, object state)
        {
            this.target = target;
            State = state;
            lease = RemotingServices.IsTransparentProxy(target) ? RemotingServices.GetLifetimeService(target) as ILease : null;
            if (lease != null)
            {
                lease.Register(this);
            }
            System.ComponentModel.IComponent component = target as System.ComponentModel.IComponent;
            if (component != null)
            {
                component.Disposed += OnTargetDisposed;
            }
        }

        /// <summary>
        /// What the host registered the object with (the source that uses it).
        /// </summary>
        public object State { get; }

        public event Action<eetl> pjng;

        /// <summary>
        /// Ends the sponsorship and disposes the object when it is disposable.
        /// </summary>
        public void cgxk()
        {
            if (released)
            {
                return;
            }
            released = true;
            System.ComponentModel.IComponent component = target as System.ComponentModel.IComponent;
            if (component != null)
            {
                component.Disposed -= OnTargetDisposed;
            }
            if (lease != null)
            {
                lease.Unregister(this);
            }
            IDisposable disposable = target as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        TimeSpan ISponsor.Renewal(ILease lease)
        {
            return released ? TimeSpan.Zero : RenewalTime;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private void OnTargetDisposed(object sender, EventArgs e)
        {
            released = true;
            if (lease != null)
            {
                lease.Unregister(this);
            }
            pjng?.Invoke(this);
        }
    }
}
