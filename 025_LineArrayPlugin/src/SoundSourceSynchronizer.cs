/*
 * Copies each element's gain from the option set into the session. The target indices are those of
 * the group view entries whose Row equals the element's position. It syncs again whenever an
 * element reports a Gain change and whenever the group view is rebuilt. On a rebuild it also
 * detaches from the old elements and attaches to the current ones. Dispose detaches from both the
 * elements and the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Focus.Model.SoundSources.Linearray;

namespace LineArrayPlugin
{
    /// <summary>
    /// Keeps the gains in the session in line with the gains of the elements.
    /// </summary>
    internal class SoundSourceSynchronizer : IDisposable
    {
        private readonly IDocumentSession _session;
        private readonly IValueHolder2 _groupView;
        private readonly IOptionSet _options;
        private IEnumerable<IElementState> _elements;

        public SoundSourceSynchronizer(IDocumentSession session, IPathSink sink, IOptionSet options, IValueHolderFactory groupViewFactory)
        {
            _session = session;
            _groupView = groupViewFactory.Create(sink);
            _options = options;
            _groupView.Invalidated += OnInvalidated;
            Subscribe();
            SynchronizeGains();
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            Unsubscribe();
            _groupView.Invalidated -= OnInvalidated;
        }

        private void Subscribe()
        {
            // The element set is kept so that Unsubscribe detaches from the same elements it
            // attached to, even if the option set now returns others.
            _elements = _options.Elements;
            foreach (IElementState element in _elements)
            {
                element.PropertyChanged += OnElementPropertyChanged;
            }
        }

        private void Unsubscribe()
        {
            foreach (IElementState element in _elements)
            {
                element.PropertyChanged -= OnElementPropertyChanged;
            }
        }

        private void OnInvalidated()
        {
            Unsubscribe();
            Subscribe();
            SynchronizeGains();
        }

        private void OnElementPropertyChanged(ElementProperty property)
        {
            if (property != ElementProperty.Gain)
            {
                return;
            }
            SynchronizeGains();
        }

        private void SynchronizeGains()
        {
            for (int row = 0; row < _options.Elements.Count(); row++)
            {
                foreach (int index in GetEntryIndices(row))
                {
                    // Entry indices are list positions in the group view. With entry rows [0, 2,
                    // 2], element 0's gain goes to index 0, element 2's gain to indices 1 and 2,
                    // and element 1 sets nothing.
                    _session.SetValue(index, _options.Elements.ElementAt(row).Gain);
                }
            }
        }

        private IEnumerable<int> GetEntryIndices(int row)
        {
            var indices = new List<int>();
            for (int i = 0; i < _groupView.Entries.Count; i++)
            {
                if (_groupView.Entries[i].Row == row)
                {
                    indices.Add(i);
                }
            }
            return indices;
        }
    }
}
