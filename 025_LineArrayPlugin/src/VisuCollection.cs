/*
 * Keeps one visual per model item, built by the factory, and follows the item collection's Added
 * and Removed events to stay in step with it. The dictionary maps each item to its visual, and its
 * values are the children.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
  /// <summary>
  /// Creates visual representations for model objects, tracking changes in model collection.
  /// </summary>
  /// <typeparam name="T">The type of the model object for which visual representations are created.</typeparam>
  internal class VisuCollection<T> : VisuBase where T : IPayloadHolder
  {
    private readonly IWireWriter<T> factory;
    private readonly Dictionary<T, ElementVisu> visus = new Dictionary<T, ElementVisu>();

    public VisuCollection(IItemCollection2<T> items, IWireWriter<T> factory)
    {
      if (factory == null) throw new System.ArgumentNullException("Cannot create without visu factory.");
      this.factory = factory;

      foreach (var item in items.Items)
      {
        var visu = factory.Write(item);
        // Dictionary.Add throws ArgumentException for an item that is already present; the same
        // holds in OnAdded.
        this.visus.Add(item, visu);
      }

      items.Added += this.OnAdded;
      items.Removed += this.OnRemoved;
    }

    public override ICollection<ElementVisu> Children => this.visus.Values;

    private void OnRemoved(System.Collections.Generic.IEnumerable<T> removedItems)
    {
      var removed = new List<ElementVisu>();
      foreach (var item in removedItems)
      {
        // The visuals are gathered and announced while they are still in the dictionary, and only
        // then is each one disposed and removed. An item with no visual makes the indexer throw
        // KeyNotFoundException.
        removed.Add(this.visus[item]);
      }
      base.NotifyChanged(removed);

      foreach (var item in removedItems)
      {
        (this.visus[item] as ElementVisuBase).Dispose();
        this.visus.Remove(item);
      }
    }

    private void OnAdded(System.Collections.Generic.IEnumerable<T> addedItems)
    {
      var added = new List<ElementVisu>();
      foreach (var item in addedItems)
      {
        var visu = this.factory.Write(item);
        added.Add(visu);
        this.visus.Add(item, visu);
      }
      base.NotifyAdded(added);
    }
  }
}
