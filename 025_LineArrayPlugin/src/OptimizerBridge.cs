/*
 * Adapts an external optimizer with filter export to the Geometry.OptimizerBase members used by
 * OptimizerPresenter. Events from the external optimizer are re-raised as the base events, and
 * mode and selection writes are pushed to its SelectedSet. A private no-filter entry is put first
 * in every filter list. Selecting that entry externally means Bypass, while the last real
 * selection is kept in selectedSet for a return to Filtered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FocusStrings = BRASATRA.Focus.Strings;
namespace LineArrayPlugin {
    public class OptimizerBridge : Geometry.OptimizerBase {
        private readonly S4.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport optimizer;
        private readonly string preferredModelId;
        private Geometry.OptimizerMode mode;
        private ulong selectedSet;
        public OptimizerBridge(S4.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport source) {
            optimizer = source;
            // First throws if the preferred list is empty. The id is later sent with
            // TransmitRequested.
            preferredModelId = optimizer.PreferredVirtualDSPModelUniqueIdentifier.First();
            optimizer.NewOptimization += OnNewOptimization;
            optimizer.RemoveFilterSet += OnRemoveFilterSet;
            optimizer.FilterSetSelected += OnFilterSetSelected;
            optimizer.EditFilterSet += OnEditFilterSet;
            optimizer.ExportCurrentFilters += OnExportCurrentFilters;
            optimizer.TransmitCurrentFilters += OnTransmitCurrentFilters;
        }
        /// <summary>
        /// Its Id stands for "no filter", both in the external list and in the external selection
        /// while the bridge is bypassed.
        /// </summary>
        private readonly FrameInfo noFilterSet = new FrameInfo();
        public Geometry.OptimizerMode CurrentMode {
            get => mode;
            // Bypass shows the no-filter entry and Filtered restores the remembered set. Any other
            // mode leaves the external selection as it is. No ModeChanged is raised here.
            set {
                mode = value;
                switch (mode) {
                    case Geometry.OptimizerMode.Bypass:
                        optimizer.SelectedSet = noFilterSet.Id;
                        break;
                    case Geometry.OptimizerMode.Filtered:
                        optimizer.SelectedSet = selectedSet;
                        break;
                }
            }
        }
        public IList<Tuple<ulong, string>> FilterSets {
            set {
                // The no-filter entry always comes first, ahead of the sets passed in.
                var sets = new List<Tuple<ulong, string>> { new Tuple<ulong, string>(noFilterSet.Id, FocusStrings.sefm) };
                sets.AddRange(value);
                optimizer.FilterSets = sets;
            }
        }
        public ulong SelectedSet {
            get {
                // Only in Filtered does the external selection hold the real set. Otherwise it
                // shows the no-filter entry, so the remembered value is returned.
                if (mode == Geometry.OptimizerMode.Filtered) {
                    return optimizer.SelectedSet;
                }
                return selectedSet;
            }
            set {
                // The value is always remembered, but it reaches the external optimizer only in
                // Filtered. Bypass reasserts the no-filter entry.
                selectedSet = value;
                switch (mode) {
                    case Geometry.OptimizerMode.Bypass:
                        optimizer.SelectedSet = noFilterSet.Id;
                        break;
                    case Geometry.OptimizerMode.Filtered:
                        optimizer.SelectedSet = value;
                        break;
                }
            }
        }
        public bool EnableFilterExport {
            get => optimizer.EnableFilterExport;
            set => optimizer.EnableFilterExport = value;
        }
        public event Action<Geometry.OptimizerMode> ModeChanged;
        public event Action<ulong> FilterSetAdded;
        public event Action<ulong> FilterSetSelected;
        public event Action ExportRequested;
        public event Action<ulong> FilterSetRemoved;
        public event Action EditRequested;
        public event Action<string> TransmitRequested;
        public object GetGui() {
            // Always throws, so OptimizerPresenter.Run fails when it wraps this bridge.
            throw new Exception("Cannot get ui from external gui!");
        }
        private void OnFilterSetSelected(ulong id) {
            // Choosing the no-filter entry switches to Bypass and leaves selectedSet untouched, so
            // the previous set comes back when the mode returns to Filtered.
            if (id == noFilterSet.Id) {
                mode = Geometry.OptimizerMode.Bypass;
                RaiseModeChanged(Geometry.OptimizerMode.Bypass);
                return;
            }
            // ModeChanged is raised only on an actual change, and always before FilterSetSelected.
            if (mode != Geometry.OptimizerMode.Filtered) {
                mode = Geometry.OptimizerMode.Filtered;
                RaiseModeChanged(Geometry.OptimizerMode.Filtered);
            }
            selectedSet = id;
            RaiseFilterSetSelected(id);
        }
        /// <summary>
        /// The external export request surfaces as EditRequested, which OptimizerPresenter answers
        /// by exporting filters.
        /// </summary>
        private void OnExportCurrentFilters() {
            RaiseEditRequested();
        }
        private void OnTransmitCurrentFilters() {
            RaiseTransmitRequested();
        }
        private void RaiseFilterSetSelected(ulong id) {
            FilterSetSelected?.Invoke(id);
        }
        private void RaiseTransmitRequested() {
            TransmitRequested?.Invoke(preferredModelId);
        }
        /// <summary>
        /// An external edit request is reported as FilterSetAdded with the same id.
        /// </summary>
        private void OnEditFilterSet(ulong id) {
            FilterSetAdded?.Invoke(id);
        }
        /// <summary>
        /// A new-optimization request becomes ExportRequested, which OptimizerPresenter uses to
        /// start an optimization run.
        /// </summary>
        private void OnNewOptimization() {
            ExportRequested?.Invoke();
        }
        private void OnRemoveFilterSet(ulong id) {
            FilterSetRemoved?.Invoke(id);
        }
        private void RaiseEditRequested() {
            EditRequested?.Invoke();
        }
        private void RaiseModeChanged(Geometry.OptimizerMode newMode) {
            ModeChanged?.Invoke(newMode);
        }
    }
}
