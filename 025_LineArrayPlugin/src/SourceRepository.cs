/*
 * Maps each LineSegment in the project's item set to a HandleAdapter that wraps it, and reports
 * changes as single-item Added and Removed events. The constructor subscribes to the item set's
 * plml event and then has LoadAll wrap the segments already in nxyi. Added fires for each of
 * those, but no subscriber can be attached during construction.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    [Export]
    internal class SourceRepository : IItemCollection2<ILabelItem>
    {
        private readonly IDocumentContext project;

        /// <summary>
        /// Keyed by segment so that a removal can find its adapter; adding a segment that is
        /// already present makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private readonly Dictionary<LineSegment, ILabelItem> items =
            new Dictionary<LineSegment, ILabelItem>();

        public SourceRepository(IDocumentContext project)
        {
            this.project = project;
            this.project.ItemSet.plml += this.OnItemSetChanged;
            this.LoadAll();
        }

        public event Action<IEnumerable<ILabelItem>> Added;

        public event Action<IEnumerable<ILabelItem>> Removed;

        public IEnumerable<ILabelItem> Items
        {
            get
            {
                // Returns the dictionary's live Values view, so later additions and removals show
                // through it, and changing the dictionary during an enumeration throws.
                return this.items.Values;
            }
        }

        public Waveform Kind
        {
            get
            {
                return Waveform.Sawtooth;
            }
        }

        /// <summary>
        /// Does nothing; the dictionary is kept current by the plml handler instead.
        /// </summary>
        public void Refresh()
        {
        }

        private void OnItemSetChanged(
            object sender,
            DetachArgs args)
        {
            if (args.IsAdded)
            {
                this.AddSource(args.Plane);
                return;
            }

            // The indexer throws KeyNotFoundException for a segment that was never added.
            var item = this.items[args.Plane];
            this.items.Remove(args.Plane);
            this.RaiseRemoved(Enumerable.Repeat(item, 1));
        }

        private void LoadAll()
        {
            foreach (LineSegment source in this.project.ItemSet.nxyi)
            {
                this.AddSource(source);
            }
        }

        private void AddSource(LineSegment source)
        {
            ILabelItem item = new HandleAdapter(source);
            this.items.Add(source, item);
            this.RaiseAdded(Enumerable.Repeat(item, 1));
        }

        private void RaiseAdded(IEnumerable<ILabelItem> added)
        {
            var handler = this.Added;
            if (handler != null)
            {
                handler.Invoke(added);
            }
        }

        private void RaiseRemoved(IEnumerable<ILabelItem> removed)
        {
            var handler = this.Removed;
            if (handler != null)
            {
                handler.Invoke(removed);
            }
        }
    }
}
