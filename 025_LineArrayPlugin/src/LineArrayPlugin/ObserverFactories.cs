using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Opens a name observer for any object: the registered observer factory of the most derived
    /// type the object is an instance of (an object of no such type gets its ToString as label).
    /// </summary>
    internal class UntypedOpener : IOpenerUntyped
    {
        private readonly IHandleFactory2[] factories;

        public UntypedOpener(IHandleFactory2[] factories)
        {
            this.factories = factories ?? new IHandleFactory2[0];
        }

        public INotice Open(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            IHandleFactory2 best = null;
            foreach (IHandleFactory2 factory in factories.Where(f => f.ValueType.IsInstanceOfType(item)))
            {
                if (best == null || best.ValueType.IsAssignableFrom(factory.ValueType))
                {
                    best = factory;
                }
            }

            return best != null
                ? best.Create(item)
                : new DelegateNameObserver(item.ToString, EmptyActions.DoNothing, EmptyActions.DoNothing);
        }
    }

    /// <summary>
    /// The name of a sound source's section item (its Text); a section item tells no text change,
    /// so the label is read anew each time.
    /// </summary>
    internal class SectionItemObserverFactory : GenericObserverBase<ISectionItem>, IOpener<ISectionItem>
    {
        public INotice Open(ISectionItem item) => CreateObserver(item);

        protected override INotice CreateObserver(ISectionItem item)
        {
            return new DelegateNameObserver(() => item.Text, EmptyActions.DoNothing, EmptyActions.DoNothing);
        }
    }

    /// <summary>
    /// The name of a placed item: that of its payload when the payload is an editable item (and
    /// its text changes are passed on), else the payload's ToString.
    /// </summary>
    internal class PlacedItemObserverFactory : IOpener<IPlacedItem>
    {
        public INotice Open(IPlacedItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (item.Payload is IEditableItem editable)
            {
                return new DelegateNameObserver(() => editable.Text, h => editable.TextChanged += h, h => editable.TextChanged -= h);
            }

            return new DelegateNameObserver(() => Convert.ToString(item.Payload), EmptyActions.DoNothing, EmptyActions.DoNothing);
        }
    }

    /// <summary>
    /// The name of a label item (a line segment's label): its Text, passed on at each TextChanged.
    /// </summary>
    internal class LabelItemObserverFactory : IOpener<ILabelItem>
    {
        public INotice Open(ILabelItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return new LabelObserver(item);
        }

        private class LabelObserver : INotice, IDisposable
        {
            private readonly ILabelItem item;
            private readonly List<Action<string>> handlers = new List<Action<string>>();

            public LabelObserver(ILabelItem item)
            {
                this.item = item;
                item.TextChanged += OnTextChanged;
            }

            public string Label => item.Text;

            public event Action<string> Message
            {
                add { handlers.Add(value); }
                remove { handlers.Remove(value); }
            }

            public void Dispose()
            {
                item.TextChanged -= OnTextChanged;
            }

            private void OnTextChanged()
            {
                foreach (Action<string> handler in handlers.ToArray())
                {
                    handler(Label);
                }
            }
        }
    }
}
