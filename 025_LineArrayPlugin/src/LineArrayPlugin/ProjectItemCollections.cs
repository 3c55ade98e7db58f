using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The items the views show for a set of model objects (the project's zones, its sources, the
    /// selected source's boxes): one item a model object, kept in step by Sync, which makes items
    /// for new objects and drops (and disposes) those of objects gone, raising Added and Removed.
    /// Kind is the mode the project's collections show.
    /// </summary>
    internal abstract class ModelItemCollection<TModel, TItem> : IItemCollection2<TItem> where TItem : IPayloadHolder
    {
        private readonly IModeSource modeSource;
        private readonly List<KeyValuePair<TModel, TItem>> entries = new List<KeyValuePair<TModel, TItem>>();

        protected ModelItemCollection(IModeSource modeSource)
        {
            this.modeSource = modeSource;
        }

        public event Action<IEnumerable<TItem>> Added;

        public event Action<IEnumerable<TItem>> Removed;

        /// <summary>The items as they are when enumerated (a holder that keeps Items sees later changes).</summary>
        public IEnumerable<TItem> Items => CurrentItems();

        public Waveform Kind => modeSource.Mode;

        /// <summary>Makes the items anew for the current model objects.</summary>
        public void Refresh()
        {
            List<TItem> removed = entries.Select(entry => entry.Value).ToList();
            entries.Clear();
            RaiseRemoved(removed);
            Sync();
        }

        private IEnumerable<TItem> CurrentItems()
        {
            foreach (TItem item in entries.Select(entry => entry.Value).ToList())
            {
                yield return item;
            }
        }

        protected abstract IEnumerable<TModel> CurrentModels();

        protected abstract TItem CreateItem(TModel model);

        protected void Sync()
        {
            List<TModel> models = CurrentModels().ToList();
            List<TItem> removed = new List<TItem>();
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                if (!models.Any(model => ReferenceEquals(model, entries[i].Key)))
                {
                    removed.Insert(0, entries[i].Value);
                    entries.RemoveAt(i);
                }
            }
            RaiseRemoved(removed);
            List<TItem> added = new List<TItem>();
            foreach (TModel model in models)
            {
                if (!entries.Any(entry => ReferenceEquals(entry.Key, model)))
                {
                    TItem item = CreateItem(model);
                    entries.Add(new KeyValuePair<TModel, TItem>(model, item));
                    added.Add(item);
                }
            }
            if (added.Count > 0)
            {
                Added?.Invoke(added);
            }
        }

        private void RaiseRemoved(List<TItem> removed)
        {
            if (removed.Count == 0)
            {
                return;
            }
            Removed?.Invoke(removed);
            foreach (IDisposable item in removed.OfType<IDisposable>())
            {
                item.Dispose();
            }
        }
    }

    /// <summary>The project's audience zones as item containers (one view model a zone).</summary>
    internal class ItemContainerCollection : ModelItemCollection<AudienceZoneBase, IItemContainer>
    {
        private readonly IDiagram zones;

        public ItemContainerCollection(IDiagram zones, IDocumentContext project, IModeSource modeSource)
            : base(modeSource)
        {
            this.zones = zones;
            zones.Resized += (sender, e) => Sync();
            project.Opened += Sync;
            project.Reloaded += (sender, e) => Sync();
            Sync();
        }

        protected override IEnumerable<AudienceZoneBase> CurrentModels()
        {
            return zones.Nodes;
        }

        protected override IItemContainer CreateItem(AudienceZoneBase model)
        {
            return new AcousticZoneViewModel(model);
        }
    }

    /// <summary>The project's receivers as placed items (one a receiver).</summary>
    internal class PlacedItemCollection : ModelItemCollection<ReceiverModel, IPlacedItem>
    {
        private readonly IDocumentContext project;

        public PlacedItemCollection(IDocumentContext project, IModeSource modeSource)
            : base(modeSource)
        {
            this.project = project;
            project.StrokeSet.Released += (sender, e) => Sync();
            project.Opened += Sync;
            project.Reloaded += (sender, e) => Sync();
            Sync();
        }

        protected override IEnumerable<ReceiverModel> CurrentModels()
        {
            return project.StrokeSet.Strokes;
        }

        protected override IPlacedItem CreateItem(ReceiverModel model)
        {
            return new ReceiverItem(model);
        }
    }

    /// <summary>
    /// The project's sound sources as sections: one scene controller a source (ILocator), which
    /// moves it and commits an edit (Rebuild), as the move tool, the height snaps and the presets do.
    /// </summary>
    internal class SectionItemCollection : ModelItemCollection<IWorkspaceItem, ISectionItem>
    {
        private readonly IDocumentContext project;
        private readonly ILocator sectionFactory;

        public SectionItemCollection(IDocumentContext project, ILocator sectionFactory, IModeSource modeSource)
            : base(modeSource)
        {
            this.project = project;
            this.sectionFactory = sectionFactory;
            project.Layout.SelectionChanged += (sender, e) => Sync();
            project.Opened += Sync;
            project.Reloaded += (sender, e) => Sync();
            Sync();
        }

        protected override IEnumerable<IWorkspaceItem> CurrentModels()
        {
            return project.Layout.Elements;
        }

        protected override ISectionItem CreateItem(IWorkspaceItem model)
        {
            return sectionFactory.Locate(model);
        }
    }

    /// <summary>
    /// The coverage of the selected source: one coverage connection a box (header) of its
    /// section, remade when the selection, the sections or the section's boxes change.
    /// </summary>
    internal class ConnectionCollection : ModelItemCollection<IHeaderItem, IConnection>
    {
        private readonly IObjectCollection selection;
        private readonly IItemCollection2<ISectionItem> sections;
        private readonly IConnectorFactory2 connectionFactory;
        private ISectionItem current;

        public ConnectionCollection(IObjectCollection selection, IItemCollection2<ISectionItem> sections, IConnectorFactory2 connectionFactory, IModeSource modeSource)
            : base(modeSource)
        {
            this.selection = selection;
            this.sections = sections;
            this.connectionFactory = connectionFactory;
            selection.ValueChanged += value => Follow();
            sections.Added += items => Follow();
            sections.Removed += items => Follow();
            Follow();
        }

        protected override IEnumerable<IHeaderItem> CurrentModels()
        {
            return current == null ? Enumerable.Empty<IHeaderItem>() : current.Headers;
        }

        protected override IConnection CreateItem(IHeaderItem model)
        {
            return connectionFactory.Connect(current.Owner, model);
        }

        private void Follow()
        {
            ISectionItem selected = sections.Items.FirstOrDefault(section => section.Payload == selection.Value);
            if (!ReferenceEquals(selected, current))
            {
                if (current != null)
                {
                    current.HeadersAdded -= OnHeadersChanged;
                    current.HeadersRemoved -= OnHeadersChanged;
                }
                current = selected;
                if (current != null)
                {
                    current.HeadersAdded += OnHeadersChanged;
                    current.HeadersRemoved += OnHeadersChanged;
                }
            }
            Sync();
        }

        private void OnHeadersChanged(IEnumerable<IHeaderItem> headers)
        {
            Sync();
        }
    }
}
