/*
 * Edits a line array held in the document's workspace. The constructor only wires services and
 * child panels; real content appears when the document context raises Reloaded, which swaps the
 * workspace subscription, rebinds the child panels and rebuilds the filter-definitions presenter,
 * the optimization runner and the warnings view, in that order. Two radio buttons switch between
 * the rigging panel and the filter definitions, and the switch is shown only while the workspace
 * validates. SettingsChanged is raised through the position panel, ContentChanged when the
 * optimization runner completes, and disposal drops the reload and workspace subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    internal partial class LinearrayEditor : UserControl
    {
        #region Fields

        private readonly IRunnerFactory2 _runnerFactory;

        private readonly IResolver _resolver;

        private readonly IHandleFactory _handleFactory;

        private readonly IStateSourceFactory _stateSourceFactory;

        private readonly ISessionProvider2 _sessionProvider;

        private readonly IDocumentContext _documentContext;

        /// <summary>
        /// Current workspace; null until the first reload, or when the document's workspace is not
        /// an IToolWorkspace, and every method that uses it checks for null first.
        /// </summary>
        private IToolWorkspace _workspace;

        /// <summary>
        /// Built on the first reload that has a workspace, then reused across later reloads through
        /// SetLinearray.
        /// </summary>
        private LinearrayPresenter _presenter;

        /// <summary>
        /// Replaced on every reload by RecreateOptimizationRunner.
        /// </summary>
        private IRunner2 _runner;

        /// <summary>
        /// Created together with _warningsHandle in CreateWarnings, so a reload disposes both under
        /// a single check.
        /// </summary>
        private IBatch _validationIssues;

        private IHandle _warningsHandle;

        #endregion

        #region Constructors

        public LinearrayEditor(
            IDocumentContext documentContext,
            IObjectCollection primaryObjects,
            IObjectCollection secondaryObjects,
            IItemCollection2<ISectionItem> sections,
            IItemCollection2<IConnection> connections,
            IEnabledSession enabledSession,
            Action callback,
            IRunnerFactory2 runnerFactory,
            Geometry.IViewFactory2 viewFactory,
            IResolver resolver,
            IHandleFactory handleFactory,
            IStateSourceFactory stateSourceFactory,
            ISessionProvider2 sessionProvider)
        {
            _documentContext = documentContext;
            _runnerFactory = runnerFactory;
            _resolver = resolver;
            _handleFactory = handleFactory;
            _stateSourceFactory = stateSourceFactory;
            _sessionProvider = sessionProvider;

            // Double-buffered user painting to reduce flicker while child panels are rebuilt.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);

            // Must run before any child panel is touched, since it creates them.
            InitializeComponent();
            _panelRigging.Initialize(_documentContext, primaryObjects, secondaryObjects, sections, connections, enabledSession, callback, viewFactory);

            // Position and orientation edits reach OnSettingsChanged, which raises
            // SettingsChanged.
            this._panelPositionOrientation.Bind(this.OnSettingsChanged);
            // No workspace is loaded here; the editor stays empty until the first Reloaded event.
            _documentContext.Reloaded += this.OnDocumentReloaded;
            this.Disposed += this.OnEditorDisposed;
        }

        private void OnEditorDisposed(object sender, EventArgs e)
        {
            _documentContext.Reloaded -= this.OnDocumentReloaded;
            UnsubscribeWorkspace();
        }

        #endregion

        #region Properties

        public LinearrayPresenter FilterDefinitions { get { return _presenter; } }

        public IBatch ValidationIssues { get { return _validationIssues; } }

        /// <summary>
        /// The setter keeps the filter definitions and the rigging panel mutually exclusive.
        /// </summary>
        internal bool ShowFilterDefinitions
        {
            get { return _panelFilterDefinitions.Visible; }
            set
            {
                _panelFilterDefinitions.Visible = value;
                _panelRigging.Visible = !value;
            }
        }

        #endregion

        #region Events

        public event EventHandler SettingsChanged;

        public event Action ContentChanged;

        #endregion

        #region Methods Non-Public

        private void AttachOptimizationRunner()
        {
            // The runner's Run result is hosted as a control inside the optimization group box.
            _runner = _runnerFactory.CreateRunner(_workspace);
            var control = (Control)_runner.Run();
            control.Dock = DockStyle.Bottom;
            control.AutoSize = true;
            _optimizationGroupBox.Controls.Add(control);
            // Hidden until UpdateOptimizationVisibility checks whether the workspace supports
            // optimization.
            _optimizationGroupBox.Visible = false;
            _runner.Completed += this.OnRunnerCompleted;
        }

        private void DetachOptimizationRunner()
        {
            if (_runner != null)
            {
                // Calls Run again to get the control that is removed from the group box, before
                // the runner is disposed.
                var control = (Control)_runner.Run();
                _optimizationGroupBox.Controls.Remove(control);
                _runner.Completed -= this.OnRunnerCompleted;
                _runner.Dispose();
                _runner = null;
            }
        }

        private void UpdateOptimizationVisibility()
        {
            if (_workspace == null)
                return;

            _optimizationGroupBox.Visible = _workspace.Info.SupportsOptimization;
        }

        private void OnRunnerCompleted()
        {
            Action handler = ContentChanged;
            handler?.Invoke();
        }

        #endregion

        #region Methods Private

        private void OnDocumentReloaded(object sender, EventArgs e)
        {
            // The warnings handle and validation issues exist only in pairs, so one check disposes
            // both and clears the old view.
            if (_warningsHandle != null)
            {
                _panelWarnings.Controls.Clear();
                _warningsHandle.Dispose();
                _validationIssues.Dispose();
            }

            var workspace = _documentContext.Workspace as IToolWorkspace;
            // Subscriptions are swapped only when the workspace instance changes, so repeated
            // reloads of the same workspace do not subscribe Updated2 twice.
            if (_workspace != workspace)
            {
                UnsubscribeWorkspace();
                _workspace = workspace;
                SubscribeWorkspace();
            }

            var isValid = _workspace != null && _workspace.Validate();
            _tableLayoutPanelRiggingFilterSwitch.Visible = isValid;
            // Both radio buttons share one handler that reads only the filter-settings button;
            // clearing it first and then checking rigging leaves the rigging panel shown after a
            // reload.
            _radioButtonShowFilterSettings.Checked = false;
            _radioButtonShowRigging.Checked = true;
            _panelSystemParameter.SetModel(_workspace);
            _panelPositionOrientation.Bind(_workspace);
            _panelRigging.SetModel(_workspace);
            UpdateFilterDefinitions();
            RecreateOptimizationRunner();
            CreateWarnings();
        }

        private void UnsubscribeWorkspace()
        {
            if (_workspace != null)
                _workspace.Updated2 -= this.OnWorkspaceUpdated;
        }

        private void SubscribeWorkspace()
        {
            if (_workspace != null)
                _workspace.Updated2 += this.OnWorkspaceUpdated;
        }

        private void OnWorkspaceUpdated(object sender, ProjectChangeArgs e)
        {
            // Unlike a reload, this assumes _workspace is set, since the handler is only attached
            // when it is non-null.
            var isValid = _workspace.Validate();
            _tableLayoutPanelRiggingFilterSwitch.Visible = isValid;

            // When the workspace stops validating, the switch is hidden, so the view is forced
            // back to rigging; while valid, the user's current choice is kept.
            if (!isValid)
            {
                _radioButtonShowFilterSettings.Checked = false;
                _radioButtonShowRigging.Checked = true;
            }
        }

        private void CreateWarnings()
        {
            if (_workspace == null)
                return;

            // Visibility is set before subscribing to ItemsChanged, so the panel is correct even
            // if the item list never changes.
            _validationIssues = _resolver.Resolve(_workspace);
            UpdateWarningsVisibility();
            _validationIssues.ItemsChanged += this.UpdateWarningsVisibility;
            _warningsHandle = _handleFactory.OpenHandle(_validationIssues);
            var control = _warningsHandle.Target as Control;
            control.Dock = DockStyle.Fill;
            _panelWarnings.Controls.Add(control);
        }

        private void UpdateWarningsVisibility()
        {
            // The warnings panel is shown only when there is at least one item; an empty list
            // hides it.
            _panelWarnings.Visible = _validationIssues.Items.Any();
        }

        private void RecreateOptimizationRunner()
        {
            // The old runner is always detached, even when the new workspace is null and no
            // replacement is attached.
            DetachOptimizationRunner();
            if (_workspace == null)
                return;
            AttachOptimizationRunner();
            UpdateOptimizationVisibility();
        }

        private void UpdateFilterDefinitions()
        {
            // Cleared before the null check so that no view from an earlier workspace remains.
            _panelFilterDefinitions.Controls.Clear();

            if (_workspace == null)
                return;

            if (_presenter != null)
                _presenter.SetLinearray(_workspace);
            else
                _presenter = new LinearrayPresenter(_workspace, new ReportFactoryBase.FilterDefaults(), _stateSourceFactory, _sessionProvider);

            // The presenter's Gui is hosted as the only child of the filter-definitions panel.
            _panelFilterDefinitions.Controls.Add((Control)(_presenter.Gui as UserControl));
        }

        private void OnShowFilterSettingsCheckedChanged(object sender, EventArgs e)
        {
            ShowFilterDefinitions = _radioButtonShowFilterSettings.Checked;
        }

        #endregion

        #region Fitnesse

        /// <summary>
        /// Pass-through accessors to the child panels for the FitNesse test runner.
        /// </summary>
        [Obsolete("Fitnesse test runner access.")]
        internal double PositionX
        {
            get { return _panelPositionOrientation.PositionX; }
            set { _panelPositionOrientation.PositionX = value; }
        }

        [Obsolete("Fitnesse test runner access.")]
        internal double PositionY { get { return _panelPositionOrientation.PositionY; } set { _panelPositionOrientation.PositionY = value; } }

        [Obsolete("Fitnesse test runner access.")]
        internal double PositionZ { get { return _panelPositionOrientation.PositionZ; } set { _panelPositionOrientation.PositionZ = value; } }

        [Obsolete("Fitnesse test runner access.")]
        internal double OrientationYaw { get { return _panelPositionOrientation.OrientationYaw; } set { _panelPositionOrientation.OrientationYaw = value; } }

        [Obsolete("Fitnesse test runner access.")]
        internal double OrientationPitch { get { return _panelPositionOrientation.OrientationPitch; } set { _panelPositionOrientation.OrientationPitch = value; } }

        [Obsolete("Fitnesse test runner access.")]
        internal SystemParameterPanel SystemParameterPanelControl { get { return _panelSystemParameter; } }

        [Obsolete("Fitnesse test runner access.")]
        internal NavigationHelper RiggingPanel { get { return _panelRigging; } }

        /// <summary>
        /// Reads the first child, so it only works after a reload has added the presenter view; on
        /// an empty panel the indexer throws.
        /// </summary>
        [Obsolete("Fitnesse test runner access.")]
        internal Geometry.FilterControl FilterDefinitionsControl { get { return _panelFilterDefinitions.Controls[0] as Geometry.FilterControl; } }

        /// <summary>
        /// Same rule as above: the warnings view exists only after CreateWarnings has run with a
        /// workspace.
        /// </summary>
        [Obsolete("Fitnesse test runner access.")]
        internal Geometry.WarningsControl WarningsView { get { return _panelWarnings.Controls[0] as Geometry.WarningsControl; } }

        [Obsolete("Fitnesse test runner access.")]
        internal bool IsFilterSwitchVisible { get { return this._tableLayoutPanelRiggingFilterSwitch.Visible; } }

        #endregion
    }
}
