/*
 * Keeps a list of receiver view models in step with a stroke set, sorted by label, and maps a list
 * position to the receiver index stored in the settings. Each Released event from the source
 * triggers update. update finds added and removed models, rebuilds the sorted list, repairs the
 * stored selection, then raises the removed and added events. Detach unsubscribes from the source.
 */
namespace LineArrayPlugin {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class ReceiverListViewModel : IReceiverSelector {
        private readonly IStrokeSet receiverSource;
        private readonly OptimizerSettings settings;
        /// <summary>
        /// Keyed by model, so a model that is still present keeps its existing view model across
        /// updates.
        /// </summary>
        private readonly Dictionary<ReceiverModel, ReceiverViewModel> viewModels = new Dictionary<ReceiverModel, ReceiverViewModel>();
        private readonly List<ReceiverViewModel> receivers = new List<ReceiverViewModel>();

        public ReceiverListViewModel(IStrokeSet receiverSource, OptimizerSettings settings) {
            this.settings = settings;
            this.receiverSource = receiverSource;
            this.receiverSource.Released += onReceiversReleased;
            update();
        }

        public IList<IReceiverItem> Receivers {
            get {
                // Returns a new list on every read, so callers cannot change the internal list.
                return receivers.Select(r => (IReceiverItem)r).ToList();
            }
        }

        public int SelectedIndex {
            get {
                if (settings.Index < 0) {
                    return -1;
                }

                // Gives the position in the label-sorted list, not the stored receiver index; -1
                // if no receiver has that index.
                return receivers.FindIndex(r => r.Index == settings.Index);
            }
            set {
                // Only values above the last position get this message.
                if (value > receivers.Count - 1) {
                    throw new Exception("Only " + viewModels.Count.ToString() + " receivers present. Tried to set index: " + value.ToString());
                }

                int index = receivers[value].Index;
                // Raises SelectionChanged only when the stored index actually changes.
                if (settings.Index != index) {
                    settings.Index = index;
                    raiseSelectionChanged();
                }
            }
        }

        public event Action<IList<IReceiverItem>> ReceiversAdded;

        public event Action ListChanged;

        public event Action<IList<IReceiverItem>> ReceiversRemoved;

        public event Action SelectionChanged;

        public void Detach() {
            receiverSource.Released -= onReceiversReleased;
        }

        private void onReceiversReleased(object sender, DragArgs e) {
            update();
        }

        private void update() {
            IList<KeyValuePair<ReceiverModel, ReceiverViewModel>> added = receiverSource.Strokes
                .Where(r => !viewModels.Keys.Contains(r))
                .Select(r => new KeyValuePair<ReceiverModel, ReceiverViewModel>(r, new ReceiverViewModel(r)))
                .ToList();
            // ToList takes the removed pairs before the dictionary is changed; removing while the
            // query still enumerated it would throw.
            IList<KeyValuePair<ReceiverModel, ReceiverViewModel>> removed = viewModels
                .Where(p => !receiverSource.Strokes.Contains(p.Key))
                .ToList();
            foreach (KeyValuePair<ReceiverModel, ReceiverViewModel> pair in removed) {
                viewModels.Remove(pair.Key);
            }

            foreach (KeyValuePair<ReceiverModel, ReceiverViewModel> pair in added) {
                viewModels[pair.Key] = pair.Value;
            }

            receivers.Clear();
            receivers.AddRange(viewModels.Values);
            // The list is rebuilt and re-sorted on each update, so positions may shift even for
            // receivers that stayed.
            receivers.Sort((x, y) => x.Label.CompareTo(y.Label));
            // Repairs a stale selection. If the selected receiver was removed, the first receiver
            // by label is chosen, or -1 when none remain. This happens before the events fire, so
            // handlers see the settled selection.
            if (receivers.Count(r => r.Index == settings.Index) == 0) {
                if (receivers.Count == 0) {
                    settings.Index = -1;
                }
                else {
                    settings.Index = receivers[0].Index;
                }
            }

            // Removals are announced before additions, and empty lists raise no event.
            raiseReceiversRemoved(removed.Select(p => (IReceiverItem)p.Value).ToList());
            raiseReceiversAdded(added.Select(p => (IReceiverItem)p.Value).ToList());
        }

        private void raiseReceiversAdded(IList<IReceiverItem> items) {
            if (items.Count == 0) {
                return;
            }

            Action<IList<IReceiverItem>> handler = ReceiversAdded;
            if (handler != null) {
                handler(items);
            }
        }

        private void raiseReceiversRemoved(IList<IReceiverItem> items) {
            if (items.Count == 0) {
                return;
            }

            Action<IList<IReceiverItem>> handler = ReceiversRemoved;
            if (handler != null) {
                handler(items);
            }
        }

        private void raiseSelectionChanged() {
            Action handler = SelectionChanged;
            if (handler != null) {
                handler();
            }
        }
    }
}
