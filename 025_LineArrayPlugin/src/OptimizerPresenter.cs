/*
 * Keeps an optimizer and the filter session of the current workspace item in step. Session changes
 * push the filter set list, the selected version and the mode into the optimizer. Optimizer events
 * write the selection, the mode and deletions back to the surface, start an optimization run,
 * export filters or record the item, and raise Completed after changes. The optimizer comes from a
 * provider, or wraps an external one in OptimizerBridge.
 */
using System;
using System.Collections.Generic;
using FocusStrings = BRASATRA.Focus.Strings;
namespace LineArrayPlugin {
    internal class OptimizerPresenter : IRunner2, IDisposable {
        /// <summary>
        /// Pairs session filter modes with optimizer modes. It is filled with Bypass, Disabled and
        /// Filtered by the static constructor and looked up in both directions.
        /// </summary>
        private static readonly TwoWayMap<SoundSourceNetwork2.FilterMode, Geometry.OptimizerMode> ModeMap;
        private Geometry.OptimizerBase optimizer;
        private IWorkspaceItem item;
        private IDocumentSession session;
        private IDocumentContext document;
        private IVisibilityFactory visibilityFactory;
        private IRecorder recorder;
        private IPermissions permissions;
        public OptimizerPresenter(IWorkspaceItem item, IDocumentContext document, Geometry.IOptimizerProvider provider, IVisibilityFactory visibilityFactory, IRecorder recorder, IPermissions permissions) {
            Initialize(item, document, visibilityFactory, provider.GetOptimizer(), recorder, permissions);
        }
        public OptimizerPresenter(IWorkspaceItem item, IDocumentContext document, S4.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport externalOptimizer, IVisibilityFactory visibilityFactory, IRecorder recorder, IPermissions permissions) {
            Initialize(item, document, visibilityFactory, new OptimizerBridge(externalOptimizer), recorder, permissions);
        }
        private IDocumentSession Session {
            set {
                // Assigning the same session again does nothing, so its handler is never attached
                // twice.
                if (session == value) {
                    return;
                }
                if (session != null) {
                    session.Changed -= OnSessionChanged;
                }
                session = value;
                if (session != null) {
                    session.Changed += OnSessionChanged;
                    // A new session pushes its whole state in order: the set list, the selected
                    // version, then the mode.
                    optimizer.FilterSets = new List<Tuple<ulong, string>>(session.Names);
                    optimizer.SelectedSet = session.Version;
                    SyncMode();
                }
            }
        }
        /// <summary>
        /// Unhooks the session handler and the optimizer handlers.
        /// </summary>
        public void Dispose() {
            if (session != null) {
                session.Changed -= OnSessionChanged;
            }
            // Each removal mirrors a subscription in SubscribeOptimizer, so a handler added there
            // needs a matching removal here.
            optimizer.ExportRequested -= StartOptimization;
            optimizer.FilterSetRemoved -= OnFilterSetRemoved;
            optimizer.FilterSetSelected -= OnFilterSetSelected;
            optimizer.EditRequested -= ExportFilters;
            optimizer.ModeChanged -= OnModeChanged;
            optimizer.TransmitRequested -= OnTransmitRequested;
        }
        public ProjectModel Project {
            set {
                document = value;
            }
        }
        public IWorkspaceItem Target {
            set {
                if (item != value) {
                    item = value;
                    if (item != null) {
                        // Filter export is allowed for End items, and for any other item the
                        // permissions allow to be edited.
                        if (item.Style == Stage.End || permissions.CanEdit(item)) {
                            optimizer.EnableFilterExport = true;
                        } else {
                            optimizer.EnableFilterExport = false;
                        }
                        Session = item.Surface;
                    } else {
                        Session = null;
                        optimizer.EnableFilterExport = false;
                    }
                } else if (item == null) {
                    Session = null;
                } else {
                    Session = item.Surface;
                }
            }
        }
        public event Action Completed;
        public object Run() {
            return optimizer.GetGui();
        }
        private void Initialize(IWorkspaceItem target, IDocumentContext documentContext, IVisibilityFactory factory, Geometry.OptimizerBase optimizerBase, IRecorder itemRecorder, IPermissions itemPermissions) {
            document = documentContext;
            permissions = itemPermissions;
            visibilityFactory = factory;
            optimizer = optimizerBase;
            recorder = itemRecorder;
            // Subscribing before Target means the handlers are already in place when Target pushes
            // the first session state.
            SubscribeOptimizer();
            Target = target;
        }
        private void SubscribeOptimizer() {
            optimizer.ExportRequested += StartOptimization;
            optimizer.FilterSetRemoved += OnFilterSetRemoved;
            optimizer.FilterSetSelected += OnFilterSetSelected;
            optimizer.EditRequested += ExportFilters;
            optimizer.ModeChanged += OnModeChanged;
            optimizer.TransmitRequested += OnTransmitRequested;
        }
        private void OnTransmitRequested(string modelId) {
            // The model id is ignored, and only the item is recorded.
            recorder.Record(item);
        }
        private void SyncMode() {
            // A session mode missing from ModeMap leaves the optimizer mode unchanged.
            if (!ModeMap.ContainsKey(session.Mode))
                return;
            optimizer.CurrentMode = ModeMap.Lookup(session.Mode);
        }
        private void OnSessionChanged(SoundSourceNetwork2.ChangeFlags flags) {
            // Flags can be combined. Each set flag refreshes its own part, in the order set list,
            // selection, mode.
            if (flags.HasFlag(SoundSourceNetwork2.ChangeFlags.Structure)) {
                optimizer.FilterSets = new List<Tuple<ulong, string>>(session.Names);
            }
            if (flags.HasFlag(SoundSourceNetwork2.ChangeFlags.Selection)) {
                optimizer.SelectedSet = session.Version;
            }
            if (flags.HasFlag(SoundSourceNetwork2.ChangeFlags.Mode)) {
                SyncMode();
            }
        }
        private void StartOptimization() {
            if (document == null || item == null) {
                return;
            }
            // Below revision 241 a warning box is shown, but the run is not stopped.
            if (document.StartMarker.Revision < 241) {
                var messageBox = ServiceLocator.Current().Resolve<MessageBox>();
                messageBox.Icon = MessageIcon.Warning;
                messageBox.Text = FocusStrings.seuv;
                messageBox.Buttons = MessageButtons.Ok;
                messageBox.Show();
            }
            var visibility = visibilityFactory.Get(item);
            // The handler is attached only around Hide, so Completed is raised only for a change
            // reported during it. For an OptimizationSession, Hide runs the modal dialog and
            // reports when the surface's mode or version changed.
            visibility.VisibilityChanged += OnVisibilityChanged;
            visibility.Hide();
            visibility.VisibilityChanged -= OnVisibilityChanged;
            visibility.Show();
        }
        private void OnVisibilityChanged() {
            EventHelper.Raise(Completed);
        }
        private void OnFilterSetRemoved(ulong id) {
            // Deletion is followed by Completed in every case.
            item.Surface.Delete(id);
            EventHelper.Raise(Completed);
        }
        private void OnModeChanged(Geometry.OptimizerMode mode) {
            if (session == null) {
                return;
            }
            // Completed is raised only when the mapped filter mode differs from the session's
            // current mode.
            var filterMode = ModeMap.Lookup(mode);
            if (session.Mode == filterMode) {
                return;
            }
            session.Mode = filterMode;
            EventHelper.Raise(Completed);
        }
        private void OnFilterSetSelected(ulong id) {
            // Selecting the version that is already current does nothing and raises no Completed.
            if (item.Surface.Version != id) {
                item.Surface.Version = id;
                EventHelper.Raise(Completed);
            }
        }
        private void ExportFilters() {
            // A new ExportCoordinator is built for each request, using the current item and
            // permissions.
            var exporter = new ExportCoordinator(item, permissions);
            exporter.Export();
        }
        static OptimizerPresenter() {
            // Each pair is added once, so a mode of either kind maps to exactly one mode of the
            // other.
            var map = new TwoWayMap<SoundSourceNetwork2.FilterMode, Geometry.OptimizerMode>();
            map.Add(SoundSourceNetwork2.FilterMode.Bypass, Geometry.OptimizerMode.Bypass);
            map.Add(SoundSourceNetwork2.FilterMode.Disabled, Geometry.OptimizerMode.Disabled);
            map.Add(SoundSourceNetwork2.FilterMode.Filtered, Geometry.OptimizerMode.Filtered);
            ModeMap = map;
        }
    }
}
