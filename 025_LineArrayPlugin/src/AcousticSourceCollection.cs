/*
 * Keeps a set of IKeyedCollection items that mirrors the sound-source sections whose Payload is
 * found in project.ydqy, with the factory making one item from each such section. The constructor
 * fills the set without raising events, then follows the source collection's Added and Removed
 * events and rebuilds the whole set when the project raises Opened. Every change goes through
 * CreateItems, which filters and converts in one pass, and Added and Removed fire only for
 * non-empty batches.
 */
using Castle.Core.Internal;
using System;
using System.Collections.Generic;
using System.Linq;

using S4.Geometry;

namespace LineArrayPlugin
{
    internal class AcousticSourceCollection : IItemCollection2<IKeyedCollection>
    {
        public AcousticSourceCollection(IItemCollection2<ISectionItem> projectSoundSourcesCollection, IDocumentContext project, ICollectionFactory acousticSourceProvider)
        {
            AcousticSourceCollection.ValidateArguments(projectSoundSourcesCollection, project, acousticSourceProvider);
            this.sources = projectSoundSourcesCollection;
            this.project = project;
            this.factory = acousticSourceProvider;
            this.items = new HashSet<IKeyedCollection>();

            // The initial fill passes false, so no Added event fires during construction; the
            // handlers below are attached only after the set already holds the existing sources.
            this.AddSources(projectSoundSourcesCollection.Items, false);
            projectSoundSourcesCollection.Added += this.OnSourcesAdded;
            projectSoundSourcesCollection.Removed += this.OnSourcesRemoved;
            // Opened triggers Rebuild, which recomputes the whole set from sources.Items instead
            // of applying one batch.
            this.project.Opened += this.Rebuild;
        }

        public IEnumerable<IKeyedCollection> Items
        {
            get
            {
                return items;
            }
        }

        public event Action<IEnumerable<IKeyedCollection>> Added;

        public event Action<IEnumerable<IKeyedCollection>> Removed;

        public Waveform Kind
        {
            get
            {
                return Waveform.Square;
            }
        }

        public void Refresh()
        {
            // Callers get NotSupportedException here; the set changes only through the source
            // events and Rebuild.
            throw new NotSupportedException();
        }

        private void Rebuild()
        {
            // The old contents are copied to an array before Clear, so the diff below still has
            // them.
            IKeyedCollection[] previous = items.ToArray<IKeyedCollection>();
            IEnumerable<IKeyedCollection> current = this.CreateItems(this.sources.Items);
            items.Clear();
            this.AddItems(current);
            // Removed is raised before Added. Both diffs use Except, so an item counts as
            // unchanged only when a new factory result compares equal to an old one; old {A,B} and
            // new {B,C} raise Removed {A}, then Added {C}.
            this.RaiseRemoved(previous.Except(current));
            this.RaiseAdded(current.Except(previous));
        }

        private void AddItems(IEnumerable<IKeyedCollection> collection)
        {
            collection.ForEach(new Action<IKeyedCollection>(this.AddItem));
        }

        void OnSourcesRemoved(IEnumerable<ISectionItem> removedSources)
        {
            // The removed sections are turned into fresh items by the factory, and HashSet.Remove
            // finds the stored ones only through Equals and GetHashCode; the event below reports
            // these new objects, not the ones taken from the set.
            IEnumerable<IKeyedCollection> removedItems = this.CreateItems(removedSources);
            removedItems.ForEach(new Action<IKeyedCollection>(this.RemoveItem));
            this.RaiseRemoved(removedItems);
        }

        private IKeyedCollection[] CreateItems(IEnumerable<ISectionItem> sourceItems)
        {
            // ToArray runs the factory once per section, because Rebuild and the handlers
            // enumerate the result more than once.
            return this.FilterImported(sourceItems).Select(new Func<ISectionItem, IKeyedCollection>(this.factory.Create)).ToArray<IKeyedCollection>();
        }

        private IEnumerable<ISectionItem> FilterImported(IEnumerable<ISectionItem> sourceItems)
        {
            return sourceItems.Where<ISectionItem>(new Func<ISectionItem, bool>(this.IsImported));
        }

        void AddSources(IEnumerable<ISectionItem> addedSources, bool raiseEvent = true)
        {
            IEnumerable<IKeyedCollection> collection = this.CreateItems(addedSources);
            this.AddItems(collection);
            if (raiseEvent)
            {
                this.RaiseAdded(collection);
            }
        }


        static void ValidateArguments(IItemCollection2<ISectionItem> projectSoundSourcesCollection, IDocumentContext project, ICollectionFactory acousticSourceProvider)
        {
            if (projectSoundSourcesCollection == null)
            {
                throw new ArgumentNullException("projectSoundSourcesCollection");
            }
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }
            if (acousticSourceProvider == null)
            {
                throw new ArgumentNullException("acousticSourceProvider");
            }
        }


        void RaiseAdded(IEnumerable<IKeyedCollection> changed)
        {
            if (!changed.Any<IKeyedCollection>())
            {
                return;
            }
            EventHelper.Raise(this.Added, changed);
        }

        void RaiseRemoved(IEnumerable<IKeyedCollection> changed)
        {
            if (!changed.Any<IKeyedCollection>())
            {
                return;
            }
            EventHelper.Raise(this.Removed, changed);
        }


        void OnSourcesAdded(IEnumerable<ISectionItem> addedSources)
        {
            this.AddSources(addedSources, true);
        }

        void AddItem(IKeyedCollection item)
        {
            items.Add(item);
        }

        void RemoveItem(IKeyedCollection item)
        {
            items.Remove(item);
        }

        /// <summary>
        /// A source counts as imported when its payload is among the project's mapped sources.
        /// </summary>
        bool IsImported(ISectionItem source)
        {
            // The same test runs on add, remove and rebuild, so a section whose Payload is not in
            // project.ydqy never enters the set.
            return project.ydqy.Contains(source.Payload);
        }

        readonly IItemCollection2<ISectionItem> sources;
        readonly IDocumentContext project;
        readonly ICollectionFactory factory;
        /// <summary>
        /// Holds the current items; items that compare equal are stored once.
        /// </summary>
        readonly HashSet<IKeyedCollection> items;
    }
}
