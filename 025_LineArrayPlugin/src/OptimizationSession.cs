/*
 * Runs one filter optimization for a workspace item's surface. The constructor picks an optimizer
 * by the item's Style, names it, loads the surface content, sets the target scope from a hit test,
 * and builds the window spec and view. ApplyFilters is handed to the status presenter; it imports
 * the computed attenuations and records the new version and mode. Hide opens the window modally
 * with filtering disabled, and once the dialog closes it writes the recorded version and mode back
 * to the surface.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FocusStrings = BRASATRA.Focus.Strings;
namespace LineArrayPlugin {
    internal partial class OptimizationSession : IVisibility {
        /// <summary>
        /// Passed to the view, and read by ApplyFilters for each frame's attenuation.
        /// </summary>
        private readonly ResultMap results;
        private readonly WatchOptions view;
        private readonly Geometry.IOptimization optimization;
        private readonly OptimizerSettings settings;
        private readonly IWorkspaceItem item;
        private readonly ReceiverListViewModel receivers;
        /// <summary>
        /// Mode and version the surface gets back when the dialog closes. Hide seeds them from the
        /// surface, and ApplyFilters overwrites them.
        /// </summary>
        private SoundSourceNetwork2.FilterMode resultMode;
        private ulong resultVersion;
        public OptimizationSession(IDocumentContext document, IWorkspaceItem target, IAuditLogger windowService, Geometry.IFirOptimizationFactory firFactory, Geometry.IVendorOptimizationFactory vendorFactory, IContentProvider contentProvider, IOptimizerViewFactory firViewFactory, IOptimizerViewFactory vendorViewFactory, IStateProvider2 stateProvider, IComputer computer, IReader3 reader, IFilterEvaluator filterEvaluator, IHitTester2 hitTester) {
            results = new ResultMap();
            item = target;
            windowHost = windowService;
            // Middle uses the FIR factory and End the vendor factory. Any other Style throws, so
            // the later branches only ever see these two.
            if (item.Style == Stage.Middle) {
                optimization = firFactory.Create();
            } else if (item.Style == Stage.End) {
                optimization = vendorFactory.Create();
            } else {
                throw new Exception("Cannot start optimization without license");
            }
            optimization.Name = NextOptimizationName();
            IOptimizerViewFactory viewFactory;
            var content = contentProvider.Fetch(item.Surface);
            optimization.Load(content.GetContent());
            var state = stateProvider.GetState();
            settings = state.Status;
            // Must run after settings is assigned and before the window spec is built, because the
            // FIR window title depends on the scope it writes.
            UpdateScope(target, hitTester);
            if (item.Style == Stage.End) {
                viewFactory = vendorViewFactory;
                windowSpec = new WindowSpec(FocusStrings.seua, optimization, "DrarovoOptimizerWindow", false);
            } else {
                viewFactory = firViewFactory;
                windowSpec = new WindowSpec(settings.Parameters.Scope == TargetScope.Outside ? FocusStrings.senk : FocusStrings.senl, optimization, "FIRmakerWindow", false);
            }
            receivers = new ReceiverListViewModel(document.StrokeSet, settings);
            view = viewFactory.Create(settings.Parameters, state.Output, receivers, computer.Compute(item, reader.Read()), state.Input, filterEvaluator, results, settings.Parameters);
            // The status presenter gets ApplyFilters as its filter applier and reports its changes
            // through RefreshView.
            var statusPresenter = new OptimizerStatusPresenter(optimization, view, new DelegateFilterApplier(ApplyFilters));
            statusPresenter.Changed += RefreshView;
        }
        public event Action VisibilityChanged;
        /// <summary>
        /// Detaches the receiver list and closes the view. OptimizerPresenter.StartOptimization
        /// calls this right after Hide returns.
        /// </summary>
        public void Show() {
            receivers.Detach();
            view.Close();
        }
        public void Hide() {
            // Kept so that, after the dialog, the code can tell whether the result differs from
            // what the surface had before.
            var previousMode = item.Surface.Mode;
            var previousVersion = item.Surface.Version;
            item.Begin2();
            resultMode = item.Surface.Mode;
            resultVersion = item.Surface.Version;
            // Filtering stays disabled while the window is open. The captured resultMode restores
            // it afterwards, unless ApplyFilters replaced it.
            item.Surface.Mode = SoundSourceNetwork2.FilterMode.Disabled;
            window = item.Style == Stage.Middle ? windowHost.CreateStandardWindow(windowSpec) : windowHost.CreateVendorWindow(windowSpec);
            window.ContentChanged += RefreshView;
            // ShowDialog blocks until the window closes, so the lines after it see the final
            // resultVersion and resultMode.
            window.ShowDialog();
            item.End2();
            // Example: the surface starts in Bypass at version 5 and ApplyFilters returns version
            // 8, so this sets (8, Filtered) and VisibilityChanged fires. If nothing was applied,
            // it sets (5, Bypass) back and no event is raised.
            item.Surface.SetMode(resultVersion, resultMode);
            if (previousMode != resultMode || previousVersion != resultVersion) {
                VisibilityChanged?.Invoke();
            }
        }
        private void UpdateScope(IWorkspaceItem target, IHitTester2 hitTester) {
            var hit = hitTester.TestHit(target);
            // A hit on the target selects Inside, and a miss selects Outside. The scope decides
            // which FIR window title is used.
            settings.Parameters.Scope = hit ? TargetScope.Inside : TargetScope.Outside;
        }
        private void RefreshView() {
            window.RefreshView();
        }
        private void ApplyFilters() {
            var filterResults = results.Results;
            var attenuations = new Dictionary<FrameInfo, PathAttenuation>();
            foreach (var entry in filterResults) {
                attenuations[entry.Key] = entry.Value.Attenuation;
            }
            var importSettings = new OptimizerSettings(settings);
            // Import returns the version of the new filter set. Together with Filtered, it is
            // applied to the surface only when Hide finishes.
            resultVersion = item.Surface.Import(optimization.Name, attenuations, importSettings);
            resultMode = SoundSourceNetwork2.FilterMode.Filtered;
        }
        private string NextOptimizationName() {
            // Unanchored pattern. Any name containing "Optimization" followed by one to six digits
            // is a candidate.
            var pattern = new Regex("Optimization[1234567890]{1,6}");
            var highest = 0;
            foreach (var entry in item.Surface.Names) {
                var name = entry.Item2;
                // Substring(12) skips the 12 characters of "Optimization". TryParse drops
                // candidates whose digits do not start there, such as "MyOptimization5".
                if (pattern.IsMatch(name) && int.TryParse(name.Substring(12), out var number)) {
                    highest = Math.Max(number, highest);
                }
            }
            // Example: with "Optimization3" and "Optimization10" present, highest is 10 and the
            // result is "Optimization11". With no match, the result is "Optimization1".
            return "Optimization" + (highest + 1);
        }
    }
}
