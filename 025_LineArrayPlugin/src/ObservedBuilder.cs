/*
 * Decorates another builder. It asks the selection source for the plugin registrations of the
 * data's payload and lets the inner builder make the item. For each registration it then runs
 * every configured module binding on the item and registers the registration's instance in the
 * plugin lookup under the item's key. The inner builder's Parent is pointed at this decorator, so
 * builders that pass their Parent onward pass the decorated one.
 */
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Builds an item with an inner builder and binds and registers the plugins selected for it.
    /// </summary>
    internal class ObservedBuilder<TItem, TData, TImplementation> : IGenericBuilder<TItem, TData, TImplementation>
        where TItem : IWorkspaceItem
        where TData : CredentialTileBase
    {
        private readonly IPluginLookup _lookup;
        private readonly ISelectionSource _selectionSource;
        private readonly IEnumerable<IModuleBinding<TItem>> _bindings;
        private readonly IGenericBuilder<TItem, TData, TImplementation> _inner;

        public ObservedBuilder(IGenericBuilder<TItem, TData, TImplementation> inner, IPluginLookup lookup, ISelectionSource selectionSource, IModuleBindingSet<TItem> bindingSet)
        {
            _inner = inner;
            // SoundSourceBuilderFactory hands its Parent to each LoudspeakerBox it builds, so
            // after this assignment those boxes receive this decorator rather than the bare
            // factory.
            _inner.Parent = this;
            _bindings = bindingSet.Bindings;
            _selectionSource = selectionSource;
            _lookup = lookup;
        }

        /// <inheritdoc/>
        public TItem Build(TData data, TImplementation implementation, IPlacement placement, IVector first, IVector second, ChainConfig chain, IObjectCollection selection)
        {
            IEnumerable<PluginRegistration> registrations = _selectionSource.GetSelections(data.Payload);
            TItem item = _inner.Build(data, implementation, placement, first, second, chain, selection);
            // An invalid registration only sets a notice on the item; it is still bound and
            // registered below.
            if (registrations.Any(r => !r.IsValid))
            {
                item.Info.Data.Notice = BRASATRA.Focus.Properties.Resources.InvalidPlugin468;
            }
            // The bindings are copied into a local list once, and every binding is then applied to
            // each registration in turn.
            var bindings = new List<IModuleBinding<TItem>>();
            bindings.AddRange(_bindings);
            foreach (PluginRegistration registration in registrations)
            {
                foreach (IModuleBinding<TItem> binding in bindings)
                {
                    binding.Bind(registration, item);
                }
                Register(item, registration);
            }
            if (registrations.Any())
            {
                // Removal from the lookup is scheduled through the item only when at least one
                // registration exists. The key string is captured now, so the same key is removed
                // later.
                RegisterRemoval(item);
            }
            return item;
        }

        /// <inheritdoc/>
        public IGenericBuilder<TItem, TData, TImplementation> Parent
        {
            // Parent is stored in the inner builder, so reading it right after construction
            // returns this decorator.
            get { return _inner.Parent; }
            set { _inner.Parent = value; }
        }

        private void RegisterRemoval(TItem item)
        {
            string key = item.Key.ToString();
            item.Run(() => _lookup.Remove(key));
        }

        private void Register(TItem item, PluginRegistration registration)
        {
            _lookup.Register(item.Key.ToString(), registration.Instance, registration.InterfaceTypes);
        }
    }
}
