/*
 * Keeps one editor per item of a collection, each created by the accumulator. It follows the
 * collection's Added and Removed events to create or dispose editors and raises ItemsAdded or
 * ItemsRemoved with itself as sender. The explicit IItemMirror members forward to Links, Settings,
 * Items and ContentChanged.
 */
using System;
using System.Collections.Generic;
using S4.Core;

namespace LineArrayPlugin
{
  internal class ZoneVisualRegistry<TItem> : IItemMirror, IEnabledState<TItem> where TItem : IPayloadHolder
  {
    FrameInfo IItemMirror.Surface => Links;

    FrameInfo IItemMirror.Key => Links;

    ParentPosition IItemMirror.ifsj => Settings;

    System.Collections.Generic.ICollection<IItemMirror> IItemMirror.ifsk => Items;

    event System.Action<IItemMirror> IItemMirror.qekf
    {
        add { ContentChanged += value; }
        remove { ContentChanged -= value; }
    }

    private readonly IAccumulator<TItem> factory;

    private readonly Dictionary<TItem, IItemMirror> editors = new Dictionary<TItem, IItemMirror>();

    private readonly ParentPosition settings = new ParentPosition();

    private readonly List<ITool> children = new List<ITool>();

    private readonly FrameInfo links = new FrameInfo();

    private bool isEnabled = true;

    public ZoneVisualRegistry(IItemCollection2<TItem> items, IAccumulator<TItem> editFactory)
    {
      if (editFactory == null)
      {
        throw new ArgumentNullException(@"Cannot create without edit factory.");
      }

      factory = editFactory;

      // Editors for items already present are made here without raising ItemsAdded, before the
      // handlers are attached.
      foreach (var item in items.Items)
      {
        IItemMirror editor = editFactory.Accumulate(item);
        editors.Add(item, editor);
      }

      items.Added += OnItemsAdded;
      items.Removed += OnItemsRemoved;
    }

    /// <summary>
    /// Returns the dictionary's live value collection, so it changes as items are added or removed.
    /// </summary>
    public ICollection<IItemMirror> Items => editors.Values;

    private void OnItemsRemoved(IEnumerable<TItem> items)
    {
      var removed = new List<IItemMirror>();

      foreach (var item in items)
      {
        // All editors are looked up before anything changes, so an unknown item throws while the
        // dictionary is still intact.
        removed.Add(editors[item]);
      }

      // Listeners are told before the editors are disposed and removed.
      RaiseItemsRemoved(removed);
      foreach (var item in items)
      {
        ((IDisposable)(editors[item] as IHandlerBase)).Dispose();
        editors.Remove(item);
      }
    }

    private void OnItemsAdded(IEnumerable<TItem> items)
    {
      var added = new List<IItemMirror>();
      foreach (var item in items)
      {
        IItemMirror editor = factory.Accumulate(item);
        added.Add(editor);
        // A duplicate item makes Add throw, and ItemsAdded is then not raised for the batch.
        editors.Add(item, editor);
      }

      RaiseItemsAdded(added);
    }

    private void RaiseItemsAdded(List<IItemMirror> added)
    {
      ItemsAdded?.Invoke(this, added);
    }

    private void RaiseItemsRemoved(List<IItemMirror> removed)
    {
      ItemsRemoved?.Invoke(this, removed);
    }

    public event Action<IItemMirror, ICollection<IItemMirror>> ItemsAdded;

    public event Action<IItemMirror, ICollection<IItemMirror>> ItemsRemoved;

    public ParentPosition Settings => settings;

    public event Action<IItemMirror> ContentChanged;

    public ICollection<ITool> Children => children;

    public event Action<IItemMirror> ChildRemoved;

    public Boolean IsEnabled
    {
      get
      {
        return isEnabled;
      }

      set
      {
        // EnabledChanged is raised on every set, even when the value does not change.
        isEnabled = value;
        EventHelper.Raise<IItemMirror>(EnabledChanged, this);
      }
    }

    public event Action<IItemMirror> EnabledChanged;

    public FrameInfo Links => links;

    public int Depth => 0;

    public event Action<IItemMirror> Invalidated;

    public event Action<IItemMirror> Refreshed;
  }
}
