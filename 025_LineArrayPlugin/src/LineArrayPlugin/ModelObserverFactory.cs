using System;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The name watch of a model object (TModel: a source, a zone, a receiver, a line): the watch
    /// of the project's item (TItem) that carries it as its payload, opened by the item's opener;
    /// an object no item carries is named by its ToString.
    /// </summary>
    internal class ModelObserverFactory<TItem, TModel> : IHandleFactory2 where TItem : IPayloadHolder
    {
        private readonly IItemCollection2<TItem> items;
        private readonly IOpener<TItem> opener;

        public ModelObserverFactory(IItemCollection2<TItem> items, IOpener<TItem> opener)
        {
            this.items = items;
            this.opener = opener;
        }

        public Type ValueType => typeof(TModel);

        public INotice Create(object anInstance)
        {
            if (anInstance == null)
            {
                throw new ArgumentNullException("anInstance");
            }
            TItem item = items.Items.FirstOrDefault(candidate => ReferenceEquals(candidate.Payload, anInstance));
            if (item == null)
            {
                return new DelegateNameObserver(anInstance.ToString, EmptyActions.DoNothing, EmptyActions.DoNothing);
            }
            return opener.Open(item);
        }
    }
}
