/*
 * Runs the application's main window. It builds the project model and its undo and calculation
 * controller, and installs four level and range callbacks into static ProjectModel slots. It
 * resolves the docked views and helpers from an AppContainer, then keeps menus, status bar,
 * settings and views in step with the project through event handlers. Settings flow one way: the
 * plot toolbar writes Settings.Default, and OnSettingsPropertyChanged copies the mapping values
 * into the fields the level callbacks read. Opening, New, undo and redo all end in
 * ApplyLoadedProject or RunUndoRedo, and OnFormClosed tears everything down in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using BRASATRA.Focus.Properties;
using WeifenLuo.WinFormsUI.Docking;
using CalculationControl = LineArrayPlugin.UndoRedoHandler;

namespace LineArrayPlugin
{
    /// <summary>
    /// GUI main form of Focus
    /// </summary>
    internal sealed class MainWindow : Form
    {
        /// <summary>
        /// Member to access the project attributes
        /// </summary>
        private static IProjectInfo projectInfo;

        /// <summary>
        /// Handler invoked after the options dialog was closed
        /// </summary>
        private static VoidCallback optionsClosedCallback;

        /// <summary>
        /// Options source handed to each OptionsDialog that OpenOptions creates; InitializeViews
        /// sets it from services.mwbd and ResetSharedState clears it.
        /// </summary>
        private static IValueSource optionsSource;

        /// <summary>
        /// Splash form set by the startup code through the Splash property; CloseSplash and OnShown
        /// call gjnj on it only while it is visible, and a null value is tolerated.
        /// </summary>
        private static SplashForm splash;

        /// <summary>
        /// Static slot exposing RequestCalculation to code outside the form; InitializeCalculation
        /// fills it and ResetSharedState clears it, so it is null before a window has been
        /// constructed.
        /// </summary>
        private static VoidCallback calculationRequested;

        /// <summary>
        /// Node deactivated by InitializeProjectNode during construction and activated again by
        /// ReleaseProjectNode when the form closes; its Owner becomes the database field.
        /// </summary>
        private readonly IProjectNode projectNode;

        /// <summary>
        /// First of three separate state stores made at construction; this one is also published as
        /// GlobalState.Objects and handed to the project, the top view, the rigging view and the
        /// object properties view.
        /// </summary>
        private readonly IObjectCollection primaryState;

        /// <summary>
        /// Second state store; in this form it is only passed to the AppContainer.
        /// </summary>
        private readonly IObjectCollection auxiliaryState;

        /// <summary>
        /// Third state store, passed to the AppContainer and to the object properties view.
        /// </summary>
        private readonly IObjectCollection propertyState;

        /// <summary>
        /// Owns the filter preview view; GetPreviewView is called again wherever that view is
        /// needed, while filterContent keeps the view taken at construction.
        /// </summary>
        private readonly FilterPreviewHost filterPreviewHost;

        /// <summary>
        /// Global filter view; the level, filter preview, side, frequency, time-of-arrival and
        /// distribution views are docked as tabs into its pane, so it must be shown before any of
        /// them.
        /// </summary>
        private readonly DockContent globalFilterContent;

        /// <summary>
        /// Filter preview view that UpdateExpertMode shows or hides along with the expert mode.
        /// </summary>
        private readonly DockContent filterContent;

        /// <summary>
        /// Lock taken by UpdateTitleCore and UpdateInputLevelLabel while they read the project and
        /// write form or label text.
        /// </summary>
        private readonly object syncRoot;

        /// <summary>
        /// Named window layouts behind the View menu's restore, store, replace and remove items;
        /// OnViewMenuOpening rebuilds those items from it on each opening.
        /// </summary>
        private readonly WindowLayoutStore windowLayouts;

        /// <summary>
        /// Recent files list under the File menu; OnSettingsSaving writes it under the key LastFile
        /// whenever the settings are saved.
        /// </summary>
        private readonly RecentFilesMenu recentFiles;

        /// <summary>
        /// Holds the mapping-on flag; set at construction and again after each plot toolbar change,
        /// both times from the stored setting.
        /// </summary>
        private readonly MappingToggleState mappingToggle;

        private readonly SystemDefinitionRepository systemDefinitions;

        /// <summary>
        /// Holder read from services.mwde for the project; its Value becomes GlobalState.Context
        /// and the control hosted in the status strip.
        /// </summary>
        private readonly IValueHolder surfaceHolder;

        private readonly ErrorReporter errorReporter;

        private readonly SystemDefinitionConverter systemDefinitionConverter;

        /// <summary>
        /// Set last in the constructor from services.mwcv, the same loader ScanSystemDefinitions
        /// passes to its importer; ImportSystemFiles hands it to the import controller.
        /// </summary>
        private readonly IFileLoader fileLoader;

        /// <summary>
        /// Built from the plot settings, the section list services.mwaq and the project;
        /// OnFormClosed disposes it before the project.
        /// </summary>
        private readonly ProjectSoundSourcesRefresher soundSourcesRefresher;

        private readonly INamed languageSelector;

        private readonly ActionDispatcher optionsDispatcher;

        /// <summary>
        /// The surface holder's value as a Control, hosted in the status strip; its visibility
        /// drives the separator label beside it.
        /// </summary>
        private readonly Control surfaceControl;

        /// <summary>
        /// Main document view, made by CreateTopView; ApplyLoadedProject, UpdateRiggingVisibility
        /// and several settings handlers use it, so it must exist before the constructor applies
        /// the project.
        /// </summary>
        private TopViewDockContent topView;

        private DistributionPanelType distributionView;

        private LogSink objectPropertiesView;

        private ProjectPropertiesPanel projectPropertiesView;

        private RiggingViewDockContent riggingView;

        private DockContent secondaryPropertiesView;

        private ExportOptions frequencyResponseView;

        private LevelViewDockContent levelView;

        private TimeOfArrivalPanelType timeOfArrivalView;

        private DockContent sideView;

        private AppServices services;

        /// <summary>
        /// Set before the code itself hides the secondary properties view, so
        /// OnSecondaryPropertiesDockStateChanged can tell such a hide from the user closing the
        /// view; cleared again before the view is shown.
        /// </summary>
        private bool secondaryPropertiesSuppressed;

        /// <summary>
        /// Copy of MappingSettingsBandwidth; TryGetBandRange treats 0, 1 and 2 as growing band
        /// widths around the center and any other value as the full range.
        /// </summary>
        private int mappingBandwidth;

        /// <summary>
        /// Copy of MappingSettingsFrequency; TryGetBandRange turns it into the index of the band's
        /// center bin.
        /// </summary>
        private double mappingFrequency;

        /// <summary>
        /// Copy of MappingSettingsWeighting: 1 adds the weighting curve, 2 subtracts the reference
        /// correction, and any other value does neither.
        /// </summary>
        private int mappingWeighting;

        /// <summary>
        /// Plot toolbar settings built by CreatePlotSettings; its change events write back to
        /// Settings.Default and request calculations.
        /// </summary>
        private FrequencyPlotSettings plotSettings;

        private ProjectModel project;

        /// <summary>
        /// Set at construction and whenever the top view gains focus; this form only writes it.
        /// </summary>
        private bool topViewEntered;

        /// <summary>
        /// Toggled by the Reset Layout item; while set at close, SaveGuiSettings resets the stored
        /// GUI settings instead of keeping the current layout.
        /// </summary>
        private bool resetLayoutRequested;

        /// <summary>
        /// Undo, redo and calculation controller from InitializeCalculation; RequestCalculation and
        /// OnEditMenuOpening tolerate a null value, several other callers use it unchecked.
        /// </summary>
        private CalculationControl calculation;

        /// <summary>
        /// Busy window from services.mwbl, shown over the dock panel during undo, redo and layout
        /// restores.
        /// </summary>
        private IWindowHost busyWindow;

        private DatabaseService database;

        /// <summary>
        /// Restore items put into the View menu by the last OnViewMenuOpening; kept so the next
        /// rebuild can detach their handlers and remove them.
        /// </summary>
        private List<ToolStripMenuItem> restoreLayoutItems;

        /// <summary>
        /// Remove items from the last View menu rebuild, kept only so their Click handlers can be
        /// detached next time.
        /// </summary>
        private List<ToolStripMenuItem> removeLayoutItems;

        /// <summary>
        /// Replace items from the last View menu rebuild, kept only so their Click handlers can be
        /// detached next time.
        /// </summary>
        private List<ToolStripMenuItem> replaceLayoutItems;

        private AppContainer container;

        /// <summary>
        /// Runner for the startup scan of system definition files; replaced on each
        /// ScanSystemDefinitions call.
        /// </summary>
        private IPrepare importRunner;

        /// <summary>
        /// Importer used by the startup scan; its FileStarted and ErrorOccurred events feed the
        /// failure list there.
        /// </summary>
        private GllFileImporter gllImporter;

        /// <summary>
        /// Set first thing in OnFormClosed; OnFormClosing then cancels any further close request on
        /// the already closed form.
        /// </summary>
        private bool isClosed;

        private ColorSpectrumModel colorSpectrum;

        private IContainer components;

        private ToolStripContainer toolStripContainer1;

        private StatusStrip _statusStrip;

        private MenuStrip menuStripMainMenu;

        private DockPanelHost dockPanel;

        private ToolStripMenuItem fileToolStripMenuItem;

        private ToolStripMenuItem exitToolStripMenuItem;

        private ToolStripMenuItem saveToolStripMenuItem;

        private ToolStripMenuItem saveasToolStripMenuItem;

        private ToolStripSeparator toolStripMenuItem1;

        private ToolStripMenuItem openToolStripMenuItem;

        private ToolStripMenuItem newProjectToolStripMenuItem;

        private ToolStripSeparator toolStripMenuItem2;

        private ToolStripMenuItem editToolStripMenuItem;

        private ToolStripMenuItem undoToolStripMenuItem;

        private ToolStripMenuItem redoToolStripMenuItem;

        private ToolStripSeparator toolStripMenuItem3;

        private ToolStripMenuItem optionsToolStripMenuItem;

        private ToolStripMenuItem helpToolStripMenuItem;

        private ToolStripMenuItem aboutEASEFocus2ToolStripMenuItem;

        private ToolStripMenuItem viewToolStripMenuItem;

        private ToolStripMenuItem scaleToFitToolStripMenuItem;

        private ToolStripMenuItem selectNextObjectToolStripMenuItem;

        private ToolStripMenuItem selectPreviousObjectToolStripMenuItem;

        /// <summary>
        /// Marker in the View menu: UpdateExpertMode reinserts the filter and global filter items
        /// just above it when expert mode is turned on.
        /// </summary>
        private ToolStripSeparator toolStripSeparatorBelowFloatShowHide;

        private ToolStripMenuItem resetLayoutToolStripMenuItem;

        private ToolStripStatusLabel toolStripStatusLabelLeft;

        /// <summary>
        /// Separator label beside the hosted surface control; OnSurfaceVisibleChanged keeps its
        /// visibility equal to the surface's.
        /// </summary>
        private ToolStripStatusLabel _toolStripStatusLabelMessagesToolbarViewSeparator;

        private ToolStripMenuItem changeSystemToolStripMenuItem;

        private ToolStripSeparator toolStripMenuItem5;

        private ToolStripMenuItem importSystemDefinitionFileToolStripMenuItem;

        private ToolStripSeparator toolStripMenuItem7;

        private ToolStripMenuItem viewProjectPropertiesToolStripMenuItem;

        private ToolStripMenuItem viewAudienceZonePropertiesToolStripMenuItem;

        private ToolStripMenuItem secondaryPropertiesToolStripMenuItem;

        private ToolStripMenuItem addLinearrayToolStripMenuItem;

        private ToolStripMenuItem moveActiveSourcesToolStripMenuItem;

        private ToolStripMenuItem transmitFIRToLakeControllerToolStripMenuItem;

        /// <summary>
        /// Hidden by InitializeComponent but given a shortcut, like the two snap items below, so
        /// these commands are reached only from the keyboard.
        /// </summary>
        private ToolStripMenuItem transmitVirtualEQFIRToArminiaToolStripMenuItem;

        private ToolStripMenuItem snapSoundSourceToUpperHeightLimit;

        private ToolStripMenuItem snapSoundSourceToLowerHeightLimit;

        private ToolStripSeparator toolStripMenuItem8;

        private ToolStripMenuItem arrayPresetsToolStripMenuItem;

        private ToolStripMenuItem autoSplayToolStripMenuItem;

        private ToolStripSeparator toolStripMenuItem9;

        private ToolStripMenuItem jArrayToolStripMenuItem;

        private ToolStripMenuItem linedToolStripMenuItem;

        private ToolStripMenuItem curvedToolStripMenuItem;

        private LogoPanel _panelLogo;

        private ToolStripMenuItem viewDistributionGraphToolStripMenuItem;

        private ToolStripMenuItem recentFilesToolStripMenuItem;

        private ToolStripSeparator toolStripMenuItem10;

        private ToolStripMenuItem viewRiggingToolStripMenuItem;

        private ToolStripMenuItem viewFrequencyToolStripMenuItem;

        private ToolStripMenuItem viewLevelToolStripMenuItem;

        private ToolStripMenuItem windowLayoutsInEineTextdateiSpeichernToolStripMenuItem;

        private SaveFileDialog windowLayoutsInTextdateiSpeichernFileDialog;

        private ToolStripMenuItem storeLayoutToolStripMenuItem;

        /// <summary>
        /// Status label for the level under the mouse; views receive ShowMouseLevel as their
        /// callback for it.
        /// </summary>
        private ToolStripStatusLabel toolStripStatusLabelMouseSPL;

        private ToolStripMenuItem viewFilterMenuItem;

        /// <summary>
        /// Layout restore items are inserted just above this separator, which is visible only while
        /// such items exist.
        /// </summary>
        private ToolStripSeparator toolStripMenuItemLayoutSeparatorEnd;

        private ToolStripSeparator toolStripMenuItem11;

        private ToolStripMenuItem removeWindowLayoutToolStripMenuItem;

        private ToolStripMenuItem replaceToolStripMenuItem;

        private ToolStripMenuItem exportPictureToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator2;

        private ToolStripMenuItem exportDistributionGraphToolStripMenuItem;

        private ToolStripMenuItem exportRiggingViewToolStripMenuItem;

        private ToolStripMenuItem exportFrequencyResponseToolStripMenuItem;

        private ToolStripMenuItem exportLevelViewToolStripMenuItem;

        private ToolStripMenuItem exportTopViewToolStripMenuItem;

        private ToolStripMenuItem exportSideViewToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator1;

        /// <summary>
        /// Shared by every picture export; SaveImage sets its filter and title on each use.
        /// </summary>
        private SaveFileDialog exportImageFileDialog;

        private ToolStripMenuItem createReportMenuItem;

        private ToolStripMenuItem exportXldMenuItem;

        private ToolStripMenuItem viewTimeOfArrivalMenuItem;

        private ToolStripMenuItem exportTimeOfArrivalToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator3;

        private ToolStripMenuItem moveOriginToolStripMenuItem;

        private ToolStripMenuItem viewGlobalFilterMenuItem;

        private ToolStripMenuItem exportFilterToolStripMenuItem;

        private ToolStripMenuItem exportGlobalFilterToolStripMenuItem;

        private ToolTip toolTip1;

        private ToolStripMenuItem propertieshiddenToolStripMenuItem;

        private ToolStripMenuItem indexToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator4;

        private ToolStripMenuItem easeFocusWebsiteToolStripMenuItem;

        private ToolStripMenuItem signUpForNewsToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator5;

        /// <summary>
        /// Presets taken from the selected source's system info are appended below this separator
        /// each time the Array Presets menu opens.
        /// </summary>
        private ToolStripSeparator toolStripMenuItemSeparatorGLLPresets;

        private ToolStripMenuItem aboutSYSTEMNAMEToolStripMenuItem;

        private ToolStripSeparator aboutSystemSeparator;

        private ToolStripMenuItem colorLegendPriorityToolStripMenuItem;

        /// <summary>
        /// Shows Width2 and Height2 of the selected source; hidden when no source is selected or
        /// Width2 is NaN.
        /// </summary>
        private ToolStripStatusLabel toolStripStatusLabelInputVoltage;

        private ToolStripMenuItem projectPropertiesMenuItem;

        private ToolStripSeparator toolStripSeparator6;

        private ToolStripSeparator toolStripSeparator7;

        private ToolStripMenuItem toolStripMenuItemSelectColorTheme;

        private ToolStripSeparator toolStripSeparator8;

        private ToolStripMenuItem toolStripMenuItemManageSystemDefinitions;

        private ToolStripMenuItem toolStripMenuItemStartLinearryFilterOptimizer;

        /// <summary>
        /// Hidden item reached only through its F8 shortcut.
        /// </summary>
        private ToolStripMenuItem toolStripMenuItemShowProjectStatus;

        private SkinSoft.VisualStyler.VisualStyler visualStyler1;

        private ToolStripMenuItem defaultThemeToolStripMenuItem;

        private ToolStripMenuItem darkThemeToolStripMenuItem;

        /// <summary>
        /// Constructs the main form
        /// </summary>
        /// <param name="projectNode">object that provides access to many needed objects</param>
        public MainWindow(IProjectNode projectNode)
        {
            // The three state stores, the lock and the layout store come first because
            // InitializeViews and the handlers below depend on them.
            primaryState = new StateStoreImpl();
            auxiliaryState = new StateStoreImpl();
            propertyState = new StateStoreImpl();
            syncRoot = new object();
            windowLayouts = new WindowLayoutStore();
            topViewEntered = true;

            this.projectNode = projectNode;
            // Must run before the ImportContext and repository below, since it fills the database
            // field they receive.
            InitializeProjectNode();
            // projectInfo is static: ProductTitle, AlternateTitle, DrawWatermark and IsProjectFile
            // read it, so they only work once a window has been constructed.
            projectInfo = ServiceLocator.GetServices();
            languageSelector = new LanguageSelector(new System.IO.Abstractions.FileSystem());
            // Dispatcher that routes a ChangeKind page to OpenOptions; views receive it to open a
            // given options page.
            optionsDispatcher = new ActionDispatcher(new Action<ChangeKind>(OpenOptions));
            // Called once directly as well, because the settings may already have been loaded
            // before this handler was attached.
            Settings.Default.SettingsLoaded += new SettingsLoadedEventHandler(OnSettingsLoaded);
            OnSettingsLoaded(null, null);
            MainWindowHost.pwvx = this;
            ColorSpectrum = new ColorSpectrumModel(projectInfo, ThemeManager.ActiveTheme) { IsSelected = AppSettings.ColorLegendTopviewIsPrimary };
            // Each settings handler attached here is detached again at the end of OnFormClosed.
            GuiSettings.Default.SettingsSaving += new SettingsSavingEventHandler(OnGuiSettingsSaving);
            Settings.Default.PropertyChanged += new PropertyChangedEventHandler(OnSettingsPropertyChanged);
            Settings.Default.SettingsSaving += new SettingsSavingEventHandler(OnSettingsSaving);
            // Initial copies of the mapping settings read by the level callbacks;
            // OnSettingsPropertyChanged keeps them current afterwards.
            mappingFrequency = Settings.Default.MappingSettingsFrequency;
            mappingBandwidth = Settings.Default.MappingSettingsBandwidth;
            mappingWeighting = Settings.Default.MappingSettingsWeighting;
            DocumentSettings.DefaultNoiseLevelBroadband = Settings.Default.DefaultNoiseLevelBroadband;
            DocumentSettings.DefaultNoiseLevel = Settings.Default.DefaultNoiseLevel;
            UnitConverter.UseMetric = Settings.Default.MetricUnits;
            // Installs this form's level functions in static ProjectModel slots, so project code
            // computes levels with the band, weighting and correction chosen in this window.
            ProjectModel.GlobalCurveFunction = new CurveFunction(ComputeLevel);
            ProjectModel.GlobalWeightFunction = new WeightFunction(ComputeSourceLevel);
            ProjectModel.GlobalArrayFunction = new ArrayFunction(ComputeBandLevels);
            ProjectModel.GlobalSplitHandler = new SplitHandler(GetRecommendedFrequencyRange);

            AudienceZoneState audienceZoneState = new AudienceZoneState();
            MainWindowHost windowHost = new MainWindowHost();
            CalculationSettings calculationSettings = new CalculationSettings();
            SpectrumSettings spectrumSettings = new SpectrumSettings();
            // Receives database, which InitializeProjectNode has just set.
            ImportContext importContext = new ImportContext(projectInfo, database);
            errorReporter = new ErrorReporter((ErrorReporterBase)importContext);
            systemDefinitionConverter = new SystemDefinitionConverter();
            systemDefinitions = new SystemDefinitionRepository(errorReporter, database, systemDefinitionConverter);
            // The repository is also published as SystemDefinitionRepository.Current for code that
            // reaches it statically.
            SystemDefinitionRepository.Current = (IArchiveCodec)systemDefinitions;
            project = new ProjectModel(primaryState, audienceZoneState, windowHost, calculationSettings, systemDefinitions, spectrumSettings, projectInfo.Author, new ItemFactory(projectInfo));
            ProjectModel.Current = project;
            // Width and scale take kcqc of the element at index 1 of the two tier lists, so each
            // list needs at least two entries.
            project.Width = PriceTierCatalog.GetPremiumTiers()[1].kcqc;
            project.Scale = PriceTierCatalog.GetStandardTiers()[1].kcqc;
            // Project events drive the form: Saving and ZoneChanged filter by stage, Loaded raises
            // RefreshRequested, layout events update the rigging view and input label, and
            // Modified2 requests a calculation.
            project.Saving += new Action<object, ProjectStateEventArgs>(OnProjectChanged);
            project.Reloaded += new EventHandler(OnSelectedSourceChanged);
            project.Loaded += new EventHandler(OnProjectDataLoaded);
            project.ViewRange.edeb += new StateChangedHandler(OnLayoutRangeChanged);
            project.Layout.igwf += new EventHandler(OnRiggingChanged);
            project.Layout.igwj += new EventHandler(OnSourceChanged);
            project.Diagram.Resized += new NodeEventHandler(OnDiagramResized);
            project.ZoneChanged += new ClickHandler(OnAudienceZoneChanged);
            project.Modified2 += new EventHandler(OnProjectModified);
            project.Layout.igwg += new NodeRemovedHandler(OnSourceRemoved);
            // The input signal type and accuracy settings are cast straight to the project's
            // enums; OnSettingsPropertyChanged repeats these casts when they change.
            project.BitmapKind = (LayoutBitmap.LayoutKind)Settings.Default.CalculationInputSignalType;
            project.BandPathKind = (Acoustics.PathKind)Settings.Default.CalculationAccuracy;
            // Runs before InitializeComponent, so the controller exists and the first calculation
            // is requested before any control or view is built.
            InitializeCalculation();
            // Creates the menus, status strip and dock panel; every later line that touches a
            // control depends on it.
            InitializeComponent();

            this.Font = projectInfo.Font;
            this.toolStripMenuItemSelectColorTheme.Visible = projectInfo.IsReadOnly;
            this.easeFocusWebsiteToolStripMenuItem.Text = string.Format("{0} {1}", projectInfo.Title, Strings.sevg);
            this.aboutEASEFocus2ToolStripMenuItem.Text = projectInfo.Phone;
            // Exactly one of the two theme items is checked, matching DarkThemeEnabled; the theme
            // click handlers keep it so.
            if (Settings.Default.DarkThemeEnabled)
            {
                this.defaultThemeToolStripMenuItem.Checked = false;
                this.darkThemeToolStripMenuItem.Checked = true;
            }
            else
            {
                this.darkThemeToolStripMenuItem.Checked = false;
                this.defaultThemeToolStripMenuItem.Checked = true;
            }

            ThemeManager.ActiveTheme.laxy += new Action(OnThemeChanged);
            // Paired with projectInfo.Close in OnShown.
            projectInfo.Open();
            // Needs toolStripContainer1 from InitializeComponent to host the toolbar, and
            // project.EndMarker for its bands.
            CreatePlotSettings();
            // Both filter hosts are built before InitializeViews, which docks the other views into
            // the global filter view's pane.
            filterPreviewHost = new FilterPreviewHost(project);
            filterContent = (DockContent)filterPreviewHost.GetPreviewView();
            mappingToggle = new MappingToggleState() { ukwq = AppSettings.MappingSettingsMappingOn };
            GlobalFilterHost globalFilterHost = new GlobalFilterHost(project);
            globalFilterContent = (DockContent)globalFilterHost.GetFilterView();
            // Resolves the services and creates and docks every view; the lines that follow depend
            // on services and topView.
            InitializeViews();
            soundSourcesRefresher = new ProjectSoundSourcesRefresher(plotSettings, services.mwaq, project);
            surfaceHolder = services.mwde.ReadValue(project);
            GlobalState.Context = surfaceHolder.Value;
            surfaceControl = surfaceHolder.Value as Control;
            surfaceControl.VisibleChanged += new EventHandler(OnSurfaceVisibleChanged);
            _statusStrip.Items.Add(new ToolStripControlHost(surfaceControl));
            project.Layout.Apply(services.mwbj);
            project.Layout.Apply(services.mwat);
            project.Layout.Apply(services.mwbu);
            project.Layout.Apply(services.mwah);
            project.Layout.Apply(services.mwcg);
            project.Layout.Apply(services.mwcp);
            project.Layout.Apply(services.mwaq);
            project.Layout.Apply(services.mwcx);
            project.Layout.Apply(services.mwcy);
            topView.OptionsRequestedHandler = new EventHandler(OnTopViewOptionsRequested);
            topView.EditRequested += new ObjectEventHandler(OnDeviceInfoChanged);
            // Fills the plot settings with the project's nodes; the same call follows audience
            // zone and diagram changes.
            plotSettings.bcqg(project.Nodes);
            // Runs the mapping-on case once so the distribution view and color legend match the
            // stored flag.
            OnSettingsPropertyChanged(Settings.Default, new PropertyChangedEventArgs("MappingSettingsMappingOn"));
            // Built under the File menu with the key LastFile and Settings.Default.MaxLastFiles;
            // choosing an entry runs OnRecentFileSelected.
            recentFiles = new RecentFilesMenu(fileToolStripMenuItem, recentFilesToolStripMenuItem, new OptionsPageBase.hoxc(OnRecentFileSelected), "LastFile", true, Settings.Default.MaxLastFiles);
            this.Icon = projectInfo.Icon;
            // false: at startup the expert-only views are only shown or hidden, and their current
            // visibility is not stored.
            UpdateExpertMode(false);
            // OpenOptions calls this after each dialog closes, so the color legend reflects
            // changed options.
            optionsClosedCallback = new VoidCallback(RefreshColorLegend);
            // Builds the layout menu items now, so their Shift+F shortcuts work before the View
            // menu is first opened.
            OnViewMenuOpening(null, new EventArgs());
            // Applies the empty project to the views the same way a loaded project is applied.
            ApplyLoadedProject();
            GlobalState.Objects = primaryState;
            GlobalState.SelectedObjects = services.mwar;
            // GlobalState gets this form's handlers under its own names: RefreshRequested opens
            // the project settings, SaveCompleted runs Undo and ResetRequested runs Redo.
            GlobalState.RefreshRequested = new Action(ShowProjectSettings);
            GlobalState.SaveCompleted = new Action(Undo);
            GlobalState.ResetRequested = new Action(Redo);
            GlobalState.QueryObjectFactory = (IQueryObjectFactory)errorReporter;
            // Assigned only now because services is resolved inside InitializeViews.
            fileLoader = services.mwcv;
        }

        /// <summary>
        /// Gets or sets the splash form
        /// </summary>
        public static SplashForm Splash
        {
            get
            {
                return splash;
            }

            set
            {
                splash = value;
            }
        }

        /// <summary>
        /// Gets the handler that requests a new calculation.
        /// </summary>
        public static VoidCallback CalculationRequested
        {
            get
            {
                return calculationRequested;
            }

            // Set only by InitializeCalculation and cleared by ResetSharedState.
            private set
            {
                calculationRequested = value;
            }
        }

        /// <summary>
        /// Gets the typed settings object.
        /// </summary>
        public static Settings AppSettings
        {
            get
            {
                return Settings.Default;
            }
        }

        /// <summary>
        /// Gets the typed GUI settings object.
        /// </summary>
        public static GuiSettings GuiAppSettings
        {
            get
            {
                return GuiSettings.Default;
            }
        }

        /// <summary>
        /// Gets the long\full form of product name
        /// </summary>
        public static string ProductTitle
        {
            // Reads the static projectInfo, so it throws a NullReferenceException while no window
            // has been constructed.
            get { return string.Format(Strings.seqi, projectInfo.Title, projectInfo.Country, projectInfo.City); }
        }

        /// <summary>
        /// Gets the long\full form of product name for user display
        /// </summary>
        public static string AlternateTitle
        {
            // Like ProductTitle but with Region in place of Country; SaveProject writes it into
            // every saved file under EASEFocusVersion.
            get { return string.Format(Strings.seqi, projectInfo.Title, projectInfo.Region, projectInfo.City); }
        }

        [Obsolete("Fitnesse access.")]
        public MenuStrip MenuStrip
        {
            get { return menuStripMainMenu; }
        }

        /// <summary>
        /// Gets if the weighting curve is added to the levels
        /// </summary>
        public bool UseWeighting
        {
            get
            {
                // True only for weighting mode 1, as copied from MappingSettingsWeighting; the
                // level methods then add project.AWeighting bin by bin before summing.
                return mappingWeighting == 1;
            }
        }

        /// <summary>
        /// Gets if the reference correction is subtracted from the levels
        /// </summary>
        public bool UseReferenceCorrection
        {
            get
            {
                // True only for mode 2; the level methods then subtract project.Settings.bxyv over
                // the band's bins. Modes 1 and 2 exclude each other, and mode 0 leaves levels
                // untouched.
                return mappingWeighting == 2;
            }
        }

        /// <summary>
        /// Gets the color legend settings
        /// </summary>
        public ColorSpectrumModel ColorSpectrum
        {
            get
            {
                return colorSpectrum;
            }

            private set
            {
                colorSpectrum = value;
            }
        }

        /// <summary>
        /// Raised by RaiseRefreshRequested after a project load and after the plot toolbar changes;
        /// CreateTopView subscribes the top view's mapping refresh.
        /// </summary>
        public event EventHandler RefreshRequested;

        /// <summary>
        /// Handles the DockStateChanged event of the secondary properties view.
        /// </summary>
        private void OnSecondaryPropertiesDockStateChanged(object sender, EventArgs e)
        {
            // A Hidden state while not suppressed means the user closed the view, so the setting
            // is turned off; the flag then keeps later hidden states from repeating this.
            if (secondaryPropertiesView.DockState == DockState.Hidden && !secondaryPropertiesSuppressed)
            {
                GuiSettings.Default.SecondaryPropertiesEnabled = false;
                secondaryPropertiesSuppressed = true;
            }
        }

        /// <summary>
        /// Makes the view follow two conditions, services.mwdk.soum and the
        /// SecondaryPropertiesEnabled setting; it runs at load, after layout restores, from the
        /// View menu and whenever services.mwdk raises edmb.
        /// </summary>
        private void UpdateSecondaryPropertiesVisibility()
        {
            bool available = services.mwdk.soum;
            secondaryPropertiesToolStripMenuItem.Visible = available;
            if (available && GuiSettings.Default.SecondaryPropertiesEnabled)
            {
                if (secondaryPropertiesView.IsHidden)
                {
                    // A view with no dock panel is tabbed next to the rigging view; one that
                    // already has a panel reopens in it.
                    if (secondaryPropertiesView.DockPanel == null)
                    {
                        // Cleared before showing, so a later close by the user is recognised
                        // again.
                        secondaryPropertiesSuppressed = false;
                        secondaryPropertiesView.Show(riggingView.Pane, riggingView);
                        return;
                    }
                    secondaryPropertiesSuppressed = false;
                    secondaryPropertiesView.Show(secondaryPropertiesView.DockPanel);
                    return;
                }
            }
            else if (!secondaryPropertiesView.IsHidden)
            {
                // Set before hiding so that this hide does not switch the setting off in the dock
                // state handler.
                secondaryPropertiesSuppressed = true;
                secondaryPropertiesView.Hide();
            }
        }

        /// <summary>
        /// Handles the VisibleChanged event of the surface control
        /// </summary>
        private void OnSurfaceVisibleChanged(object sender, EventArgs e)
        {
            _toolStripStatusLabelMessagesToolbarViewSeparator.Visible = surfaceControl.Visible;
        }

        /// <summary>
        /// Upgrades the settings and applies the language and the persistent form states
        /// </summary>
        public void OnSettingsLoaded(object sender, SettingsLoadedEventArgs e)
        {
            // ApplicationSettingsBase.Upgrade carries values over from an earlier install once;
            // the flag is cleared and a rescan of system definitions is requested.
            if (Settings.Default.ShouldUpgradeSettings)
            {
                Settings.Default.Upgrade();
                Settings.Default.ShouldUpgradeSettings = false;
                Settings.Default.ShouldRescanSystemDefinitions = true;
            }

            // The selector may not accept the stored language; the name it settles on is written
            // back so setting and selector agree. A reset request skips this step.
            if (!Program.ResetRequested)
            {
                languageSelector.Name = Settings.Default.Language;
                if (languageSelector.Name != Settings.Default.Language)
                {
                    Settings.Default.Language = languageSelector.Name;
                }
            }

            // A culture override wins over the stored language but is not written to the settings.
            if (GlobalState.HasCultureOverride)
            {
                languageSelector.Name = GlobalState.CultureName;
            }

            // Stored form states are loaded into the persister's store when present; an empty
            // string leads to miuc instead.
            if (GuiSettings.Default.PersistentFormStates.Length > 0)
            {
                FormStatePersister.SettingsStore.miun(GuiSettings.Default.PersistentFormStates);
            }
            else
            {
                FormStatePersister.SettingsStore.miuc();
            }

            // Bandwidth 0 selects band resolution 1 and any other bandwidth 2;
            // OnSettingsPropertyChanged applies the same rule on changes.
            Settings.Default.FrequencyView_BandResolution = Settings.Default.MappingSettingsBandwidth == 0 ? 1 : 2;
            AudienceZoneState.eool = Settings.Default.AudienceZone_RotateAroundMiddleInsteadOfFront;
            LimitRange.DefaultLowerLimit = Settings.Default.LastLowerHeightLimit;
            LimitRange.DefaultUpperLimit = Settings.Default.LastUpperHeightLimit;
        }

        /// <summary>
        /// Computes the level of a sound source over the selected frequency band.
        /// </summary>
        private double ComputeSourceLevel(BeamMarker marker, IWorkspaceItem source)
        {
            // Installed as ProjectModel.GlobalWeightFunction: the level of one source over the
            // mapping band. Any exception inside yields 0.
            try
            {
                // Sources outside the mapping selection get NaN rather than a level.
                if (!project.MappingSoundSources.Contains(source))
                {
                    return double.NaN;
                }

                bool applyWeighting = false;
                bool applyCorrection = false;
                int first = 0;
                int last = 0;
                double result = 0;
                // The shared guard fills the band indices and flags, or supplies the final answer:
                // 0 for a marker without data and NaN for a project that fails validation.
                if (TryGetBandRange(marker, ref applyWeighting, ref applyCorrection, ref first, ref last, ref result))
                {
                    return result;
                }

                double level = 0;
                // Per-bin levels of this source from the marker's level provider; the indices
                // first to last must lie inside this list.
                IList<double> levels = marker.LevelProvider.pljq(source);
                // A one-bin band is taken as is. Otherwise each bin becomes power by 10^(0.1·L)
                // and the sum goes to PowerToDb, so two bins of 90 give a power sum of 2×10^9
                // rather than an average of 90.
                if (first == last)
                {
                    level = levels[first];
                    if (applyWeighting)
                    {
                        level += project.AWeighting[first];
                    }
                }
                else
                {
                    for (int i = first; i <= last; i++)
                    {
                        double value = applyWeighting ? levels[i] + project.AWeighting[i] : levels[i];
                        level += Math.Pow(10, 0.1 * value);
                    }
                    level = DecibelConverter.PowerToDb(level);
                }

                // The correction is subtracted once for the whole band, after summing.
                if (applyCorrection && project.Settings != null)
                {
                    level -= project.Settings.bxyv(first, last);
                }

                return level;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Shows the options dialog modally at the given page and stores it as
        /// GlobalState.OptionsDialog. The static close callback, RefreshColorLegend once a window
        /// exists, runs after the dialog closes whatever its result.
        /// </summary>
        public void OpenOptions(ChangeKind page)
        {
            OptionsDialog dialog = new OptionsDialog(optionsSource, projectInfo, languageSelector);
            dialog.bmjm(page);
            GlobalState.OptionsDialog = dialog;
            dialog.ShowDialog();

            if (optionsClosedCallback != null)
            {
                optionsClosedCallback();
            }
        }

        /// <summary>
        /// Maps MappingSettingsResolution: 1, 2, 4 and 5 have their own values, while 0, 3 and any
        /// other number fall back to Default.
        /// </summary>
        public static Alignment4 GetMappingResolution()
        {
            switch (Settings.Default.MappingSettingsResolution)
            {
                case 1: return Alignment4.All;
                case 2: return Alignment4.Edges;
                case 4: return Alignment4.Horizontal;
                case 5: return Alignment4.None;
                default: return Alignment4.Default;
            }
        }

        /// <summary>
        /// Compares by the numeric order of WindowsVersion, so every value below Windows7 gets the
        /// Professional renderer and the rest the system renderer.
        /// </summary>
        public static ToolStripRenderMode GetToolStripRenderMode()
        {
            if (GetWindowsVersion() < WindowsVersion.Windows7)
            {
                return ToolStripRenderMode.Professional;
            }
            return ToolStripRenderMode.System;
        }

        /// <summary>
        /// Draws the product name as a watermark onto the bitmap
        /// </summary>
        public static void DrawWatermark(Bitmap bitmap)
        {
            // Draws on the caller's bitmap in place; SaveImage calls this before asking for a file
            // name.
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.SmoothingMode = SmoothingMode.HighQuality;

            // Alpha 63 of 255 makes the black text about a quarter opaque.
            SolidBrush brush = new SolidBrush(Color.FromArgb(63, Color.Black));
            GraphicsPath path = new GraphicsPath();
            // The title is laid out at the origin, bold and at 1.5 times the project font size;
            // its bounds then decide where it goes.
            path.AddString(projectInfo.Title, projectInfo.Font.FontFamily,
                                 (int)(projectInfo.Font.Style | FontStyle.Bold),
                                 projectInfo.Font.Size * 1.5f, new PointF(), new StringFormat());

            RectangleF bounds = path.GetBounds();
            Matrix matrix = new Matrix();
            // Shifts the text so its right edge lies 102 pixels inside the bitmap's right edge and
            // its top 25 pixels down: for an 800-pixel bitmap and bounds ending at 200, the shift
            // is 800 − 200 − 102 = 498.
            matrix.Translate(bitmap.Width - bounds.Right - 102, -bounds.Top + 25);
            path.Transform(matrix);
            graphics.FillPath(brush, path);
        }

        /// <summary>
        /// Starts the internet browser and shows the help index document
        /// </summary>
        private void ShowHelp()
        {
            try
            {
                // The help path is the executable's directory, kept with its trailing backslash,
                // followed by projectInfo.Email.
                Process.Start(Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf('\\') + 1) + projectInfo.Email);
            }
            catch
            {
                // Any failure to start it shows a warning naming the target instead of
                // propagating.
                MessageBox messageBox = global::ServiceLocator.zv().uaxr<MessageBox>();
                messageBox.cljx = string.Format(Strings.sehn, "\"" + projectInfo.Email + "\"");
                messageBox.cljy = projectInfo.Country;
                messageBox.cljw = MessageIcon.Warning;
                messageBox.ttes();
            }
        }

        /// <summary>
        /// Loads a project file.
        /// </summary>
        /// <param name="fileName">File name.</param>
        public void OpenProjectFile(string fileName)
        {
            // Public entry for opening a file; OpenProject handles the cursor, the recent file
            // list and errors.
            OpenProject(fileName);
        }

        /// <summary>
        /// Scans the system definition directories and imports the found files
        /// </summary>
        private void ScanSystemDefinitions()
        {
            // Runs from OnLoad. The importer searches SystemFileLoader's directories, and the
            // runner drives it with a progress dialog fed by the shared counter.
            ProgressCounter counter = new ProgressCounter();
            gllImporter = new GllFileImporter(services.mwcw, SystemFileLoader.GetSearchDirectories().Select(directory => directory.FullName), services.mwcv, services.mwci);
            importRunner = new ImportProgressRunner(new BatchImportProgress(gllImporter), new ProgressDialogPresenter(new ReportFactoryBase.tuek(), counter), counter, new ReportFactoryBase.tudu());
            // A file that can't be imported stays where it is; once the scan has ended, it is told
            // of with its error.
            List<string> failedFiles = new List<string>();
            string scannedFile = null;
            // ErrorOccurred carries no file name, so the file last reported by FileStarted is
            // remembered and paired with each error.
            gllImporter.FileStarted += file => scannedFile = file;
            gllImporter.ErrorOccurred += error => failedFiles.Add(scannedFile + ": " + error.Message);
            importRunner.RunImport();
            // One warning lists every failed file as "file: message", each on its own line; no box
            // appears when all files were imported.
            if (failedFiles.Count > 0)
            {
                MessageBox messageBox = CreateMessageBox();
                messageBox.cljx = Strings.ImportFailed + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, failedFiles);
                messageBox.cljy = Strings.ImportCaption;
                messageBox.cljw = MessageIcon.Warning;
                messageBox.ttes();
            }
        }

        private void InitializeProjectNode()
        {
            // Deactivated here and activated again by ReleaseProjectNode on close; its owner
            // becomes the database used by the import context and the repository.
            projectNode.Deactivate();
            database = projectNode.Owner;
        }

        /// <summary>
        /// Computes the level over the selected frequency band.
        /// </summary>
        private double ComputeLevel(BeamMarker marker)
        {
            // Installed as ProjectModel.GlobalCurveFunction; the same steps as ComputeSourceLevel,
            // but over the marker's own Levels and without the mapping selection check.
            try
            {
                bool applyWeighting = false;
                bool applyCorrection = false;
                int first = 0;
                int last = 0;
                double result = 0;
                if (TryGetBandRange(marker, ref applyWeighting, ref applyCorrection, ref first, ref last, ref result))
                {
                    return result;
                }

                double level = 0;
                double[] levels = marker.Levels;
                if (first == last)
                {
                    level = levels[first];
                    if (applyWeighting)
                    {
                        level += project.AWeighting[first];
                    }
                }
                else
                {
                    for (int i = first; i <= last; i++)
                    {
                        double value = applyWeighting ? levels[i] + project.AWeighting[i] : levels[i];
                        level += Math.Pow(10, 0.1 * value);
                    }
                    level = DecibelConverter.PowerToDb(level);
                }

                if (applyCorrection && project.Settings != null)
                {
                    level -= project.Settings.bxyv(first, last);
                }

                return level;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Determines the frequency index range of the mapping band. Returns true if the result is already known.
        /// </summary>
        private bool TryGetBandRange(BeamMarker marker, ref bool applyWeighting, ref bool applyCorrection, ref int first, ref int last, ref double result)
        {
            // No data or no project gives 0, a project failing Validate gives NaN; returning true
            // tells the caller to use that result unchanged.
            if (!marker.HasData || project == null)
            {
                result = 0;
                return true;
            }

            if (!project.Validate())
            {
                result = double.NaN;
                return true;
            }

            // The flags are read once here so the whole band uses the same setting.
            applyWeighting = this.UseWeighting;
            applyCorrection = this.UseReferenceCorrection;

            // bahz maps the mapping frequency to a center bin; the range starts as every bin, 0 to
            // npuf − 1.
            int center = project.EndMarker.bahz(mappingFrequency);
            first = 0;
            last = project.EndMarker.npuf - 1;
            int resolution = ((BandFrequencies)project.EndMarker).brxo;
            int halfWidth = 0;

            // Half widths scale with the resolution brxo. With brxo = 24, case 0 gives (8 − 1)/2 =
            // 3, so 7 bins; case 1 gives 23/2 = 11, so 23 bins; case 2 gives 71/2 = 35, so 71
            // bins. Each is clamped to the valid bins, so near the ends the band is cut short.
            // Cases 3, 4 and any other value keep all bins.
            switch (mappingBandwidth)
            {
                case 0:
                    halfWidth = (resolution / 3 - 1) / 2;
                    first = Math.Max(first, center - halfWidth);
                    last = Math.Min(center + halfWidth, last);
                    break;
                case 1:
                    halfWidth = (resolution - 1) / 2;
                    first = Math.Max(first, center - halfWidth);
                    last = Math.Min(center + halfWidth, last);
                    break;
                case 2:
                    halfWidth = (3 * resolution - 1) / 2;
                    first = Math.Max(first, center - halfWidth);
                    last = Math.Min(center + halfWidth, last);
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }
            return false;
        }

        private void OnSourceChanged(object sender, EventArgs e)
        {
            // Without a selected source the input label is hidden; otherwise only changes of the
            // selected source pass UpdateInputLevelLabel to UiDispatcher.vjdq.
            if (project.Workspace == null)
            {
                this.toolStripStatusLabelInputVoltage.Visible = false;
                return;
            }

            if (project.Workspace.Equals(sender))
            {
                UiDispatcher.vjdq(new Action(UpdateInputLevelLabel));
            }
        }

        private void OnSourceRemoved(object sender, RemoveArgs e)
        {
            // Every source removal reported by the layout shows this warning, built from e.xqvd.
            MessageBox messageBox = CreateMessageBox();
            messageBox.cljx = string.Format(Strings.sevc, e.xqvd);
            messageBox.cljy = ProductTitle;
            messageBox.cljw = MessageIcon.Warning;
            messageBox.ttes();
        }

        private void OnRiggingChanged(object sender, EventArgs e)
        {
            UpdateRiggingVisibility();
        }

        private void RefreshColorLegend()
        {
            topView.RefreshColorLegend();
        }

        private void OnProjectModified(object sender, EventArgs e)
        {
            // Any Modified2 event of the project requests a calculation.
            RequestCalculation();
        }

        /// <summary>
        /// Opens the first project file given on the command line.
        /// </summary>
        private void OpenFileFromCommandLine()
        {
            // Opens the first argument that both has a project extension and exists, and ignores
            // the rest; OnShown runs this once the window is visible.
            string[] args = Environment.GetCommandLineArgs();

            for (int i = 0; i < args.Length; i++)
            {
                if (IsProjectFile(args[i]) && File.Exists(args[i]))
                {
                    OpenProjectFile(args[i]);
                    return;
                }
            }
        }

        private static bool IsProjectFile(string fileName)
        {
            // Case-sensitive suffix test with a dot before each tag: with a tag "abc", "x.abc"
            // matches but "x.ABC" does not.
            foreach (string extension in projectInfo.Tags)
            {
                if (fileName.EndsWith("." + extension))
                {
                    return true;
                }
            }

            return false;
        }

        private void OnTopViewOptionsRequested(object sender, EventArgs e)
        {
            OpenOptions(ChangeKind.nkit);
        }

        /// <summary>
        /// Asks to save the changes of the project. Returns false if the user cancelled.
        /// </summary>
        private bool ConfirmSaveChanges()
        {
            // Returns true when the project is unchanged, when the user answers No, or after
            // saving. A save that fails or whose Save As dialog is cancelled returns false, so
            // the caller's action is cancelled too.
            if (project.IsModified)
            {
                // An unsaved project is named in the prompt by projectInfo.Author.
                string projectName = project.FilePath == "" ? projectInfo.Author : project.FilePath;
                MessageBox messageBox = CreateMessageBox();
                messageBox.cljx = string.Format(Strings.serk, projectName);
                messageBox.cljy = ProductTitle;
                messageBox.cljv = MessageButtons.YesNoCancel;
                messageBox.cljw = MessageIcon.Warning;

                DialogOutcome outcome = messageBox.ttes();

                if (outcome == DialogOutcome.Cancel)
                {
                    return false;
                }
                if (outcome == DialogOutcome.Yes)
                {
                    if (project.FilePath == "")
                    {
                        return SaveProjectAs();
                    }
                    // OnSaveClick shows its own errors and routes a path without the project
                    // extension to Save As, so whether IsModified is still set decides the answer.
                    OnSaveClick(this, new EventArgs());
                    return !project.IsModified;
                }
            }

            return true;
        }

        private void OnSettingsSaving(object sender, CancelEventArgs e)
        {
            // Stores the recent file list under LastFile as the settings are written.
            recentFiles.yxfq("LastFile");
        }

        private void OnRecentFileSelected(int index, string fileName)
        {
            // The recent file opens only after the current project was saved or its changes
            // discarded.
            if (ConfirmSaveChanges())
            {
                OpenProjectFile(fileName);
            }
        }

        /// <summary>
        /// Installed as ProjectModel.GlobalArrayFunction: one level per center frequency of the
        /// band set chosen by bandKind, each summed from the project's bins around it.
        /// </summary>
        private double[] ComputeBandLevels(BeamMarker marker, Acoustics.PathKind bandKind)
        {
            BandSet bands = Acoustics.mevb(bandKind);
            double[] centerFrequencies = bands.bahz();

            int bandResolution = ((BandFrequencies)bands).brxo;
            int projectResolution = ((BandFrequencies)project.EndMarker).brxo;

            double[] result = new double[centerFrequencies.Length];
            double[] levels = marker.Levels;
            for (int i = 0; i < centerFrequencies.Length; i++)  // Go through all center frequencies
            {
                int center = project.EndMarker.bahz(centerFrequencies[i]);
                // The ratio of resolutions sets the width: project 24 and band 3 give (8 − 1)/2 =
                // 3, so 7 bins. When the band resolution is the larger, the ratio is 0, (0 − 1)/2
                // truncates to 0, and each band is a single bin.
                int halfWidth = (projectResolution / bandResolution - 1) / 2;
                int first = Math.Max(0, center - halfWidth);
                // Clamped to the marker's own level count rather than the project's bin count.
                int last = Math.Min(center + halfWidth, marker.Levels.Length - 1);

                double level = 0;
                if (first == last)
                {
                    level = levels[first];
                    // Weighting and correction are read from the properties for every band, with
                    // the same sum-of-powers rule as the single-band methods.
                    if (this.UseWeighting)
                    {
                        level += project.AWeighting[first];
                    }
                }
                else
                {
                    for (int m = first; m <= last; m++)
                    {
                        double value = this.UseWeighting ? levels[m] + project.AWeighting[m] : levels[m];
                        level += Math.Pow(10, 0.1 * value);
                    }
                    level = DecibelConverter.PowerToDb(level);
                }
                if (this.UseReferenceCorrection && project.Settings != null)
                {
                    level -= project.Settings.bxyv(first, last);
                }

                result[i] = level;
            }
            return result;
        }

        /// <summary>
        /// Installed as ProjectModel.GlobalSplitHandler. Collects spectrum ranges from those
        /// mapping sources whose clone is a SourceGroup, then takes the lowest nhhp and the highest
        /// nhhq.
        /// </summary>
        private void GetRecommendedFrequencyRange(out double minimum, out double maximum)
        {
            SpectrumCollector collector = new SpectrumCollector();
            foreach (IWorkspaceItem source in project.MappingSoundSources)
            {
                SourceGroup group = source.Clone2() as SourceGroup;
                if (group != null)
                {
                    collector.pwrg(group.okuj());
                }
            }

            if (collector.yoej.Count > 0)
            {
                // The seeds let any collected range win: ranges 100 to 8000 and 60 to 12000 give
                // 60 to 12000.
                minimum = 40000;
                maximum = 0;
                foreach (SpectrumRange range in collector.yoej)
                {
                    minimum = Math.Min(minimum, range.nhhp);
                    maximum = Math.Max(maximum, range.nhhq);
                }

                // Keeps the minimum no larger than the maximum: a single range with nhhp 500 and
                // nhhq 200 gives 200 to 200.
                minimum = Math.Min(minimum, maximum);
                return;
            }

            // Without any collected range the full 0 to 40000 span is returned.
            minimum = 0;
            maximum = 40000;
        }

        private static WindowsVersion GetWindowsVersion()
        {
            // Classifies Environment.OSVersion by platform and version numbers; any combination
            // not listed, such as a major version of 10, is Other.
            OperatingSystem os = Environment.OSVersion;
            Version version = os.Version;
            if (os.Platform == PlatformID.Win32Windows)
            {
                switch (version.Minor)
                {
                    case 0: return WindowsVersion.Windows95;
                    case 10:
                        if (version.Revision.ToString() == "2222A")
                            return WindowsVersion.Windows98SecondEdition;
                        else
                            return WindowsVersion.Windows98;
                    case 90: return WindowsVersion.WindowsMe;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                switch (version.Major)
                {
                    case 3: return WindowsVersion.WindowsNT351;
                    case 4: return WindowsVersion.WindowsNT40;
                    case 5:
                        if (version.Minor == 0)
                            return WindowsVersion.Windows2000;
                        else
                            return WindowsVersion.WindowsXP;
                    // Major 6 with minor 0 is Vista, and every higher minor is reported as
                    // Windows7.
                    case 6:
                        if (version.Minor == 0)
                            return WindowsVersion.WindowsVista;
                        else
                            return WindowsVersion.Windows7;
                }
            }

            return WindowsVersion.Other;
        }

        private void OnAboutClick(object sender, EventArgs e)
        {
            AboutDialog dialog = new AboutDialog();
            dialog.ShowDialog(this);
        }

        private void OnTransmitVirtualEqClick(object sender, EventArgs e)
        {
            // Acts only when the selected value in services.mwar is a workspace item.
            IWorkspaceItem source = services.mwar.Value as IWorkspaceItem;
            if (source == null) return;
            AppServices.mwai.jrgo(source);
        }

        private void OnSnapToUpperLimitClick(object sender, EventArgs e)
        {
            services.mwbr.xebh();
        }

        private void OnSnapToLowerLimitClick(object sender, EventArgs e)
        {
            services.mwbr.xebi();
        }

        /// <summary>
        /// Transmits the FIR filters to the Lake controller
        /// </summary>
        private void OnTransmitFirClick(object sender, EventArgs e)
        {
            services.mwbf.RecordAll(project.Views);
        }

        private void OnAddLineArrayClick(object sender, EventArgs e)
        {
            IWorkspaceItem source;
            // The controller is disposed as soon as the entry is collected and the relation built;
            // a set mypk ends the command without adding anything.
            using (CreateSoundSourceController controller = services.mwca.CreateFormatter())
            {
                OptionalValue<IEntry> entry = controller.CollectEntries();
                if (entry.mypk)
                {
                    return;
                }
                source = services.mwcf.CreateRelation(entry.mypi, project.Layout, project.Canvas.pwvy);
            }
            if (source == null)
            {
                return;
            }
            // A new source takes the default height from the settings and its system info goes to
            // the logo panel.
            source.Settings.lghs = Settings.Default.SoundSourceDefaultHeight;
            OnDeviceInfoChanged(this, source.Info);
            // nlma and nlmb enclose the attach; only when vgns accepts the source is it attached
            // and nlly, the same call RequestCalculation makes, issued.
            calculation.nlma();
            if (project.Layout.vgns(source, null))
            {
                project.Attach(this, source);
                calculation.nlmb();
                calculation.nlly();
                return;
            }
            calculation.nlmb();
        }

        private void OnChangeSystemClick(object sender, EventArgs e)
        {
            if (project.Workspace == null)
            {
                return;
            }
            // The applier from services.mwcb is disposed right after Apply; without a selected
            // source nothing happens.
            using (IApplier applier = services.mwcb.GetApplier())
            {
                applier.Apply();
            }
        }

        private void OnLayoutRangeChanged(object sender, ILayoutInfo e)
        {
            distributionView.gswc(e.Start, e.End);
        }

        private void OnDeviceInfoChanged(object sender, ISystemInfo info)
        {
            this._panelLogo.ulep = info;
        }

        private void OnArrayPresetClick(object sender, EventArgs e)
        {
            // One handler for three preset items: the sender picks ResetSelections,
            // CenterSelections or SplitSelections, and nothing happens when the selected source
            // has no section in services.mwaq.
            IWorkspaceItem source = project.Workspace;

            OptionalValue<IPathCollection> paths = FindPathCollection(source);
            if (paths.mypj)
            {
                HeightPassProcessor processor = new HeightPassProcessor();
                if (linedToolStripMenuItem.Equals(sender))
                {
                    processor.ResetSelections(paths.mypi);
                    return;
                }
                if (curvedToolStripMenuItem.Equals(sender))
                {
                    processor.CenterSelections(paths.mypi);
                    return;
                }
                if (jArrayToolStripMenuItem.Equals(sender))
                {
                    processor.SplitSelections(paths.mypi);
                }
            }
        }

        private OptionalValue<IPathCollection> FindPathCollection(IWorkspaceItem source)
        {
            // SingleOrDefault throws when two section items carry the same source as payload; none
            // gives the empty OptionalValue.
            ISectionItem item = services.mwaq.Items.SingleOrDefault(p => p.Payload == (object)source);

            if (item != null)
            {
                return new OptionalValue<IPathCollection>(new PathCollection(item));
            }
            return OptionalValue<IPathCollection>.ihkt();
        }

        /// <summary>
        /// Gets a dock content for a given name. This is used to restore saved window positions.
        /// </summary>
        /// <param name="key">Name of the form</param>
        /// <returns>Content for the form</returns>
        private IDockContent GetDockContent(string key)
        {
            // The keys must match the names stored in saved layouts, and an unknown key yields
            // null; the Filter key asks the host again rather than using filterContent.
            if (key == "ProjectProperties")
                return projectPropertiesView;
            else if (key == "ObjectProperties")
                return objectPropertiesView;
            else if (key == "TopView")
                return topView;
            else if (key == "SideView")
                return sideView;
            else if (key == "Distribution")
                return distributionView;
            else if (key == "Filter")
                return (IDockContent)filterPreviewHost.GetPreviewView();
            else if (key == "GlobalFilter")
                return globalFilterContent;
            else if (key == "Rigging")
                return riggingView;
            else if (key == "SecondaryProperties")
                return secondaryPropertiesView;
            else if (key == "FrequencyResponse")
                return frequencyResponseView;
            else if (key == "Levels")
                return levelView;
            else if (key == "TimeOfArrival")
                return timeOfArrivalView;
            else
                return null;
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // Set before anything else, so OnFormClosing cancels any close request that arrives
            // during or after this teardown.
            isClosed = true;
            try
            {
                // Handlers into the views and services are detached first, so the disposals below
                // raise nothing into this form.
                plotSettings.pkif -= new EventHandler(OnPlotSettingsChanged);
                topView.PropertiesRequested -= new EventHandler(OnSelectionChanged);
                objectPropertiesView.jflf -= new Action(OnObjectPropertiesChanged);
                services.mwdk.edmb -= new Action(UpdateSecondaryPropertiesVisibility);
                secondaryPropertiesView.DockStateChanged -= new EventHandler(OnSecondaryPropertiesDockStateChanged);
                // Reactivates the node deactivated at construction before the GUI settings are
                // saved.
                ReleaseProjectNode();
                // Save settings
                SaveGuiSettings();

                // Call the garbage collector
                GC.Collect();

                // Wait for all finalizers to complete before continuing.
                GC.WaitForPendingFinalizers();

                GC.Collect();

                // The copied source is cleared and nlma called before the refresher and then the
                // project are disposed; services and container follow.
                topView.ClearCopiedSoundSource();
                calculation.nlma();

                soundSourcesRefresher.Dispose();

                project.Loaded -= new EventHandler(OnProjectDataLoaded);
                project.Dispose();
                // project is null from here; UpdateTitle, UpdateRiggingVisibility and
                // OnViewMenuOpening check for that.
                project = null;

                services.mwbx.tlay();
                services.Dispose();
                container.Dispose();
                topView.CloseTopView();

                // Process the remaining messages
                for (int i = 0; i < 5; i++)
                {
                    // Five rounds of a 50 ms pause and message processing, about a quarter second,
                    // let queued messages run before the final save.
                    Thread.Sleep(50);
                    Application.DoEvents();
                }

                Settings.Default.Save();

                // Call the garbage collector
                GC.Collect();

                // Wait for all finalizers to complete before continuing.
                GC.WaitForPendingFinalizers();

                GC.Collect();
                // Settings and theme handlers are detached last, after the saves above, so those
                // saves still ran OnGuiSettingsSaving and OnSettingsSaving.
                ThemeManager.ActiveTheme.laxy -= new Action(OnThemeChanged);
                Settings.Default.SettingsLoaded -= new SettingsLoadedEventHandler(OnSettingsLoaded);
                GuiSettings.Default.SettingsSaving -= new SettingsSavingEventHandler(OnGuiSettingsSaving);
                Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(OnSettingsPropertyChanged);
                Settings.Default.SettingsSaving -= new SettingsSavingEventHandler(OnSettingsSaving);
            }
            catch
            {
                // Errors propagate unless GlobalState.SuppressErrors is set.
                if (!GlobalState.SuppressErrors)
                    throw;
            }
        }

        private void SaveGuiSettings()
        {
            // A pending reset discards both settings sets and marks ResetRequested, which also
            // keeps OnGuiSettingsSaving from storing the current layout; OnLoad resets once more
            // at the next start.
            if (resetLayoutRequested)
            {
                GuiSettings.Default.Reset();
                ((ApplicationSettingsBase)BRASATRA.Focus.GUI.WinForms.Properties.Settings.Default).Reset();
                GuiSettings.Default.ResetRequested = true;
            }
            else
            {
                // Otherwise the top view's overview and legend states are kept for the next start.
                if (topView != null)
                {
                    GuiSettings.Default.TopviewColorLegendOpen = topView.ColorLegendOpen;
                    GuiSettings.Default.TopviewOverviewOpen = topView.OverviewOpen;
                }
                GuiSettings.Default.ResetRequested = false;
            }
            GuiSettings.Default.Save();
            ((SettingsBase)BRASATRA.Focus.GUI.WinForms.Properties.Settings.Default).Save();
        }

        private void ReleaseProjectNode()
        {
            projectNode.Activate();
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // A form already past OnFormClosed refuses to close again.
            if (isClosed)
            {
                e.Cancel = true;
                return;
            }

            try
            {
                // Closing is cancelled when the user cancels the save prompt or the save does not
                // succeed.
                if (ConfirmSaveChanges() == false)
                {
                    e.Cancel = true;
                }
            }
            catch
            {
                if (!GlobalState.SuppressErrors)
                    throw;
            }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            // System definition files are scanned before the window is laid out.
            ScanSystemDefinitions();
            // A reset marked at the last close is completed before the layout is read from the
            // settings.
            if (GuiSettings.Default.ResetRequested)
                GuiSettings.Default.Reset();
            // No stored window state means a first start: the window is centered at three quarters
            // of the working area but not below MinimumSize. A 1920 × 1040 working area gives 1440
            // × 780 at offset 240, 130.
            if (FormStatePersister.SettingsStore.miuk("MainForm.WindowState", -1) < 0)
            {
                this.SuspendLayout();
                Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
                int defaultWidth = Math.Max((int)Math.Round((double)(0.75f * workingArea.Width)), this.MinimumSize.Width);
                int defaultHeight = Math.Max((int)Math.Round((double)(0.75f * workingArea.Height)), this.MinimumSize.Height);
                this.Bounds = new Rectangle(workingArea.X + (workingArea.Width - defaultWidth) / 2,
                                            workingArea.Y + (workingArea.Height - defaultHeight) / 2,
                                            defaultWidth, defaultHeight);
                this.WindowState = FormWindowState.Normal;
                this.ResumeLayout();
            }
            // Restores the docking layout; GetDockContent maps each stored name back to a view
            // made in InitializeViews.
            dockPanel.iqpy(GuiSettings.Default.DockingLayoutExt, new DeserializeDockContent(GetDockContent));
            UpdateExpertMode(false);
            GuiSettings.Default.ResetRequested = false;
            UpdateRiggingVisibility();
            topView.ZoomToFitContent(false);
            UpdateTitle();
            // From here on, changes signalled by services.mwdk update the secondary view.
            services.mwdk.edmb += new Action(UpdateSecondaryPropertiesVisibility);
            secondaryPropertiesToolStripMenuItem.Checked = GuiSettings.Default.SecondaryPropertiesEnabled;
            // HideOnClose keeps the view for reuse; it is hidden with the flag set before its dock
            // state handler is attached, so this hide leaves the setting alone, and the update
            // below shows it if wanted.
            secondaryPropertiesView.HideOnClose = true;
            secondaryPropertiesView.Hide();
            secondaryPropertiesSuppressed = true;
            secondaryPropertiesView.DockStateChanged += new EventHandler(OnSecondaryPropertiesDockStateChanged);
            UpdateSecondaryPropertiesVisibility();
        }

        /// <summary>
        /// Shows or hides the rigging view depending on the settings and the sound sources.
        /// </summary>
        private void UpdateRiggingVisibility()
        {
            // The top view's offset is saved and restored, so showing or hiding the rigging pane
            // beside it leaves the view where it was.
            PointF viewOffset = topView.ViewOffset;
            // Shown only when enabled in the GUI settings and project.Layout.dydj holds; a view
            // without a dock panel opens as a document, a placed one returns to its panel.
            if (GuiSettings.Default.RiggingEnabled && project != null && project.Layout.dydj)
            {
                if (riggingView.IsHidden || riggingView.DockPanel == null)
                {
                    if (riggingView.DockPanel == null)
                    {
                        riggingView.Show(dockPanel, DockState.Document);
                    }
                    else
                    {
                        riggingView.Show(riggingView.DockPanel);
                    }
                }
            }
            else
            {
                riggingView.Hide();
            }

            topView.ViewOffset = viewOffset;
        }

        private void UpdateTitleCore()
        {
            lock (this.syncRoot)
            {
                // The title reads "[name*] - product title": the file name without its directory,
                // or projectInfo.Author for an unsaved project, and a star while the project is
                // modified.
                this.Text = string.Format("[{0}{1}] - {2}", project.FilePath == "" ? projectInfo.Author : Path.GetFileName(project.FilePath), project.IsModified ? "*" : "", ProductTitle);
            }
        }

        private void UpdateTitle()
        {
            if (project != null)
            {
                UpdateTitleCore();
                return;
            }
            this.Text = ProductTitle;
        }

        private void UpdateInputLevelLabel()
        {
            lock (this.syncRoot)
            {
                IWorkspaceItem source = project.Workspace;
                if (source != null)
                {
                    // A NaN Width2 hides the label entirely.
                    if (double.IsNaN(source.Width2))
                    {
                        this.toolStripStatusLabelInputVoltage.Visible = false;
                        return;
                    }
                    // The image appears only when Width2 exceeds Height2 after rounding to one
                    // decimal: 10.04 against 10.0 rounds equal and shows text only, 10.06 against
                    // 10.0 shows the image.
                    this.toolStripStatusLabelInputVoltage.DisplayStyle = Math.Round(source.Width2, 1) > Math.Round(source.Height2, 1)
                            ? ToolStripItemDisplayStyle.ImageAndText
                            : ToolStripItemDisplayStyle.Text;
                    this.toolStripStatusLabelInputVoltage.Text = string.Format(Strings.setw, source.Width2, source.Height2);
                    this.toolStripStatusLabelInputVoltage.Visible = true;
                }
            }
        }

        private void OnEditMenuOpening(object sender, EventArgs e)
        {
            this.changeSystemToolStripMenuItem.Enabled = project.Workspace != null;

            bool isToolWorkspace = project.Workspace != null && project.Workspace is IToolWorkspace;
            bool isStyledExternal = project.Workspace != null && project.Workspace is ExternalSoundSource && ((ExternalSoundSource)project.Workspace).IsLinearray;

            this.arrayPresetsToolStripMenuItem.Enabled = isToolWorkspace | isStyledExternal;
            // Undo and redo follow the controller's vypd and vypc only while the menu is open;
            // OnEditMenuClosed enables both again.
            this.undoToolStripMenuItem.Enabled = calculation != null && calculation.vypd;
            this.redoToolStripMenuItem.Enabled = calculation != null && calculation.vypc;
        }

        private void OnExitClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OnGuiSettingsSaving(object sender, CancelEventArgs e)
        {
            // During a reset the stored layout and form states are left as reset rather than
            // overwritten.
            if (GuiSettings.Default.ResetRequested)
            {
                return;
            }
            GuiSettings.Default.DockingLayoutExt = this.dockPanel.iqpy();
            GuiSettings.Default.PersistentFormStates = FormStatePersister.SettingsStore.mius(false);
        }

        /// <summary>
        /// Imports system definitions (*.gll)
        /// </summary>
        private void OnImportSystemDefinitionClick(object sender, EventArgs e)
        {
            // Multi-select dialog filtered on .gll and all files, starting in the last import
            // directory; a cancelled dialog ends the command.
            FileDialogBuilder dialog = services.mwbz.yteg();
            dialog.mend(Strings.seoa);
            dialog.menc(new FileFilter[] { new FileFilter("gll", Strings.setz), new FileFilter("*", Strings.semv) });
            dialog.menf(Settings.Default.LastImportSystemDefinitionsDirectory);
            dialog.meng(true);
            if (!dialog.menh())
                return;

            ImportSystemFiles(dialog.tkcz.ToArray());
        }

        public void ImportSystemFiles(string[] fileNames)
        {
            ProgressCounter counter = new ProgressCounter();
            // The as-cast gives null when the located object is not a GuiFramework; the controller
            // receives the files, the loader, the repository, the progress counter and the stepper
            // bound to it.
            Geometry.GuiFramework framework = global::ServiceLocator.riwg().pohv(typeof(Geometry.GuiFramework)) as Geometry.GuiFramework;
            IStepper<int> stepper = services.mwdo.Bind(counter);
            FileImportController controller = new FileImportController(fileNames, fileLoader, systemDefinitions, framework, counter, stepper, services.mwat, new MessageDialog(services.mwat));
            controller.ImportFiles();
        }

        private MessageBox CreateMessageBox()
        {
            return services.mwat.vdpx();
        }

        private void InitializeViews()
        {
            // Order matters here: services are resolved before any view, the top view exists
            // before views dock beside it, and the global filter view is shown before the tabbed
            // views join its pane.
            dockPanel.Theme.Extender.DockPaneStripFactory = (DockPanelExtender.IDockPaneStripFactory)new DockPaneStripFactory();
            // The container receives the shared state stores, the project, the calculation
            // controller and this form's callbacks; ResolveRoot yields the services object used
            // throughout the form.
            container = new AppContainer(global::ServiceLocator.riwg(), ThemeManager.ActiveTheme, project, calculation, mappingToggle, primaryState, auxiliaryState, propertyState, this.ColorSpectrum, project.Diagram, toolStripStatusLabelMouseSPL, new Action(ShowProjectSettings), project.MappingBitmaps, project.Calculator, projectInfo, database, _panelLogo, errorReporter, systemDefinitionConverter, systemDefinitions, optionsDispatcher);
            services = container.ResolveRoot();
            services.mwbw.SectionsChanged += new Action<IEnumerable<ISectionItem>>(OnActiveSourcesChanged);
            new DataTypeSync(services.mwcj, services.mwci, services.mwch, services.mwck, services.mwcl, services.mwdp, services.mwdq).ProcessAll();
            services.mwbm.Start();
            busyWindow = services.mwbl;
            project.SetPlanView(services.mwce);
            CreateTopView();
            CreateProjectPropertiesView();
            // Docks the global filter view below the top view, taking a third of its space.
            globalFilterContent.Show(topView.Pane, DockAlignment.Bottom, 0.33);
            optionsSource = services.mwbd;
            topView.SetCursorCallback(services.mwba);
            topView.SetMouseHandleCallback(services.mwbc);
            levelView = services.mwaz;
            levelView.ViewHost = new BitmapHandler(SaveImage);
            levelView.Show(globalFilterContent.Pane, globalFilterContent);
            CreateObjectPropertiesView();
            topView.Sources = services.mwaq;
            Geometry.IFilterView sideViewHost = global::ServiceLocator.riwg().pohw(Strings.setb, "SideView");
            sideViewHost.pyck(services.mwaj.ofpj);
            sideView = (DockContent)(object)sideViewHost.pycl();
            CreateFrequencyResponseView();
            CreateTimeOfArrivalView();
            CreateDistributionView();
            ((DockContent)filterPreviewHost.GetPreviewView()).Show(globalFilterContent.Pane, globalFilterContent);
            sideView.Show(globalFilterContent.Pane, globalFilterContent);
            CreateRiggingView();
            CreateSecondaryPropertiesView();
            projectPropertiesView.Show(dockPanel);
            // Tags are assigned only after every view exists, since the View and Export handlers
            // find their views through them.
            AssignViewMenuTags();
            AssignExportMenuTags();
            // Applies the stored overview and legend states; SaveGuiSettings writes them back at
            // close.
            if (topView != null)
            {
                topView.OverviewOpen = GuiSettings.Default.TopviewOverviewOpen;
                topView.ColorLegendOpen = GuiSettings.Default.TopviewColorLegendOpen;
            }
        }

        private void OnActiveSourcesChanged(IEnumerable<ISectionItem> items)
        {
            // Follows services.mwbw.IsReady each time its sections change; InitializeComponent
            // starts the item disabled.
            moveActiveSourcesToolStripMenuItem.Enabled = services.mwbw.IsReady;
        }

        private void AssignExportMenuTags()
        {
            // OnExportPictureOpening and OnExportPictureClick use these tags as image source and
            // as dock content, and the side view by identity.
            exportTopViewToolStripMenuItem.Tag = topView;
            exportDistributionGraphToolStripMenuItem.Tag = distributionView;
            exportFrequencyResponseToolStripMenuItem.Tag = frequencyResponseView;
            exportLevelViewToolStripMenuItem.Tag = levelView;
            exportRiggingViewToolStripMenuItem.Tag = riggingView;
            exportTimeOfArrivalToolStripMenuItem.Tag = timeOfArrivalView;
            exportFilterToolStripMenuItem.Tag = filterPreviewHost.GetPreviewView();
            exportGlobalFilterToolStripMenuItem.Tag = globalFilterContent;
            exportSideViewToolStripMenuItem.Tag = sideView;
        }

        private void AssignViewMenuTags()
        {
            // OnViewMenuItemClick toggles the view in each tag, and OnViewMenuOpening sets the
            // check marks from it.
            viewAudienceZonePropertiesToolStripMenuItem.Tag = objectPropertiesView;
            viewProjectPropertiesToolStripMenuItem.Tag = projectPropertiesView;
            viewDistributionGraphToolStripMenuItem.Tag = distributionView;
            viewRiggingToolStripMenuItem.Tag = riggingView;
            secondaryPropertiesToolStripMenuItem.Tag = secondaryPropertiesView;
            viewFrequencyToolStripMenuItem.Tag = frequencyResponseView;
            viewLevelToolStripMenuItem.Tag = levelView;
            viewFilterMenuItem.Tag = filterPreviewHost.GetPreviewView();
            viewGlobalFilterMenuItem.Tag = globalFilterContent;
            viewTimeOfArrivalMenuItem.Tag = timeOfArrivalView;
        }

        private void CreateFrequencyResponseView()
        {
            // Tabbed into the global filter pane; mouse levels and exported pictures go through
            // this form's callbacks, as for the views below.
            frequencyResponseView = new ExportOptions(project, services.mwbb, optionsDispatcher)
            {
                uvoe = new MessageHandler(ShowMouseLevel),
                fgit = new BitmapHandler(SaveImage)
            };
            frequencyResponseView.Show(globalFilterContent.Pane, globalFilterContent);
        }

        private void CreateTimeOfArrivalView()
        {
            timeOfArrivalView = new TimeOfArrivalPanelType(project, services.mwbb, services.mwar)
            {
                xcgb = new MessageHandler(ShowMouseLevel),
                kenn = new BitmapHandler(SaveImage)
            };
            timeOfArrivalView.Show(globalFilterContent.Pane, globalFilterContent);
        }

        private void CreateDistributionView()
        {
            DistributionPanelType view = new DistributionPanelType();
            // Gets the center of the color spectrum and is published as
            // GlobalState.DistributionPanelType.
            view.Spectrum = this.ColorSpectrum.Center();
            view.ImageHandler = new BitmapHandler(SaveImage);
            distributionView = view;
            distributionView.Show(globalFilterContent.Pane, globalFilterContent);
            distributionView.MessageHandler = new MessageHandler(ShowMouseLevel);
            GlobalState.DistributionPanelType = distributionView;
        }

        private void CreateRiggingView()
        {
            riggingView = new RiggingViewDockContent(primaryState)
            {
                ActiveModel = project,
                labelWriter = new MessageHandler(ShowMouseLevel),
                viewHost = new BitmapHandler(SaveImage)
            };
            // Docked at the right of the top view with a quarter of its space.
            riggingView.Show(topView.Pane, DockAlignment.Right, 0.25);
        }

        private void CreateSecondaryPropertiesView()
        {
            // The secondary view is the tag of services.mwdj's entry for the selection holder
            // mwar, tabbed with the rigging view.
            secondaryPropertiesView = (DockContent)services.mwdj.GetTag(services.mwar).Tag;
            secondaryPropertiesView.Show(riggingView.Pane, riggingView);
        }

        private void CreateObjectPropertiesView()
        {
            // The object properties view takes the project, two state stores and many services;
            // its jflf event requests a calculation.
            objectPropertiesView = new LogSink(project, primaryState, propertyState, services.mwaq, services.mwau, services.mway, services.mwav, new Action(ShowCalibration), services.mwaw, services.mwbe, services.mwax, services.mwbp, services.mwbs, services.mwbt, services.mwcn, services.mwco, services.mwcz, services.mwdm, services.mwdl);
            objectPropertiesView.jflf += new Action(OnObjectPropertiesChanged);
            GlobalState.LogSink = objectPropertiesView;
            objectPropertiesView.Show(dockPanel, DockState.DockLeft);
        }

        internal void ShowObjectProperties()
        {
            objectPropertiesView.Show(dockPanel, DockState.DockLeft);
        }

        private void CreateProjectPropertiesView()
        {
            ProjectPropertiesPanel view = new ProjectPropertiesPanel(projectInfo);
            view.NoiseLevelMode = Settings.Default.ExpertMode;
            view.Project = project;
            projectPropertiesView = view;
            projectPropertiesView.Show(dockPanel, DockState.DockLeft);
            GlobalState.ProjectPropertiesPanel = projectPropertiesView;
        }

        private void CreateTopView()
        {
            // Built with the calculation controller, the color spectrum and many services,
            // published as GlobalState.TopView and docked as the main document.
            topView = new TopViewDockContent(primaryState, calculation, ThemeManager.ActiveTheme, services.mwam, services.mwbg, services.mwbh, services.mwbi, this.ColorSpectrum, projectInfo, services.mwbo, services.mwbn, services.mwbq, services.mwah, services.mwca, services.mwcf, services.mwag, services.mwcr, services.mwcs)
            {
                Font = projectInfo.Font,
                Project = project
            };
            GlobalState.TopView = topView;
            topView.PropertiesRequested += new EventHandler(OnSelectionChanged);
            topView.ImageHandler = new BitmapHandler(SaveImage);
            topView.MoveOriginHandler = new PointHandler(ShowMoveOrigin);
            topView.Enter += new EventHandler(OnTopViewEnter);
            topView.Show(dockPanel, DockState.Document);
            topView.ShowRuler = Settings.Default.ShowTopRuler;
            topView.OverviewOpen = GuiSettings.Default.TopviewOverviewOpen;
            // The top view refreshes its mapping whenever RefreshRequested is raised.
            RefreshRequested += new EventHandler(topView.OnMappingRefresh);
        }

        private void OnTopViewEnter(object sender, EventArgs e)
        {
            if (sender.Equals(topView))
            {
                topViewEntered = true;
            }
        }

        public void OnSelectionChanged(object sender, EventArgs e)
        {
            ShowObjectPropertiesPanel();
        }

        private void OnObjectPropertiesChanged()
        {
            RequestCalculation();
        }

        private void ShowObjectPropertiesPanel()
        {
            // Shows the panel and calls ifrt(true) on it; explicit requests, selection changes and
            // the menu item all come here.
            objectPropertiesView.Show();
            objectPropertiesView.ifrt(true);
        }

        private void InitializeCalculation()
        {
            // vype starts set and stays so until OnShown clears it, after any command-line project
            // has opened.
            CalculationControl control = new CalculationControl() { vype = true };
            // Undo snapshots come from project.CreateSavedState, and restoring one goes through
            // OnRestoreState.
            control.SaveStateCallback = new ProjectRecord(project.CreateSavedState);
            control.RestoreStateCallback = new ProjectDataLoader(OnRestoreState);
            calculation = control;
            // Each controller state change refreshes the title, which carries the modified star.
            calculation.kvhy += new EventHandler(OnCalculationStateChanged);
            RequestCalculation();
            // Exposed statically only once the controller exists.
            CalculationRequested = new VoidCallback(RequestCalculation);
        }

        private void OnRestoreState(EASE.SB.Base.CompressedBytes data)
        {
            // After an undo or redo the bytes replace the project content and the plot toolbar is
            // refilled from it.
            project.LoadFromBytes(data);
            UpdatePlotSources();
        }

        private void OnCalculationStateChanged(object sender, EventArgs e)
        {
            UpdateTitle();
        }

        private void ShowProjectSettings()
        {
            // The ear heights and height limits, as the project panel's settings button opens them.
            projectPropertiesView.OpenProjectSettingsLegacy();
        }

        private void ShowCalibration()
        {
            // vype is set for the length of the modal calibration dialog and cleared afterwards.
            calculation.vype = true;
            new CalibrationDialog(project, projectInfo, services.mwcr) { Font = projectInfo.Font }.ShowDialog();
            calculation.vype = false;
        }

        private void ShowMoveOrigin(double x, double y)
        {
            // Modal dialog at the given coordinates, published as GlobalState.LayoutEngine while
            // it exists.
            LayoutEngine dialog = new LayoutEngine(x, y) { Font = projectInfo.Font };
            GlobalState.LayoutEngine = dialog;
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Loads a project file. Shows an error message, if the file versions do not match.
        /// </summary>
        private void LoadProject(string fileName)
        {
            // Paired with nlmb in the finally block below, which runs on every path out of the
            // try.
            calculation.nlma();
            // The compound operation ends on every path: a rejected version and an error too.
            try
            {
            FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(stream);
            // The file starts with a length-prefixed string read by BinaryReader.ReadString; it is
            // parsed as a document only to find the version.
            string content = reader.ReadString();
            reader.Close();
            stream.Close();
            ProjectDocument document = new ProjectDocument();
            document.miun(content);
            // Only versions 2.0 and 3.0 are read; a file without the key counts as 0.0. A rejected
            // file shows an error and returns before the project is touched, skipping
            // ApplyLoadedProject.
            string version = document.miuk("EASEFocusProjectVersion", "0.0");
            if (version != "2.0" && version != "3.0")
            {
                this.Cursor = Cursors.Default;
                MessageBox messageBox = CreateMessageBox();
                messageBox.cljx = Strings.seib;
                messageBox.cljy = ProductTitle;
                messageBox.cljw = MessageIcon.Error;
                messageBox.ttes();
                return;
            }
            // A 3.0 file holds more after the header, so it is reopened, the header string skipped
            // and the rest read with ProjectDocument.mitq.
            if (version == "3.0")
            {
                FileStream binaryStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryReader binaryReader = new BinaryReader(binaryStream);
                binaryReader.ReadString();
                document = ProjectDocument.mitq(binaryReader);
                binaryReader.Close();
                binaryStream.Close();
            }
            project.SourceRegistry.wiqc();
            // Items found by the import get a dialog before the project is loaded; the splash is
            // closed first.
            List<IItemView> itemViews = services.mwcu.Import(document).ToList();
            if (itemViews.Count > 0)
            {
                CloseSplash();
                new ImportDialogControllerFactory(services.mwda, services.mwdg).CreateRefresh(itemViews).xvtr();
            }
            project.LoadFrom(document, "Project");
            // Sources lacking data are named in one warning, at most six: with eight such sources,
            // six names appear, then "..." and a line built from the count 8.
            if (document.ajkx.pvuq.Any())
            {
                CloseSplash();
                string caption = "Open Project: Sound Sources Lack Additional Data";
                string names = StringJoiner.jgde<string>(document.ajkx.pvuq.Take(6).Select(definition => definition.Source ?? ""), (Func<string, string>)null);
                int count = document.ajkx.pvuq.Count();
                string more = count > 6 ? "\r\n...\r\n(" + string.Format(Strings.serx, count) + ")" : string.Empty;
                string text = string.Format(Strings.sevy) + names + more;
                MessageBox messageBox = CreateMessageBox();
                messageBox.cljx = text;
                messageBox.cljy = caption;
                messageBox.cljw = MessageIcon.Warning;
                messageBox.ttes();
            }
            // The path changes only when loading got this far without an exception.
            project.FilePath = fileName;
            }
            finally
            {
            calculation.nlmb();
            }
            // Reached only when no exception left the try block and the version was accepted.
            ApplyLoadedProject();
        }

        private static void CloseSplash()
        {
            if (Splash != null && Splash.Visible)
            {
                Splash.gjnj();
            }
        }

        private void ApplyLoadedProject()
        {
            // Shared by construction, loading and New: calls distributionView.gswc, refills plot
            // sources, selects the first shape or none, then refreshes the logo, zoom, selection
            // and calculation.
            distributionView.gswc();
            UpdatePlotSources();
            List<IShapeModel> shapes = project.GetShapes();
            if (shapes.Count > 0)
            {
                project.Attach(this, shapes[0]);
            }
            else
            {
                project.Attach(this, null);
            }
            project.Apply(new ProjectStateEventArgs(EdgeFlags.Mask));
            // The logo panel shows the first layout entry's info, or nothing when dydf is 0.
            if (project.Layout.dydf > 0)
            {
                _panelLogo.ulep = project.Layout.dydh[0].Info;
            }
            else
            {
                _panelLogo.ulep = null;
            }
            topView.ZoomToFitContent(false);
            project.Layout.vgnw();
            project.SelectItem(this);
            // State is captured here only when project.Layout.dydl holds; SaveProject captures it
            // after each save.
            if (project.Layout.dydl)
            {
                project.CaptureState();
            }
            calculation.nllu();
            RequestCalculation();
            UpdateTitle();
            this.Cursor = Cursors.Default;
        }

        private void UpdatePlotSources()
        {
            // Copies of the mapping selections are passed on, not the project's own lists; a null
            // selection leaves that part of the plot settings as it was.
            List<IWorkspaceItem> sources = project.MappingSoundSources == null ? null : new List<IWorkspaceItem>(project.MappingSoundSources);
            List<IElement2> elements = project.MappingAudienceAreas == null ? null : new List<IElement2>(project.MappingAudienceAreas);
            plotSettings.AllSources = project.Layout.dydi;
            if (sources != null)
            {
                plotSettings.bcqe(sources);
            }
            plotSettings.Connectors = project.Diagram.Connectors;
            plotSettings.bcqg(project.Nodes);
            if (elements != null)
            {
                plotSettings.yohh(elements);
            }
        }

        private void OnPlotSettingsChanged(object sender, EventArgs e)
        {
            // Writes the toolbar state to the settings; each write raises
            // OnSettingsPropertyChanged, which updates mappingFrequency, mappingBandwidth and
            // mappingWeighting for the level callbacks.
            Settings.Default.MappingSettingsFrequency = plotSettings.Frequency;
            Settings.Default.MappingSettingsMappingOn = plotSettings.MappingOn;
            Settings.Default.MappingSettingsBandwidth = (int)plotSettings.Bandwidth;
            Settings.Default.MappingSettingsWeighting = (int)plotSettings.Weighting;
            Settings.Default.MappingSettingsRelative = plotSettings.Relative;
            Settings.Default.MappingSettingsRelativeRangeDb = plotSettings.RelativeRangeDb;
            // The toolbar's selected sources and areas become the project's mapping selection;
            // with no source left the color legend is refreshed.
            project.MappingSoundSources = (IList<IWorkspaceItem>)plotSettings.SelectedSources;
            project.MappingAudienceAreas = (IList<IElement2>)plotSettings.SelectedElements;
            if (project.MappingSoundSources.Count == 0)
            {
                topView.RefreshColorLegend();
            }
            // The frequency and time-of-arrival views update first, then RefreshRequested reaches
            // the top view.
            frequencyResponseView.adgg();
            frequencyResponseView.adgc();
            timeOfArrivalView.rykr();
            timeOfArrivalView.rykq();
            RaiseRefreshRequested();
            mappingToggle.ukwq = AppSettings.MappingSettingsMappingOn;
        }

        private void OnNewProjectClick(object sender, EventArgs e)
        {
            if (!ConfirmSaveChanges())
            {
                return;
            }
            // vype is set while the project is reset and reapplied, and cleared afterwards.
            calculation.vype = true;
            project.Reset();
            ApplyLoadedProject();
            calculation.vype = false;
        }

        private void OnOpenClick(object sender, EventArgs e)
        {
            if (!ConfirmSaveChanges())
            {
                return;
            }
            // Reached only after the save prompt; a cancelled dialog ends the command, and the
            // chosen file's directory is remembered.
            FileDialogBuilder dialog = services.mwbz.yteg();
            dialog.mend(Strings.sery);
            dialog.menc(projectInfo.PrimaryFilters);
            dialog.menf(ProjectPaths.FindLastProjectDirectory());
            if (!dialog.menh())
            {
                return;
            }
            string fileName = dialog.tkcz.First();
            Settings.Default.LastUsedProjectDirectory = Path.GetDirectoryName(fileName);
            OpenProjectFile(fileName);
        }

        private void OpenProject(string fileName)
        {
            // Wait cursor for the load; it is reset afterwards on every path, including errors.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                LoadProject(fileName);
                // A successful load goes to recentFiles.acw. A ProjectLoadException shows a
                // MessageDialog; any other error passes the file to acx and reports the message.
                recentFiles.acw(fileName);
            }
            catch (ProjectLoadException)
            {
                new MessageDialog(services.mwat).ShowMessage();
            }
            catch (Exception ex)
            {
                recentFiles.acx(fileName);
                MessageBox messageBox = CreateMessageBox();
                messageBox.cljx = string.Format(Strings.sehw, fileName, ex.Message);
                messageBox.cljy = ProductTitle;
                messageBox.cljv = MessageButtons.OK;
                messageBox.cljw = MessageIcon.Error;
                messageBox.ttes();
            }
            this.Cursor = Cursors.Default;
        }

        public void OpenLastOptionsPage(object sender, EventArgs e)
        {
            // Reopens the options dialog on the page stored as LastOptionsSubpage.
            OpenOptions((ChangeKind)Settings.Default.LastOptionsSubpage);
        }

        private void CreatePlotSettings()
        {
            // Built from the stored mapping settings with the project's bands; the integer
            // settings are cast straight to the toolbar's enums.
            FrequencyPlotSettings settings = new FrequencyPlotSettings();
            settings.Bands = project.EndMarker;
            settings.ExpertMode = Settings.Default.ExpertMode;
            settings.MappingOn = Settings.Default.MappingSettingsMappingOn;
            settings.Frequency = Settings.Default.MappingSettingsFrequency;
            settings.Bandwidth = (LoadStage)Settings.Default.MappingSettingsBandwidth;
            settings.Weighting = (SaveStage)Settings.Default.MappingSettingsWeighting;
            plotSettings = settings;
            plotSettings.bcqf(Settings.Default.MappingSettingsRelativeRanges);
            plotSettings.Relative = Settings.Default.MappingSettingsRelative;
            plotSettings.RelativeRangeDb = Settings.Default.MappingSettingsRelativeRangeDb;
            // The toolbar control is hosted in the top tool strip panel.
            toolStripContainer1.TopToolStripPanel.Controls.Add((Control)plotSettings.hudo);
            // Handlers are attached only after the initial values are set, so filling the settings
            // here does not run OnPlotSettingsChanged.
            plotSettings.pkif += new EventHandler(OnPlotSettingsChanged);
            plotSettings.pkig += new EventHandler(OnPlotDisplayChanged);
            plotSettings.pkih += new EventHandler(OnPlotRangeChanged);
            GlobalState.FrequencyPlotSettings = plotSettings;
        }

        private void OnPlotRangeChanged(object sender, EventArgs e)
        {
            RequestCalculation();
        }

        private void OnPlotDisplayChanged(object sender, EventArgs e)
        {
            RequestCalculation();
        }

        private void OnProjectDataLoaded(object sender, EventArgs e)
        {
            RaiseRefreshRequested();
        }

        private void OnProjectChanged(object sender, ProjectStateEventArgs e)
        {
            // Only these stages act: an explicit request opens the object properties, and finished
            // drags, drawings and GUI edits request a calculation; other stages are ignored.
            if (e.efle == ProjectChangedStage.ExplicitShowObjectProperties)
            {
                ShowObjectPropertiesPanel();
            }
            if (e.efle == ProjectChangedStage.FinishedDragging || e.efle == ProjectChangedStage.FromGUI || e.efle == ProjectChangedStage.FinishedDrawing)
            {
                RequestCalculation();
            }
        }

        private void RequestCalculation()
        {
            // Safe to call before InitializeCalculation has set the controller.
            if (calculation != null)
            {
                calculation.nlly();
            }
        }

        private void SaveProject(string fileName)
        {
            // Pending text field edits are committed first so they reach the saved document.
            projectPropertiesView.CommitTextFields();
            ProjectDocument document = new ProjectDocument();
            // The document carries the product string and project version 3.0, the version
            // LoadProject reads back with its binary reader.
            document.miuz("EASEFocusVersion", AlternateTitle);
            document.miuz("EASEFocusProjectVersion", "3.0");
            document.miur(fileName);
            project.Save(document, "Project");
            // Written compressed; after that the path is set, state captured and the title
            // updated.
            document.miur(fileName, ProjectDocument.upqf.Compressed, true);
            project.FilePath = fileName;
            project.CaptureState();
            UpdateTitle();
        }

        private void OnSelectedSourceChanged(object sender, EventArgs e)
        {
            // Handles project.Reloaded: menu states, the logo panel and the input label follow the
            // selected source, and with none the logo and label are cleared.
            changeSystemToolStripMenuItem.Enabled = project.Workspace != null;
            bool isToolWorkspace = project.Workspace is IToolWorkspace;
            // Array presets are offered for tool workspaces and for external sources that are line
            // arrays.
            bool isStyledExternal = project.Workspace is ExternalSoundSource && ((ExternalSoundSource)project.Workspace).IsLinearray;
            arrayPresetsToolStripMenuItem.Enabled = isToolWorkspace | isStyledExternal;
            if (project.Workspace != null)
            {
                OnDeviceInfoChanged(this, project.Workspace.Info);
                OnSourceChanged(project.Workspace, new EventArgs());
                return;
            }
            OnDeviceInfoChanged(this, null);
            toolStripStatusLabelInputVoltage.Visible = false;
        }

        private void OnAudienceZoneChanged(object sender, AudienceZoneChangedEventArgs2 e)
        {
            // Only finished drags, finished drawings and GUI edits count, and only when a profile
            // changed or a profile area was removed; then the plot settings are refilled with the
            // project's nodes.
            if (e.Stage != ProjectChangedStage.FinishedDragging && e.Stage != ProjectChangedStage.FinishedDrawing && e.Stage != ProjectChangedStage.FromGUI)
            {
                return;
            }
            if ((e.ChangedTypes & (AudienceZoneChangedTypes.Profile | AudienceZoneChangedTypes.ProfileAreaRemoved)) == 0)
            {
                return;
            }
            if (plotSettings != null)
            {
                plotSettings.bcqg(project.Nodes);
            }
        }

        private void OnDiagramResized(object sender, FlagWithState e)
        {
            if (plotSettings != null)
            {
                plotSettings.bcqg(project.Nodes);
            }
        }

        private void RaiseRefreshRequested()
        {
            if (RefreshRequested != null)
            {
                RefreshRequested(this, new EventArgs());
            }
        }

        private void OnRedoClick(object sender, EventArgs e)
        {
            // Redo runs only when vypc allows it, and goes through RunUndoRedo.
            if (calculation.vypc)
            {
                RunUndoRedo(new VoidCallback(calculation.nllv));
            }
        }

        private void OnResetLayoutClick(object sender, EventArgs e)
        {
            // The click toggles the reset mark; a second click clears it and does nothing more.
            // With the mark set, declining the restart keeps it, and the reset happens at the next
            // close.
            resetLayoutRequested = !resetLayoutRequested;
            if (!resetLayoutRequested)
            {
                return;
            }
            MessageBox messageBox = CreateMessageBox();
            messageBox.cljx = Strings.seob;
            messageBox.cljy = ProductTitle;
            messageBox.cljv = MessageButtons.YesNo;
            messageBox.cljw = MessageIcon.Information;
            if (messageBox.ttes() != DialogOutcome.Yes)
            {
                return;
            }
            string arguments = string.Empty;
            string[] args = Environment.GetCommandLineArgs();
            // Arguments from index 1 on, skipping the program path, are each quoted and followed
            // by a space: a b and c become "a b" "c" with a trailing space.
            for (int i = 1; i < args.Length; i++)
            {
                arguments = string.Concat(arguments, "\"", args[i], "\" ");
            }
            CancelEventArgs cancelArgs = new CancelEventArgs();
            // The restart follows only when no form cancels the exit, so keeping an unsaved
            // project open at the prompt stops it.
            Application.Exit(cancelArgs);
            if (!cancelArgs.Cancel)
            {
                Process.Start(Application.ExecutablePath, arguments);
            }
        }

        private void OnSaveAsClick(object sender, EventArgs e)
        {
            SaveProjectAs();
        }

        private bool SaveProjectAs()
        {
            // Starts in the last project directory with projectInfo.Author as name; for a saved
            // project it starts in that file's directory, if it still exists, with the name given
            // the projectInfo.Category extension.
            ExportDialog dialog = services.mwby.yvwj();
            dialog.ywfi(ProjectPaths.FindLastProjectDirectory());
            dialog.ywfj(projectInfo.Author);
            dialog.ywfh(Strings.sewk);
            dialog.ywfe(projectInfo.SecondaryFilters);
            if (project != null && project.FilePath != "")
            {
                if (Directory.Exists(Path.GetDirectoryName(project.FilePath)))
                {
                    dialog.ywfi(Path.GetDirectoryName(project.FilePath));
                }
                string fileName = Path.ChangeExtension(project.FilePath, projectInfo.Category);
                dialog.ywfj(Path.GetFileName(fileName));
            }
            // Returns true only after the file is written; a cancelled dialog or a save error
            // returns false, which ConfirmSaveChanges passes on to its caller.
            if (!dialog.ywfk())
            {
                return false;
            }
            try
            {
                SaveProject(dialog.gilx);
                UpdateTitle();
                Settings.Default.LastUsedProjectDirectory = Path.GetDirectoryName(dialog.gilx);
                recentFiles.acw(dialog.gilx);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox messageBox = CreateMessageBox();
                messageBox.cljx = string.Format(Strings.seic, dialog.gilx, ex.Message);
                messageBox.cljy = ProductTitle;
                messageBox.cljw = MessageIcon.Error;
                messageBox.ttes();
            }
            return false;
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            // Saves in place only when the path ends in a dot and projectInfo.Category; an empty
            // path or another extension goes to Save As. Errors are shown, not thrown.
            if (project.FilePath.Length > 0 && project.FilePath.EndsWith("." + projectInfo.Category))
            {
                try
                {
                    SaveProject(project.FilePath);
                }
                catch (Exception ex)
                {
                    MessageBox messageBox = CreateMessageBox();
                    messageBox.cljx = string.Format(Strings.seic, project.FilePath, ex.Message);
                    messageBox.cljy = ProductTitle;
                    messageBox.cljw = MessageIcon.Error;
                    messageBox.ttes();
                }
            }
            else
            {
                OnSaveAsClick(sender, e);
            }
        }

        private void OnScaleToFitClick(object sender, EventArgs e)
        {
            topView.ZoomToFitContent(true);
        }

        private void OnSelectObjectClick(object sender, EventArgs e)
        {
            List<IShapeModel> shapes = project.GetShapes();
            if (shapes.Count == 0)
            {
                return;
            }
            // Cycles through the shapes. With three shapes and none selected, current is −1: Next
            // gives (−1 + 1 + 3) % 3 = 0, the first; Previous sets the step to 0 and gives 2, the
            // last. From the first shape, Previous wraps to (0 − 1 + 3) % 3 = 2.
            int current = shapes.IndexOf(project.Parameters);
            int step = sender == (object)selectNextObjectToolStripMenuItem ? 1 : -1;
            if (current < 0 && step < 0)
            {
                step = 0;
            }
            int next = (current + step + shapes.Count) % shapes.Count;
            project.Attach(this, shapes[next]);
        }

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Color spectrum and limit changes are left to other code.
            if (e.PropertyName.StartsWith("MappingColorSpectrum") || e.PropertyName.StartsWith("MappingLowerLimit") || e.PropertyName.StartsWith("MappingUpperLimit"))
            {
                return;
            }

            // Each listed setting updates its field copy or its view; names not listed are
            // ignored.
            switch (e.PropertyName)
            {
                case "MetricUnits":
                    UnitConverter.UseMetric = Settings.Default.MetricUnits;
                    break;
                case "MappingSettingsResolution":
                    // A new mapping resolution clears the diagram.
                    project.Diagram.Clear();
                    break;
                case "MappingSettingsBandwidth":
                    mappingBandwidth = Settings.Default.MappingSettingsBandwidth;
                    Settings.Default.FrequencyView_BandResolution = mappingBandwidth == 0 ? 1 : 2;
                    break;
                case "MappingSettingsWeighting":
                    mappingWeighting = Settings.Default.MappingSettingsWeighting;
                    break;
                case "MappingSettingsFrequency":
                    mappingFrequency = Settings.Default.MappingSettingsFrequency;
                    break;
                case "CalculationInputSignalType":
                    project.BitmapKind = (LayoutBitmap.LayoutKind)Settings.Default.CalculationInputSignalType;
                    break;
                case "CalculationAccuracy":
                    project.BandPathKind = (Acoustics.PathKind)Settings.Default.CalculationAccuracy;
                    // A new accuracy also clears the top view's copied sound source.
                    topView.ClearCopiedSoundSource();
                    break;
                case "ExpertMode":
                    UpdateExpertMode(true);
                    break;
                case "ShowTopRuler":
                    topView.ShowRuler = Settings.Default.ShowTopRuler;
                    break;
                case "ColorLegendTopviewIsPrimary":
                    ColorSpectrum.IsSelected = Settings.Default.ColorLegendTopviewIsPrimary;
                    RefreshColorLegend();
                    break;
                case "RiggingShowDimensions":
                    riggingView.Refresh();
                    break;
                case "AudienceZone_RotateAroundMiddleInsteadOfFront":
                    AudienceZoneState.eool = Settings.Default.AudienceZone_RotateAroundMiddleInsteadOfFront;
                    break;
                case "LastLowerHeightLimit":
                    LimitRange.DefaultLowerLimit = Settings.Default.LastLowerHeightLimit;
                    break;
                case "LastUpperHeightLimit":
                    LimitRange.DefaultUpperLimit = Settings.Default.LastUpperHeightLimit;
                    break;
                case "MappingSettingsMappingOn":
                    // Turning mapping off also calls distributionView.gswc; in both cases the
                    // color legend is refreshed.
                    if (!Settings.Default.MappingSettingsMappingOn)
                    {
                        distributionView.gswc();
                        topView.RefreshColorLegend();
                        break;
                    }
                    topView.RefreshColorLegend();
                    break;
            }
        }

        /// <summary>
        /// Shows or hides the expert views and menu items
        /// </summary>
        private void UpdateExpertMode(bool storeVisibility)
        {
            // Applies ExpertMode to the toolbar, the project panel and the layout, then to the
            // filter, global filter and time-of-arrival views and their menu items. With
            // storeVisibility, leaving expert mode remembers which views were open and entering it
            // reopens them.
            plotSettings.ExpertMode = Settings.Default.ExpertMode;
            projectPropertiesView.NoiseLevelMode = Settings.Default.ExpertMode;
            project.Layout.dydg = !Settings.Default.ExpertMode;

            if (!Settings.Default.ExpertMode)
            {
                if (storeVisibility)
                {
                    // Remembers whether the filter view was open, meaning not hidden and docked.
                    Settings.Default.ExpertMode_FilterVisible = !filterContent.IsHidden && filterContent.DockPanel != null;
                }
                filterContent.Hide();
                viewToolStripMenuItem.DropDownItems.Remove(viewFilterMenuItem);
            }
            else
            {
                if (!viewToolStripMenuItem.DropDownItems.Contains(viewFilterMenuItem))
                {
                    // Reinserted just above the marker separator so the View menu order is kept.
                    viewToolStripMenuItem.DropDownItems.Insert(viewToolStripMenuItem.DropDownItems.IndexOf(toolStripSeparatorBelowFloatShowHide), viewFilterMenuItem);
                }
                // && binds tighter than ||: the view is shown when storeVisibility, the remembered
                // flag and IsHidden all hold, and also whenever it has no dock panel.
                if (storeVisibility && Settings.Default.ExpertMode_FilterVisible && filterContent.IsHidden || filterContent.DockPanel == null)
                {
                    // The pane's front tab is saved and restored around Show, so the reopened view
                    // does not come to the front.
                    IDockContent activeContent = filterContent.PanelPane != null ? filterContent.PanelPane.ActiveContent : null;
                    filterContent.Show();
                    if (activeContent != null)
                    {
                        filterContent.PanelPane.ActiveContent = activeContent;
                    }
                }
            }

            if (!Settings.Default.ExpertMode)
            {
                if (storeVisibility)
                {
                    Settings.Default.ExpertMode_GlobalFilterVisible = !globalFilterContent.IsHidden && globalFilterContent.DockPanel != null;
                }
                globalFilterContent.Hide();
                viewToolStripMenuItem.DropDownItems.Remove(viewGlobalFilterMenuItem);
            }
            else
            {
                if (!viewToolStripMenuItem.DropDownItems.Contains(viewGlobalFilterMenuItem))
                {
                    viewToolStripMenuItem.DropDownItems.Insert(viewToolStripMenuItem.DropDownItems.IndexOf(toolStripSeparatorBelowFloatShowHide), viewGlobalFilterMenuItem);
                }
                if (storeVisibility && Settings.Default.ExpertMode_GlobalFilterVisible && globalFilterContent.IsHidden || globalFilterContent.DockPanel == null)
                {
                    IDockContent activeContent = globalFilterContent.PanelPane != null ? globalFilterContent.PanelPane.ActiveContent : null;
                    globalFilterContent.Show();
                    if (activeContent != null)
                    {
                        globalFilterContent.PanelPane.ActiveContent = activeContent;
                    }
                }
            }

            if (!Settings.Default.ExpertMode)
            {
                if (storeVisibility)
                {
                    Settings.Default.ExpertMode_TimeOfArrivalVisible = !timeOfArrivalView.IsHidden && timeOfArrivalView.DockPanel != null;
                }
                // In normal mode the time-of-arrival view is hidden only when the remembered flag
                // is set, its View and Export items are removed, and the method ends here.
                if (Settings.Default.ExpertMode_TimeOfArrivalVisible)
                {
                    timeOfArrivalView.Hide();
                }
                viewToolStripMenuItem.DropDownItems.Remove(viewTimeOfArrivalMenuItem);
                exportPictureToolStripMenuItem.DropDownItems.Remove(exportTimeOfArrivalToolStripMenuItem);
                return;
            }

            if (!viewToolStripMenuItem.DropDownItems.Contains(viewTimeOfArrivalMenuItem))
            {
                // Reinserted just after the frequency items in both menus.
                viewToolStripMenuItem.DropDownItems.Insert(viewToolStripMenuItem.DropDownItems.IndexOf(viewFrequencyToolStripMenuItem) + 1, viewTimeOfArrivalMenuItem);
            }
            if (!exportPictureToolStripMenuItem.DropDownItems.Contains(exportTimeOfArrivalToolStripMenuItem))
            {
                exportPictureToolStripMenuItem.DropDownItems.Insert(exportPictureToolStripMenuItem.DropDownItems.IndexOf(exportFrequencyResponseToolStripMenuItem) + 1, exportTimeOfArrivalToolStripMenuItem);
            }
            if (!storeVisibility || !Settings.Default.ExpertMode_TimeOfArrivalVisible)
            {
                return;
            }

            // Reopens the view as a tab beside the frequency response view when it has no pane,
            // keeping the tab that was in front; without one in its own pane, the frequency pane's
            // front tab is used.
            IDockContent active = timeOfArrivalView.PanelPane != null ? timeOfArrivalView.PanelPane.ActiveContent : null;
            if (active == null)
            {
                active = frequencyResponseView.PanelPane != null ? frequencyResponseView.PanelPane.ActiveContent : null;
            }
            if (timeOfArrivalView.PanelPane == null)
            {
                timeOfArrivalView.Show(frequencyResponseView.PanelPane, frequencyResponseView);
            }
            else
            {
                timeOfArrivalView.Show();
            }
            if (active != null)
            {
                timeOfArrivalView.PanelPane.ActiveContent = active;
            }
        }

        private void OnUndoClick(object sender, EventArgs e)
        {
            // Undo runs only when vypd allows it, and goes through RunUndoRedo.
            if (calculation.vypd)
            {
                RunUndoRedo(new VoidCallback(calculation.nllw));
            }
        }

        private void RunUndoRedo(VoidCallback action)
        {
            // The busy window and wait cursor cover the action; the selection is detached first
            // and selected again by its Id afterwards, with Guid.Empty when nothing was selected.
            busyWindow.Show(dockPanel);
            Cursor previousCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            Guid selectedId = project.Parameters == null ? Guid.Empty : project.Parameters.Id;
            project.Attach(this, null);
            action();
            project.Layout.vgnw();
            project.SelectItem(this);
            project.SelectById(selectedId);
            this.Cursor = previousCursor;
            busyWindow.Hide();
        }

        private void OnViewMenuItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            // Rigging and secondary items only flip their setting and let the update methods
            // decide; any other view is shown when hidden or undocked, as a document if it never
            // had a panel, and hidden otherwise.
            if (menuItem.Tag is DockContent)
            {
                if (riggingView.Equals(menuItem.Tag))
                {
                    // The new setting is the opposite of the check mark OnViewMenuOpening set.
                    GuiSettings.Default.RiggingEnabled = !menuItem.Checked;
                    UpdateRiggingVisibility();
                    return;
                }
                if (secondaryPropertiesView.Equals(menuItem.Tag))
                {
                    GuiSettings.Default.SecondaryPropertiesEnabled = !menuItem.Checked;
                    menuItem.Checked = !menuItem.Checked;
                    UpdateSecondaryPropertiesVisibility();
                    return;
                }
                DockContent content = (DockContent)menuItem.Tag;
                if (content.IsHidden || content.DockPanel == null)
                {
                    if (content.DockPanel == null)
                    {
                        content.Show(dockPanel, DockState.Document);
                        return;
                    }
                    content.Show(content.DockPanel);
                    return;
                }
                content.Hide();
            }
        }

        /// <summary>
        /// Updates the view menu and adds all available persistent window layouts
        /// </summary>
        private void OnViewMenuOpening(object sender, EventArgs e)
        {
            if (GuiSettings.Default.SecondaryPropertiesEnabled != secondaryPropertiesToolStripMenuItem.Checked)
            {
                secondaryPropertiesToolStripMenuItem.Checked = GuiSettings.Default.SecondaryPropertiesEnabled;
            }
            // The item shows the base text, with the view's own title in brackets when the two
            // differ.
            if (secondaryPropertiesView.Text == Strings.seta)
            {
                secondaryPropertiesToolStripMenuItem.Text = Strings.seta;
            }
            else
            {
                secondaryPropertiesToolStripMenuItem.Text = Strings.seta + " (" + secondaryPropertiesView.Text + ")";
            }
            resetLayoutToolStripMenuItem.Checked = resetLayoutRequested;

            for (int i = 0; i < viewToolStripMenuItem.DropDownItems.Count; i++)
            {
                ToolStripMenuItem menuItem = viewToolStripMenuItem.DropDownItems[i] as ToolStripMenuItem;
                if (menuItem == null)
                {
                    continue;
                }
                // The rigging item is disabled while dydj does not hold; when enabled it is
                // checked only if the setting is on and the view is shown.
                if (riggingView.Equals(menuItem.Tag))
                {
                    menuItem.Enabled = project != null && project.Layout.dydj;
                    if (menuItem.Enabled)
                    {
                        menuItem.Checked = GuiSettings.Default.RiggingEnabled && (!riggingView.IsHidden && riggingView.DockPanel != null);
                    }
                    else
                    {
                        menuItem.Checked = GuiSettings.Default.RiggingEnabled;
                    }
                }
                else if (!secondaryPropertiesView.Equals(menuItem.Tag) && menuItem.Tag is DockContent)
                {
                    DockContent content = (DockContent)menuItem.Tag;
                    bool hidden = content.IsHidden || content.DockPanel == null;
                    menuItem.Checked = !hidden;
                }
            }

            // Layout items are rebuilt on each opening: the old ones are detached and removed,
            // then one restore, remove and replace item is made per layout name.
            List<string> layoutNames = windowLayouts.uwdk();
            // aao decides whether another layout may be stored.
            storeLayoutToolStripMenuItem.Enabled = !windowLayouts.aao();
            replaceToolStripMenuItem.Enabled = layoutNames.Count > 0;
            toolStripMenuItemLayoutSeparatorEnd.Visible = layoutNames.Count > 0;

            if (restoreLayoutItems != null)
            {
                foreach (ToolStripMenuItem item in restoreLayoutItems)
                {
                    item.Click -= new EventHandler(OnRestoreLayoutClick);
                    viewToolStripMenuItem.DropDownItems.Remove(item);
                    // Mono answers a shortcut with every menu item that ever had one (a removed
                    // item keeps its place under the View menu): without its shortcut, the old
                    // item no longer takes Shift+F1 ... from the one that replaces it.
                    item.ShortcutKeys = Keys.None;
                }
            }
            if (removeLayoutItems != null)
            {
                foreach (ToolStripMenuItem item in removeLayoutItems)
                {
                    item.Click -= new EventHandler(OnRemoveLayoutClick);
                }
            }
            if (replaceLayoutItems != null)
            {
                foreach (ToolStripMenuItem item in replaceLayoutItems)
                {
                    item.Click -= new EventHandler(OnReplaceLayoutClick);
                }
            }

            restoreLayoutItems = new List<ToolStripMenuItem>();
            removeLayoutItems = new List<ToolStripMenuItem>();
            replaceLayoutItems = new List<ToolStripMenuItem>();

            foreach (string layoutName in layoutNames)
            {
                // The layout named by Strings.sewd is listed only in expert mode.
                if (layoutName != Strings.sewd || Settings.Default.ExpertMode)
                {
                    int slot = windowLayouts.aal(layoutName);
                    // Slots below 10 get an ampersand so their digit is the menu accelerator: slot
                    // 3 of a layout named Stage reads "&3 Stage".
                    string itemText = (slot < 10 ? "&" : "") + slot.ToString() + " " + layoutName;

                    ToolStripMenuItem restoreItem = new ToolStripMenuItem(itemText);
                    restoreItem.Tag = windowLayouts.aam(layoutName);
                    // Slots up to 12 get Shift with the matching function key: slot 1 is Shift+F1,
                    // slot 12 Shift+F12.
                    if (slot <= 12)
                    {
                        restoreItem.ShortcutKeys = Keys.Shift | (Keys)((int)Keys.F1 - 1 + slot);
                    }
                    restoreItem.Click += new EventHandler(OnRestoreLayoutClick);
                    restoreLayoutItems.Add(restoreItem);
                    // Restore items go just above the layout end separator; remove and replace
                    // items go into their submenus below.
                    viewToolStripMenuItem.DropDownItems.Insert(viewToolStripMenuItem.DropDownItems.IndexOf(toolStripMenuItemLayoutSeparatorEnd), restoreItem);

                    ToolStripMenuItem removeItem = new ToolStripMenuItem(itemText);
                    removeItem.Tag = layoutName;
                    removeItem.Click += new EventHandler(OnRemoveLayoutClick);
                    removeLayoutItems.Add(removeItem);

                    ToolStripMenuItem replaceItem = new ToolStripMenuItem(itemText);
                    replaceItem.Tag = layoutName;
                    replaceItem.Click += new EventHandler(OnReplaceLayoutClick);
                    replaceLayoutItems.Add(replaceItem);
                }
            }

            removeWindowLayoutToolStripMenuItem.DropDownItems.Clear();
            removeWindowLayoutToolStripMenuItem.DropDownItems.AddRange(removeLayoutItems.ToArray());
            removeWindowLayoutToolStripMenuItem.Enabled = removeWindowLayoutToolStripMenuItem.DropDownItems.Count > 0;

            replaceToolStripMenuItem.DropDownItems.Clear();
            replaceToolStripMenuItem.DropDownItems.AddRange(replaceLayoutItems.ToArray());
            replaceToolStripMenuItem.Enabled = replaceToolStripMenuItem.DropDownItems.Count > 0;

            // Visible only when at least one restore item was added, which can differ from the
            // name count when the expert-only layout is skipped.
            toolStripMenuItemLayoutSeparatorEnd.Visible = restoreLayoutItems.Count > 0;
        }

        /// <summary>
        /// Replaces a stored window layout with the current one
        /// </summary>
        private void OnReplaceLayoutClick(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem != null && menuItem.Tag is string && (string)menuItem.Tag != "")
            {
                string layoutName = (string)menuItem.Tag;
                string storedLayout = windowLayouts.aam(layoutName);
                WindowLayoutSaveForm form = new WindowLayoutSaveForm() { Font = projectInfo.Font };
                // The dialog shows the stored layout, name and slot; the layout captured here is
                // stored under the entered name, and a negative result reports an invalid or
                // existing name.
                string currentLayout = dockPanel.iqpy();
                form.SetLayoutWithSlot(storedLayout, layoutName, windowLayouts.aal(layoutName));
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                if (windowLayouts.uwdk(layoutName, form.EnteredName, currentLayout) < 0)
                {
                    MessageBox messageBox = CreateMessageBox();
                    messageBox.cljx = "Error while saving the current Window Layout. Invalid or already existing name.";
                    messageBox.cljw = MessageIcon.Error;
                    messageBox.ttes();
                }
            }
        }

        /// <summary>
        /// Deletes the selected window layout
        /// </summary>
        private void OnRemoveLayoutClick(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            // Ignores senders without a non-empty string tag.
            if (menuItem == null || !(menuItem.Tag is string) || (string)menuItem.Tag == "")
            {
                return;
            }
            MessageBox messageBox = CreateMessageBox();
            messageBox.cljx = string.Format(Strings.sewh, menuItem.Tag);
            messageBox.cljy = ProductTitle;
            messageBox.cljv = MessageButtons.YesNo;
            // The layout is deleted only after a Yes.
            if (messageBox.ttes() == DialogOutcome.Yes)
            {
                windowLayouts.uwdk((string)menuItem.Tag);
            }
        }

        private void OnAutoSplayClick(object sender, EventArgs e)
        {
            // Runs only for a selected workspace item that has a section; the presenter gets the
            // project, its paths, its canvas and services.mwax.
            if (project.Parameters is IWorkspaceItem)
            {
                IWorkspaceItem source = project.Parameters as IWorkspaceItem;
                OptionalValue<IPathCollection> paths = FindPathCollection(source);
                if (paths.mypj)
                {
                    new BeamSteeringPresenter(project, paths.mypi, source.Canvas, services.mwax).UpdateView();
                }
            }
        }

        /// <summary>
        /// Restores a persistent window layout
        /// </summary>
        private void OnRestoreLayoutClick(object sender, EventArgs e)
        {
            busyWindow.Show(dockPanel);
            Cursor previousCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem != null && menuItem.Tag is string && (string)menuItem.Tag != "")
            {
                // The dock state handler is detached while the layout is applied, so views hidden
                // by it do not switch the secondary setting off; visibility is then recomputed
                // from the settings.
                secondaryPropertiesView.DockStateChanged -= new EventHandler(OnSecondaryPropertiesDockStateChanged);
                dockPanel.iqpy((string)menuItem.Tag, new DeserializeDockContent(GetDockContent));
                secondaryPropertiesView.DockStateChanged += new EventHandler(OnSecondaryPropertiesDockStateChanged);
                UpdateSecondaryPropertiesVisibility();
                UpdateRiggingVisibility();
            }
            // Runs even for an unusable tag, so expert-only views follow the mode after any
            // restore attempt.
            UpdateExpertMode(false);
            busyWindow.Hide();
            this.Cursor = previousCursor;
        }

        private void OnSaveLayoutsToFileClick(object sender, EventArgs e)
        {
            if (windowLayoutsInTextdateiSpeichernFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Writes the raw WindowLayouts setting as the file's text.
                StreamWriter writer = new StreamWriter(windowLayoutsInTextdateiSpeichernFileDialog.FileName);
                writer.Write(Settings.Default.WindowLayouts);
                writer.Close();
            }
        }

        private void ShowMouseLevel(bool visible, string text)
        {
            // Text is replaced only when shown; hiding keeps the last text.
            if (visible)
            {
                toolStripStatusLabelMouseSPL.Text = text;
            }
            toolStripStatusLabelMouseSPL.Visible = visible;
        }

        public void RefreshTopView()
        {
            if (projectPropertiesView != null)
            {
                projectPropertiesView.CommitTextFields();
            }
        }

        private void OnEditMenuClosed(object sender, EventArgs e)
        {
            // Both are enabled again on close so their shortcuts keep working, since a disabled
            // menu item does not take its shortcut; OnUndoClick and OnRedoClick check vypd and
            // vypc themselves.
            redoToolStripMenuItem.Enabled = true;
            undoToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Stores the current window layout under a new name
        /// </summary>
        private void OnStoreLayoutClick(object sender, EventArgs e)
        {
            // Does nothing while aao holds; a nonzero result from storing shows the Strings.seht
            // message.
            if (!windowLayouts.aao())
            {
                WindowLayoutSaveForm form = new WindowLayoutSaveForm() { Font = projectInfo.Font };
                string currentLayout = dockPanel.iqpy();
                form.SetLayout("", "");
                if (form.ShowDialog(this) == DialogResult.OK && windowLayouts.uwdk(form.EnteredName, currentLayout) != 0)
                {
                    MessageBox messageBox = CreateMessageBox();
                    messageBox.cljx = Strings.seht;
                    messageBox.ttes();
                }
            }
        }

        private void OnExportPictureOpening(object sender, EventArgs e)
        {
            // The filter items are visible only in expert mode.
            exportFilterToolStripMenuItem.Visible = Settings.Default.ExpertMode;
            exportGlobalFilterToolStripMenuItem.Visible = Settings.Default.ExpertMode;
            foreach (ToolStripItem item in exportPictureToolStripMenuItem.DropDownItems)
            {
                if (item is ToolStripMenuItem)
                {
                    IImageSource imageSource = item.Tag as IImageSource;
                    DockContent content = item.Tag as DockContent;
                    // An item is enabled only if its tag is an image source with an image and also
                    // a visible dock content; the side-view item is then decided separately.
                    item.Enabled = imageSource != null && imageSource.HasImage() && content != null && !content.IsHidden;
                }
            }
            UpdateSideViewExportItem();
        }

        private void UpdateSideViewExportItem()
        {
            foreach (ToolStripItem item in exportPictureToolStripMenuItem.DropDownItems)
            {
                if (item is ToolStripMenuItem && item.Tag == (object)sideView)
                {
                    // The side-view item depends only on a selection in services.mwar.
                    item.Enabled = services.mwar.Value != null;
                }
            }
        }

        private void OnExportPictureClick(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem != null)
            {
                // Views that supply an image go through SaveImage; the side view saves through
                // services.mwas instead.
                IImageSource imageSource = menuItem.Tag as IImageSource;
                if (imageSource != null && imageSource.HasImage())
                {
                    SaveImage(imageSource.GetImage());
                    return;
                }
                if (menuItem.Tag == (object)sideView)
                {
                    services.mwas.SaveToFile();
                }
            }
        }

        /// <summary>
        /// Saves the bitmap with watermark to a file selected by the user and opens it
        /// </summary>
        private void SaveImage(Bitmap bitmap)
        {
            // The watermark is drawn before the dialog, so the bitmap carries it even when the
            // user cancels.
            DrawWatermark(bitmap);
            exportImageFileDialog.Filter = Strings.senx;
            exportImageFileDialog.Title = Strings.sewj;
            if (exportImageFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            ImageFormat format = ImageFormat.Bmp;
            // The format comes from the extension, compared case-sensitively; any other extension
            // falls back to the filter index, 2 to 5 for GIF, JPEG, PNG and TIFF and BMP
            // otherwise, so shot.PNG uses the filter index.
            switch (exportImageFileDialog.FileName.Substring(exportImageFileDialog.FileName.LastIndexOf('.')))
            {
                case ".bmp":
                    format = ImageFormat.Bmp;
                    break;
                case ".gif":
                    format = ImageFormat.Gif;
                    break;
                case ".jpg":
                    format = ImageFormat.Jpeg;
                    break;
                case ".jpeg":
                    format = ImageFormat.Jpeg;
                    break;
                case ".png":
                    format = ImageFormat.Png;
                    break;
                case ".tif":
                    format = ImageFormat.Tiff;
                    break;
                case ".tiff":
                    format = ImageFormat.Tiff;
                    break;
                default:
                    switch (exportImageFileDialog.FilterIndex)
                    {
                        case 2:
                            format = ImageFormat.Gif;
                            break;
                        case 3:
                            format = ImageFormat.Jpeg;
                            break;
                        case 4:
                            format = ImageFormat.Png;
                            break;
                        case 5:
                            format = ImageFormat.Tiff;
                            break;
                    }
                    break;
            }
            bitmap.Save(exportImageFileDialog.FileName, format);
            // The saved file is opened with its associated program; a failure only shows a
            // message.
            try
            {
                Process.Start(exportImageFileDialog.FileName);
            }
            catch
            {
                MessageBox messageBox = CreateMessageBox();
                messageBox.cljx = string.Format(Strings.sesl, exportImageFileDialog.FileName);
                messageBox.cljy = ProductTitle;
                messageBox.ttes();
            }
        }

        private void OnExportXldClick(object sender, EventArgs e)
        {
            services.mwdr.Submit(project);
        }

        /// <summary>
        /// Creates a report document of the project and opens it
        /// </summary>
        private void OnCreateReportClick(object sender, EventArgs e)
        {
            // Its constructor argument is whether services.mwak holds a value; cancelling ends the
            // command.
            ExportOptionsDialog optionsDialog = new ExportOptionsDialog(services.mwak.Value != null);
            optionsDialog.Font = projectInfo.Font;
            if (optionsDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            S4.Report.ReportDocument document = new S4.Report.ReportDocument();
            ExportDialog dialog = services.mwby.yvwj();
            dialog.ywfh(Strings.sewl);
            DateTime now = DateTime.Now;
            string timeStamp;
            // The optional stamp is a space, then four-digit year, month and day joined by
            // hyphens, a space, then hour and minute joined by a hyphen, appended to
            // project.Version.
            if (optionsDialog.vvav.cxrj)
            {
                timeStamp = string.Format(" {0}-{1}-{2} {3}-{4}", now.Year.ToString("0000"), now.Month.ToString("00"), now.Day.ToString("00"), now.Hour.ToString("00"), now.Minute.ToString("00"));
            }
            else
            {
                timeStamp = "";
            }
            string fileName = string.Concat(project.Version, timeStamp);
            dialog.ywfj(fileName);
            List<FileFilter> filters = new List<FileFilter>();
            // HTML and DOCX sections are left out of the file filters, though a typed .html or
            // .docx name still selects those formats below.
            foreach (ReportSection2 section in document.skwq)
            {
                if (section.Format != ReportFormat.Html && section.Format != ReportFormat.Docx)
                {
                    filters.Add(new FileFilter(section.Extension, section.nqbv));
                }
            }
            dialog.ywfe(filters);
            if (dialog.ywfk())
            {
                string reportFile = dialog.gilx;
                ReportSection2 format = new ReportSection2(ReportFormat.Pdf);
                // The format follows the extension in lowercase; anything but .rtf, .html or .docx
                // is written as PDF.
                if (PathExtensions.ornu(reportFile, true).ToLowerInvariant() == ".rtf")
                {
                    format = new ReportSection2(ReportFormat.Rtf);
                }
                if (PathExtensions.ornu(reportFile, true).ToLowerInvariant() == ".html")
                {
                    format = new ReportSection2(ReportFormat.Html);
                }
                if (PathExtensions.ornu(reportFile, true).ToLowerInvariant() == ".docx")
                {
                    format = new ReportSection2(ReportFormat.Docx);
                }
                List<string> excludedSections = new List<string>();
                // Unticked options remove their sections by name; audience zones go only when both
                // cxrl and cxrm are off.
                if (!optionsDialog.vvav.cxrq)
                {
                    excludedSections.Add("Receiver");
                }
                if (!optionsDialog.vvav.cxrl && !optionsDialog.vvav.cxrm)
                {
                    excludedSections.Add("AudienceZones");
                }
                if (!optionsDialog.vvav.cxrk)
                {
                    excludedSections.Add("SideView");
                }
                // Report styling: 9-point body, caption and title text and single header borders,
                // with the other fields set to the values shown.
                ReportSettings settings = ReportSettings.jokv();
                settings.layp.cebz = false;
                settings.layq = 0;
                settings.layp.CellStyles[S4.Report.ReportModel.CellType.Header].khip = BorderStyle2.Single;
                settings.layp.TextStyles[S4.Report.ReportModel.TextType.Body].awxy = 9;
                settings.layp.TextStyles[S4.Report.ReportModel.TextType.Caption].awxy = 9;
                settings.layp.TextStyles[S4.Report.ReportModel.TextType.Title].awxy = 9;
                settings.layp.fftp = 0;
                string date = DateTime.Now.ToString("d", Thread.CurrentThread.CurrentUICulture);
                // The project name is the part after the last backslash of the path, or
                // projectInfo.Author when unsaved; the left header reads date, an optional "- name
                // " part and the project name.
                string projectName = string.IsNullOrEmpty(project.FilePath) ? projectInfo.Author : project.FilePath.Split(new char[] { '\\' }).Last();
                string modelName = string.IsNullOrEmpty(project.Name) ? "" : string.Format("- {0} ", project.Name);
                ReportHeader leftHeader = new ReportHeader(string.Format("{0} {1}- {2}", date, modelName, projectName));
                settings.layp.fsbi.aagy = leftHeader;
                ReportHeader rightHeader = new ReportHeader(ReportAlignment.Left);
                settings.layp.fsbi.aagz = rightHeader;
                ReportHeader footer = new ReportHeader(string.Format("{0} - Version {1}", projectInfo.Description, projectInfo.Country));
                settings.layp.fsbj.aagx = footer;
                // The report is written and then opened; failing to open it only shows a message.
                document.aiel(reportFile, format, excludedSections, (ReportSection)new SoundSourceReport(project, distributionView, topView, frequencyResponseView, services), settings, new ReportImage(new Bitmap(1, 1), 1f, "title", new List<string>()));
                try
                {
                    Process.Start(reportFile);
                }
                catch
                {
                    MessageBox messageBox = CreateMessageBox();
                    messageBox.cljx = string.Format(Strings.seld, reportFile);
                    messageBox.cljy = ProductTitle;
                    messageBox.ttes();
                }
            }
        }

        private void OnMoveOriginClick(object sender, EventArgs e)
        {
            ShowMoveOrigin(CoordinateConverter.dkff, CoordinateConverter.dkfg);
        }

        private void OnShowPropertiesClick(object sender, EventArgs e)
        {
            ShowObjectPropertiesPanel();
        }

        private void OnHelpIndexClick(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void OnWebsiteClick(object sender, EventArgs e)
        {
            try
            {
                // Opens projectInfo.Address through the shell; a failure shows a warning naming
                // it.
                Process.Start(projectInfo.Address);
            }
            catch
            {
                MessageBox messageBox = CreateMessageBox();
                messageBox.cljx = string.Format(Strings.seil, projectInfo.Address);
                messageBox.cljy = ProductTitle;
                messageBox.cljw = MessageIcon.Warning;
                messageBox.ttes();
            }
        }

        private void OnShown(object sender, EventArgs e)
        {
            // Runs once the window is visible: a command-line project opens first, then vype is
            // cleared and the splash closed.
            OpenFileFromCommandLine();
            calculation.vype = false;
            if (Splash != null && Splash.Visible)
            {
                Splash.gjnj();
            }
            // Paired with projectInfo.Open in the constructor.
            projectInfo.Close();
        }

        private void OnArrayPresetsOpening(object sender, EventArgs e)
        {
            // Items after the preset separator are removed along with their handlers, so each
            // opening starts from the fixed entries.
            int separatorIndex = arrayPresetsToolStripMenuItem.DropDownItems.IndexOf(toolStripMenuItemSeparatorGLLPresets);
            while (arrayPresetsToolStripMenuItem.DropDownItems.Count > separatorIndex + 1)
            {
                arrayPresetsToolStripMenuItem.DropDownItems[separatorIndex + 1].Click -= new EventHandler(OnPresetItemClick);
                arrayPresetsToolStripMenuItem.DropDownItems.RemoveAt(separatorIndex + 1);
            }
            toolStripMenuItemSeparatorGLLPresets.Visible = false;
            if (project.Workspace == null)
            {
                return;
            }
            // Presets exist only for sources whose Info is a CredentialTile; each preset's key
            // becomes the item tag and its value the item text.
            CredentialTile tile = project.Workspace.Info as CredentialTile;
            if (tile == null)
            {
                return;
            }
            toolStripMenuItemSeparatorGLLPresets.Visible = tile.Presets.Count > 0;
            foreach (KeyValuePair<string, string> preset in tile.Presets)
            {
                ToolStripMenuItem presetItem = new ToolStripMenuItem();
                presetItem.Click += new EventHandler(OnPresetItemClick);
                presetItem.Tag = preset.Key;
                presetItem.Text = preset.Value;
                arrayPresetsToolStripMenuItem.DropDownItems.Add(presetItem);
            }
        }

        private void OnPresetItemClick(object sender, EventArgs e)
        {
            // Loads the preset key into the selected workspace when it is a tool workspace; other
            // sources ignore the click.
            if (project.Workspace != null)
            {
                IToolWorkspace workspace = project.Workspace as IToolWorkspace;
                if (workspace != null)
                {
                    workspace.Load(((ToolStripMenuItem)sender).Tag.ToString());
                }
            }
        }

        private void OnAboutSystemClick(object sender, EventArgs e)
        {
            // With system info in the logo panel the system's about dialog opens, otherwise the
            // program's; clicking the logo panel runs this same handler.
            if (_panelLogo.ulep != null)
            {
                AboutSystemDialog systemDialog = new AboutSystemDialog(projectInfo);
                systemDialog.tcew(_panelLogo.ulep);
                systemDialog.ShowDialog(this);
                return;
            }
            AboutDialog dialog = new AboutDialog();
            dialog.ShowDialog(this);
        }

        private void OnHelpMenuOpening(object sender, EventArgs e)
        {
            // Without system info the system entry and its separator are removed; with it they are
            // reinserted above the program's about entry, and the text is refreshed on every
            // opening.
            if (_panelLogo.ulep == null)
            {
                helpToolStripMenuItem.DropDownItems.Remove(aboutSYSTEMNAMEToolStripMenuItem);
                helpToolStripMenuItem.DropDownItems.Remove(aboutSystemSeparator);
                return;
            }
            aboutSYSTEMNAMEToolStripMenuItem.Text = string.Format(Strings.seuq, _panelLogo.ulep.Title, _panelLogo.ulep.Description);
            if (helpToolStripMenuItem.DropDownItems.Contains(aboutSYSTEMNAMEToolStripMenuItem))
            {
                return;
            }
            int index = helpToolStripMenuItem.DropDownItems.IndexOf(aboutEASEFocus2ToolStripMenuItem);
            helpToolStripMenuItem.DropDownItems.Insert(index, aboutSYSTEMNAMEToolStripMenuItem);
            helpToolStripMenuItem.DropDownItems.Insert(index + 1, aboutSystemSeparator);
        }

        private void OnColorLegendPriorityClick(object sender, EventArgs e)
        {
            // Only the setting is toggled; OnSettingsPropertyChanged updates the spectrum and the
            // legend.
            Settings.Default.ColorLegendTopviewIsPrimary = !Settings.Default.ColorLegendTopviewIsPrimary;
        }

        private void OnProjectPropertiesClick(object sender, EventArgs e)
        {
            projectPropertiesView.Show();
        }

        private void OnDefaultThemeClick(object sender, EventArgs e)
        {
            // Stores the choice, keeps the two items exclusive, removes the application skin and
            // selects the color set at projectInfo.LegacyIndex.
            Settings.Default.DarkThemeEnabled = false;
            defaultThemeToolStripMenuItem.Checked = true;
            darkThemeToolStripMenuItem.Checked = false;
            SkinSoft.VisualStyler.VisualStyler.RemoveApplicationSkin();
            visualStyler1.Refresh();
            ThemeManager.ColorStore.jran(ThemeManager.ColorStore.jram().ToArray()[projectInfo.LegacyIndex]);
        }

        private void OnDarkThemeClick(object sender, EventArgs e)
        {
            // Restores the skin and selects the color set at index 1, so the list needs at least
            // two entries.
            Settings.Default.DarkThemeEnabled = true;
            defaultThemeToolStripMenuItem.Checked = false;
            darkThemeToolStripMenuItem.Checked = true;
            SkinSoft.VisualStyler.VisualStyler.RestoreApplicationSkin();
            visualStyler1.Refresh();
            ThemeManager.ColorStore.jran(ThemeManager.ColorStore.jram().ToArray()[1]);
        }

        private void OnThemeChanged()
        {
            // Repaints the form whenever the active theme raises laxy.
            this.Invalidate();
        }

        private void OnSignUpForNewsClick(object sender, EventArgs e)
        {
            projectInfo.Reset();
        }

        public static void ResetSharedState()
        {
            // Clears the static callbacks and options source, so a later window starts without
            // handlers from this one.
            CalculationRequested = null;
            optionsClosedCallback = null;
            optionsSource = null;
        }

        private void OnMoveActiveSourcesClick(object sender, EventArgs e)
        {
            services.mwbv.GetState().Show();
        }

        private void OnManageSystemDefinitionsClick(object sender, EventArgs e)
        {
            // The session from services.mwcd is committed and disposed at once.
            using (ISession session = services.mwcd.OpenSession())
            {
                session.Commit();
            }
        }

        private void OnStartFilterOptimizerClick(object sender, EventArgs e)
        {
            // The item is hidden, so only its shortcut starts it. A shortcut runs before its key's
            // message is dispatched, and Mono's message loop hands an error on to
            // Application.ThreadException (which shows it) only from a dispatched message, such as
            // a click: the error is handed on here, so that the refusal is shown and the window stays.
            try
            {
                services.mwdl.snwe().snjv();
            }
            catch (Exception error)
            {
                Application.OnThreadException(error);
            }
        }

        private void OnShowProjectStatusClick(object sender, EventArgs e)
        {
            services.mwdi.CreateFinalizer(project).Finish();
        }

        public LogoPanel GetLogoPanel()
        {
            return _panelLogo;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container along with the form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu tree, status strip, dock panel and logo panel, wires each menu item to
        /// its handler and attaches the form's Load, Shown, FormClosing and FormClosed handlers.
        /// Hidden items with shortcut keys still act from the keyboard.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainWindow));
            DockPanelSkin dockPanelSkin1 = new DockPanelSkin();
            AutoHideStripSkin autoHideStripSkin1 = new AutoHideStripSkin();
            DockPanelGradient dockPanelGradient1 = new DockPanelGradient();
            TabGradient tabGradient1 = new TabGradient();
            DockPaneStripSkin dockPaneStripSkin1 = new DockPaneStripSkin();
            DockPaneStripGradient dockPaneStripGradient1 = new DockPaneStripGradient();
            TabGradient tabGradient2 = new TabGradient();
            DockPanelGradient dockPanelGradient2 = new DockPanelGradient();
            TabGradient tabGradient3 = new TabGradient();
            DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new DockPaneStripToolWindowGradient();
            TabGradient tabGradient4 = new TabGradient();
            TabGradient tabGradient5 = new TabGradient();
            DockPanelGradient dockPanelGradient3 = new DockPanelGradient();
            TabGradient tabGradient6 = new TabGradient();
            TabGradient tabGradient7 = new TabGradient();
            this.toolStripContainer1 = new ToolStripContainer();
            this.dockPanel = new DockPanelHost();
            this._statusStrip = new StatusStrip();
            this.toolStripStatusLabelMouseSPL = new ToolStripStatusLabel();
            this.toolStripStatusLabelLeft = new ToolStripStatusLabel();
            this.toolStripStatusLabelInputVoltage = new ToolStripStatusLabel();
            this._toolStripStatusLabelMessagesToolbarViewSeparator = new ToolStripStatusLabel();
            this.menuStripMainMenu = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.newProjectToolStripMenuItem = new ToolStripMenuItem();
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.saveasToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.projectPropertiesMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.exportPictureToolStripMenuItem = new ToolStripMenuItem();
            this.exportTopViewToolStripMenuItem = new ToolStripMenuItem();
            this.exportSideViewToolStripMenuItem = new ToolStripMenuItem();
            this.exportRiggingViewToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.exportLevelViewToolStripMenuItem = new ToolStripMenuItem();
            this.exportFrequencyResponseToolStripMenuItem = new ToolStripMenuItem();
            this.exportTimeOfArrivalToolStripMenuItem = new ToolStripMenuItem();
            this.exportDistributionGraphToolStripMenuItem = new ToolStripMenuItem();
            this.exportFilterToolStripMenuItem = new ToolStripMenuItem();
            this.exportGlobalFilterToolStripMenuItem = new ToolStripMenuItem();
            this.createReportMenuItem = new ToolStripMenuItem();
            this.exportXldMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.toolStripMenuItemManageSystemDefinitions = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.optionsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripSeparator();
            this.recentFilesToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem10 = new ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.changeSystemToolStripMenuItem = new ToolStripMenuItem();
            this.importSystemDefinitionFileToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem5 = new ToolStripSeparator();
            this.addLinearrayToolStripMenuItem = new ToolStripMenuItem();
            this.moveActiveSourcesToolStripMenuItem = new ToolStripMenuItem();
            this.transmitFIRToLakeControllerToolStripMenuItem = new ToolStripMenuItem();
            this.transmitVirtualEQFIRToArminiaToolStripMenuItem = new ToolStripMenuItem();
            this.snapSoundSourceToUpperHeightLimit = new ToolStripMenuItem();
            this.snapSoundSourceToLowerHeightLimit = new ToolStripMenuItem();
            this.arrayPresetsToolStripMenuItem = new ToolStripMenuItem();
            this.autoSplayToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem9 = new ToolStripSeparator();
            this.jArrayToolStripMenuItem = new ToolStripMenuItem();
            this.linedToolStripMenuItem = new ToolStripMenuItem();
            this.curvedToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItemSeparatorGLLPresets = new ToolStripSeparator();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.moveOriginToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem8 = new ToolStripSeparator();
            this.undoToolStripMenuItem = new ToolStripMenuItem();
            this.redoToolStripMenuItem = new ToolStripMenuItem();
            this.propertieshiddenToolStripMenuItem = new ToolStripMenuItem();
            this.colorLegendPriorityToolStripMenuItem = new ToolStripMenuItem();
            this.viewToolStripMenuItem = new ToolStripMenuItem();
            this.scaleToFitToolStripMenuItem = new ToolStripMenuItem();
            this.selectNextObjectToolStripMenuItem = new ToolStripMenuItem();
            this.selectPreviousObjectToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem7 = new ToolStripSeparator();
            this.viewProjectPropertiesToolStripMenuItem = new ToolStripMenuItem();
            this.viewAudienceZonePropertiesToolStripMenuItem = new ToolStripMenuItem();
            this.secondaryPropertiesToolStripMenuItem = new ToolStripMenuItem();
            this.viewRiggingToolStripMenuItem = new ToolStripMenuItem();
            this.viewLevelToolStripMenuItem = new ToolStripMenuItem();
            this.viewFrequencyToolStripMenuItem = new ToolStripMenuItem();
            this.viewTimeOfArrivalMenuItem = new ToolStripMenuItem();
            this.viewDistributionGraphToolStripMenuItem = new ToolStripMenuItem();
            this.viewFilterMenuItem = new ToolStripMenuItem();
            this.viewGlobalFilterMenuItem = new ToolStripMenuItem();
            this.toolStripSeparatorBelowFloatShowHide = new ToolStripSeparator();
            this.toolStripMenuItemLayoutSeparatorEnd = new ToolStripSeparator();
            this.removeWindowLayoutToolStripMenuItem = new ToolStripMenuItem();
            this.replaceToolStripMenuItem = new ToolStripMenuItem();
            this.storeLayoutToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem11 = new ToolStripSeparator();
            this.resetLayoutToolStripMenuItem = new ToolStripMenuItem();
            this.windowLayoutsInEineTextdateiSpeichernToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItemSelectColorTheme = new ToolStripMenuItem();
            this.defaultThemeToolStripMenuItem = new ToolStripMenuItem();
            this.darkThemeToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.indexToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.easeFocusWebsiteToolStripMenuItem = new ToolStripMenuItem();
            this.signUpForNewsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.aboutSYSTEMNAMEToolStripMenuItem = new ToolStripMenuItem();
            this.aboutSystemSeparator = new ToolStripSeparator();
            this.aboutEASEFocus2ToolStripMenuItem = new ToolStripMenuItem();
            this.windowLayoutsInTextdateiSpeichernFileDialog = new SaveFileDialog();
            this.exportImageFileDialog = new SaveFileDialog();
            this.toolTip1 = new ToolTip(this.components);
            this.toolStripMenuItemStartLinearryFilterOptimizer = new ToolStripMenuItem();
            this.toolStripMenuItemShowProjectStatus = new ToolStripMenuItem();
            this.visualStyler1 = new SkinSoft.VisualStyler.VisualStyler(this.components);
            this._panelLogo = new LogoPanel();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this._statusStrip.SuspendLayout();
            this.menuStripMainMenu.SuspendLayout();
            ((ISupportInitialize)this.visualStyler1).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.dockPanel);
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            this.toolStripContainer1.Name = "toolStripContainer1";
            // 
            // dockPanel
            // 
            this.dockPanel.ActiveAutoHideContent = null;
            resources.ApplyResources(this.dockPanel, "dockPanel");
            this.dockPanel.DockBackColor = SystemColors.Control;
            this.dockPanel.DockLeftPortion = 290D;
            this.dockPanel.DockRightPortion = 200D;
            this.dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            this.dockPanel.Name = "dockPanel";
            this.dockPanel.Theme = new PlainTheme(new DockPaneStripFactory());
            dockPanelGradient1.EndColor = SystemColors.ControlLight;
            dockPanelGradient1.StartColor = SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = SystemColors.Control;
            tabGradient1.StartColor = SystemColors.Control;
            tabGradient1.TextColor = SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = SystemColors.ControlLightLight;
            tabGradient2.StartColor = SystemColors.ControlLightLight;
            tabGradient2.TextColor = SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = SystemColors.Control;
            dockPanelGradient2.StartColor = SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = SystemColors.ControlLight;
            tabGradient3.StartColor = SystemColors.ControlLight;
            tabGradient3.TextColor = SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            tabGradient4.EndColor = SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = LinearGradientMode.Vertical;
            tabGradient4.StartColor = SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = SystemColors.Control;
            tabGradient5.StartColor = SystemColors.Control;
            tabGradient5.TextColor = SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = SystemColors.ControlLight;
            dockPanelGradient3.StartColor = SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = SystemColors.GradientInactiveCaption;
            tabGradient6.LinearGradientMode = LinearGradientMode.Vertical;
            tabGradient6.StartColor = SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = Color.Transparent;
            tabGradient7.StartColor = Color.Transparent;
            tabGradient7.TextColor = SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            // DockPanelSuite 3 keeps the panel's skin in its theme (DockPanel.Skin is always null).
            this.dockPanel.Theme.Skin.AutoHideStripSkin = dockPanelSkin1.AutoHideStripSkin;
            this.dockPanel.Theme.Skin.DockPaneStripSkin = dockPanelSkin1.DockPaneStripSkin;
            // 
            // _statusStrip
            // 
            resources.ApplyResources(this._statusStrip, "_statusStrip");
            this._statusStrip.Items.AddRange(new ToolStripItem[] {
                this.toolStripStatusLabelMouseSPL,
                this.toolStripStatusLabelLeft,
                this.toolStripStatusLabelInputVoltage,
                this._toolStripStatusLabelMessagesToolbarViewSeparator});
            this._statusStrip.Name = "_statusStrip";
            // 
            // toolStripStatusLabelMouseSPL
            // 
            this.toolStripStatusLabelMouseSPL.Name = "toolStripStatusLabelMouseSPL";
            resources.ApplyResources(this.toolStripStatusLabelMouseSPL, "toolStripStatusLabelMouseSPL");
            // 
            // toolStripStatusLabelLeft
            // 
            this.toolStripStatusLabelLeft.Name = "toolStripStatusLabelLeft";
            resources.ApplyResources(this.toolStripStatusLabelLeft, "toolStripStatusLabelLeft");
            this.toolStripStatusLabelLeft.Spring = true;
            // 
            // toolStripStatusLabelInputVoltage
            // 
            this.toolStripStatusLabelInputVoltage.BorderSides = ToolStripStatusLabelBorderSides.Left;
            resources.ApplyResources(this.toolStripStatusLabelInputVoltage, "toolStripStatusLabelInputVoltage");
            this.toolStripStatusLabelInputVoltage.Name = "toolStripStatusLabelInputVoltage";
            // 
            // _toolStripStatusLabelMessagesToolbarViewSeparator
            // 
            resources.ApplyResources(this._toolStripStatusLabelMessagesToolbarViewSeparator, "_toolStripStatusLabelMessagesToolbarViewSeparator");
            this._toolStripStatusLabelMessagesToolbarViewSeparator.Name = "_toolStripStatusLabelMessagesToolbarViewSeparator";
            this._toolStripStatusLabelMessagesToolbarViewSeparator.BorderSides = ToolStripStatusLabelBorderSides.Left;
            this._toolStripStatusLabelMessagesToolbarViewSeparator.BorderStyle = Border3DStyle.Flat;
            this._toolStripStatusLabelMessagesToolbarViewSeparator.Width = 7;
            // 
            // menuStripMainMenu
            // 
            this.menuStripMainMenu.Items.AddRange(new ToolStripItem[] {
                this.fileToolStripMenuItem,
                this.editToolStripMenuItem,
                this.viewToolStripMenuItem,
                this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStripMainMenu, "menuStripMainMenu");
            this.menuStripMainMenu.Name = "menuStripMainMenu";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.newProjectToolStripMenuItem,
                this.openToolStripMenuItem,
                this.toolStripMenuItem2,
                this.saveToolStripMenuItem,
                this.saveasToolStripMenuItem,
                this.toolStripMenuItem1,
                this.projectPropertiesMenuItem,
                this.toolStripSeparator6,
                this.exportPictureToolStripMenuItem,
                this.createReportMenuItem,
                this.toolStripSeparator1,
                this.importSystemDefinitionFileToolStripMenuItem,
                this.toolStripMenuItemManageSystemDefinitions,
                this.toolStripSeparator8,
                this.exportXldMenuItem,
                this.transmitFIRToLakeControllerToolStripMenuItem,
                this.optionsToolStripMenuItem,
                this.toolStripMenuItem3,
                this.recentFilesToolStripMenuItem,
                this.toolStripMenuItem10,
                this.exitToolStripMenuItem,
                this.toolStripMenuItemStartLinearryFilterOptimizer,
                this.toolStripMenuItemShowProjectStatus});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // newProjectToolStripMenuItem
            // 
            this.newProjectToolStripMenuItem.Name = "newProjectToolStripMenuItem";
            resources.ApplyResources(this.newProjectToolStripMenuItem, "newProjectToolStripMenuItem");
            this.newProjectToolStripMenuItem.Click += new EventHandler(this.OnNewProjectClick);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            resources.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
            this.openToolStripMenuItem.Click += new EventHandler(this.OnOpenClick);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Click += new EventHandler(this.OnSaveClick);
            // 
            // saveasToolStripMenuItem
            // 
            this.saveasToolStripMenuItem.Name = "saveasToolStripMenuItem";
            resources.ApplyResources(this.saveasToolStripMenuItem, "saveasToolStripMenuItem");
            this.saveasToolStripMenuItem.Click += new EventHandler(this.OnSaveAsClick);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // projectPropertiesMenuItem
            // 
            this.projectPropertiesMenuItem.Name = "ProjectPropertiesMenuItem";
            resources.ApplyResources(this.projectPropertiesMenuItem, "ProjectPropertiesMenuItem");
            this.projectPropertiesMenuItem.Click += new EventHandler(this.OnProjectPropertiesClick);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // exportPictureToolStripMenuItem
            // 
            this.exportPictureToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.exportTopViewToolStripMenuItem,
                this.exportSideViewToolStripMenuItem,
                this.exportRiggingViewToolStripMenuItem,
                this.toolStripSeparator2,
                this.exportLevelViewToolStripMenuItem,
                this.exportFrequencyResponseToolStripMenuItem,
                this.exportTimeOfArrivalToolStripMenuItem,
                this.exportDistributionGraphToolStripMenuItem,
                this.exportFilterToolStripMenuItem,
                this.exportGlobalFilterToolStripMenuItem});
            this.exportPictureToolStripMenuItem.Name = "exportPictureToolStripMenuItem";
            resources.ApplyResources(this.exportPictureToolStripMenuItem, "exportPictureToolStripMenuItem");
            this.exportPictureToolStripMenuItem.DropDownOpening += new EventHandler(this.OnExportPictureOpening);
            // 
            // exportTopViewToolStripMenuItem
            // 
            this.exportTopViewToolStripMenuItem.Name = "exportTopViewToolStripMenuItem";
            resources.ApplyResources(this.exportTopViewToolStripMenuItem, "exportTopViewToolStripMenuItem");
            this.exportTopViewToolStripMenuItem.Click += new EventHandler(this.OnExportPictureClick);
            // 
            // exportSideViewToolStripMenuItem
            // 
            this.exportSideViewToolStripMenuItem.Name = "exportSideViewToolStripMenuItem";
            resources.ApplyResources(this.exportSideViewToolStripMenuItem, "exportSideViewToolStripMenuItem");
            this.exportSideViewToolStripMenuItem.Click += new EventHandler(this.OnExportPictureClick);
            // 
            // exportRiggingViewToolStripMenuItem
            // 
            this.exportRiggingViewToolStripMenuItem.Name = "exportRiggingViewToolStripMenuItem";
            resources.ApplyResources(this.exportRiggingViewToolStripMenuItem, "exportRiggingViewToolStripMenuItem");
            this.exportRiggingViewToolStripMenuItem.Click += new EventHandler(this.OnExportPictureClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // exportLevelViewToolStripMenuItem
            // 
            this.exportLevelViewToolStripMenuItem.Name = "exportLevelViewToolStripMenuItem";
            resources.ApplyResources(this.exportLevelViewToolStripMenuItem, "exportLevelViewToolStripMenuItem");
            this.exportLevelViewToolStripMenuItem.Click += new EventHandler(this.OnExportPictureClick);
            // 
            // exportFrequencyResponseToolStripMenuItem
            // 
            this.exportFrequencyResponseToolStripMenuItem.Name = "exportFrequencyResponseToolStripMenuItem";
            resources.ApplyResources(this.exportFrequencyResponseToolStripMenuItem, "exportFrequencyResponseToolStripMenuItem");
            this.exportFrequencyResponseToolStripMenuItem.Click += new EventHandler(this.OnExportPictureClick);
            // 
            // exportTimeOfArrivalToolStripMenuItem
            // 
            this.exportTimeOfArrivalToolStripMenuItem.Name = "exportTimeOfArrivalToolStripMenuItem";
            resources.ApplyResources(this.exportTimeOfArrivalToolStripMenuItem, "exportTimeOfArrivalToolStripMenuItem");
            this.exportTimeOfArrivalToolStripMenuItem.Click += new EventHandler(this.OnExportPictureClick);
            // 
            // exportDistributionGraphToolStripMenuItem
            // 
            this.exportDistributionGraphToolStripMenuItem.Name = "exportDistributionGraphToolStripMenuItem";
            resources.ApplyResources(this.exportDistributionGraphToolStripMenuItem, "exportDistributionGraphToolStripMenuItem");
            this.exportDistributionGraphToolStripMenuItem.Click += new EventHandler(this.OnExportPictureClick);
            // 
            // exportFilterToolStripMenuItem
            // 
            this.exportFilterToolStripMenuItem.Name = "exportFilterToolStripMenuItem";
            resources.ApplyResources(this.exportFilterToolStripMenuItem, "exportFilterToolStripMenuItem");
            this.exportFilterToolStripMenuItem.Click += new EventHandler(this.OnExportPictureClick);
            // 
            // exportGlobalFilterToolStripMenuItem
            // 
            this.exportGlobalFilterToolStripMenuItem.Name = "exportGlobalFilterToolStripMenuItem";
            resources.ApplyResources(this.exportGlobalFilterToolStripMenuItem, "exportGlobalFilterToolStripMenuItem");
            this.exportGlobalFilterToolStripMenuItem.Click += new EventHandler(this.OnExportPictureClick);
            // 
            // createReportMenuItem
            // 
            this.createReportMenuItem.Name = "createReportMenuItem";
            resources.ApplyResources(this.createReportMenuItem, "createReportMenuItem");
            this.createReportMenuItem.Click += new EventHandler(this.OnCreateReportClick);
            // 
            // exportXldMenuItem
            // 
            this.exportXldMenuItem.Name = "exportXldMenuItem";
            resources.ApplyResources(this.exportXldMenuItem, "exportXldMenuItem");
            this.exportXldMenuItem.Click += new EventHandler(this.OnExportXldClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripMenuItemManageSystemDefinitions
            // 
            this.toolStripMenuItemManageSystemDefinitions.Name = "toolStripMenuItemManageSystemDefinitions";
            resources.ApplyResources(this.toolStripMenuItemManageSystemDefinitions, "toolStripMenuItemManageSystemDefinitions");
            this.toolStripMenuItemManageSystemDefinitions.Click += new EventHandler(this.OnManageSystemDefinitionsClick);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            resources.ApplyResources(this.optionsToolStripMenuItem, "optionsToolStripMenuItem");
            this.optionsToolStripMenuItem.Click += new EventHandler(this.OpenLastOptionsPage);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // recentFilesToolStripMenuItem
            // 
            resources.ApplyResources(this.recentFilesToolStripMenuItem, "recentFilesToolStripMenuItem");
            this.recentFilesToolStripMenuItem.Name = "recentFilesToolStripMenuItem";
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            resources.ApplyResources(this.toolStripMenuItem10, "toolStripMenuItem10");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new EventHandler(this.OnExitClick);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.changeSystemToolStripMenuItem,
                this.toolStripMenuItem5,
                this.addLinearrayToolStripMenuItem,
                this.moveActiveSourcesToolStripMenuItem,
                this.transmitVirtualEQFIRToArminiaToolStripMenuItem,
                this.snapSoundSourceToUpperHeightLimit,
                this.snapSoundSourceToLowerHeightLimit,
                this.arrayPresetsToolStripMenuItem,
                this.toolStripSeparator3,
                this.moveOriginToolStripMenuItem,
                this.toolStripMenuItem8,
                this.undoToolStripMenuItem,
                this.redoToolStripMenuItem,
                this.propertieshiddenToolStripMenuItem,
                this.colorLegendPriorityToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.DropDownClosed += new EventHandler(this.OnEditMenuClosed);
            this.editToolStripMenuItem.DropDownOpening += new EventHandler(this.OnEditMenuOpening);
            // 
            // changeSystemToolStripMenuItem
            // 
            this.changeSystemToolStripMenuItem.Name = "changeSystemToolStripMenuItem";
            resources.ApplyResources(this.changeSystemToolStripMenuItem, "changeSystemToolStripMenuItem");
            this.changeSystemToolStripMenuItem.Click += new EventHandler(this.OnChangeSystemClick);
            // 
            // importSystemDefinitionFileToolStripMenuItem
            // 
            this.importSystemDefinitionFileToolStripMenuItem.Name = "importSystemDefinitionFileToolStripMenuItem";
            resources.ApplyResources(this.importSystemDefinitionFileToolStripMenuItem, "importSystemDefinitionFileToolStripMenuItem");
            this.importSystemDefinitionFileToolStripMenuItem.Click += new EventHandler(this.OnImportSystemDefinitionClick);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            // 
            // addLinearrayToolStripMenuItem
            // 
            this.addLinearrayToolStripMenuItem.Name = "addLinearrayToolStripMenuItem";
            resources.ApplyResources(this.addLinearrayToolStripMenuItem, "addLinearrayToolStripMenuItem");
            this.addLinearrayToolStripMenuItem.Click += new EventHandler(this.OnAddLineArrayClick);
            // 
            // moveActiveSourcesToolStripMenuItem
            // 
            this.moveActiveSourcesToolStripMenuItem.Name = "moveActiveSourcesToolStripMenuItem";
            resources.ApplyResources(this.moveActiveSourcesToolStripMenuItem, "moveActiveSourcesToolStripMenuItem");
            this.moveActiveSourcesToolStripMenuItem.ShortcutKeys = Keys.M | Keys.Control;
            this.moveActiveSourcesToolStripMenuItem.Click += new EventHandler(this.OnMoveActiveSourcesClick);
            this.moveActiveSourcesToolStripMenuItem.Enabled = false;
            // 
            // transmitFIRToLakeControllerToolStripMenuItem
            // 
            this.transmitFIRToLakeControllerToolStripMenuItem.Name = "transmitFIRToLakeControllerToolStripMenuItem";
            resources.ApplyResources(this.transmitFIRToLakeControllerToolStripMenuItem, "transmitFIRToLakeControllerToolStripMenuItem");
            this.transmitFIRToLakeControllerToolStripMenuItem.Visible = false;
            this.transmitFIRToLakeControllerToolStripMenuItem.Click += new EventHandler(this.OnTransmitFirClick);
            // 
            // transmitVirtualEQFIRToArminiaToolStripMenuItem
            // 
            this.transmitVirtualEQFIRToArminiaToolStripMenuItem.Name = "transmitVirtualEQFIRToArminiaToolStripMenuItem";
            resources.ApplyResources(this.transmitVirtualEQFIRToArminiaToolStripMenuItem, "transmitVirtualEQFIRToArminiaToolStripMenuItem");
            this.transmitVirtualEQFIRToArminiaToolStripMenuItem.Text = "Transmit VirtualEQ FIRs to Armonia";
            this.transmitVirtualEQFIRToArminiaToolStripMenuItem.ShortcutKeys = Keys.A | Keys.Shift | Keys.Alt;
            this.transmitVirtualEQFIRToArminiaToolStripMenuItem.Visible = false;
            this.transmitVirtualEQFIRToArminiaToolStripMenuItem.Click += new EventHandler(this.OnTransmitVirtualEqClick);
            // 
            // snapSoundSourceToUpperHeightLimit
            // 
            this.snapSoundSourceToUpperHeightLimit.Name = "snapSoundSourceToUpperHeightLimit";
            resources.ApplyResources(this.snapSoundSourceToUpperHeightLimit, "snapSoundSourceToUpperHeightLimit");
            this.snapSoundSourceToUpperHeightLimit.Text = "Snap Sound Source To Upper Height Limit";
            this.snapSoundSourceToUpperHeightLimit.ShortcutKeys = Keys.U | Keys.Control;
            this.snapSoundSourceToUpperHeightLimit.Visible = false;
            this.snapSoundSourceToUpperHeightLimit.Click += new EventHandler(this.OnSnapToUpperLimitClick);
            // 
            // snapSoundSourceToLowerHeightLimit
            // 
            this.snapSoundSourceToLowerHeightLimit.Name = "snapSoundSourceToLowerHeightLimit";
            resources.ApplyResources(this.snapSoundSourceToLowerHeightLimit, "snapSoundSourceToLowerHeightLimit");
            this.snapSoundSourceToLowerHeightLimit.Text = "Snap Sound Source To Lower Height Limit";
            this.snapSoundSourceToLowerHeightLimit.ShortcutKeys = Keys.L | Keys.Control;
            this.snapSoundSourceToLowerHeightLimit.Visible = false;
            this.snapSoundSourceToLowerHeightLimit.Click += new EventHandler(this.OnSnapToLowerLimitClick);
            // 
            // arrayPresetsToolStripMenuItem
            // 
            this.arrayPresetsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.autoSplayToolStripMenuItem,
                this.toolStripMenuItem9,
                this.jArrayToolStripMenuItem,
                this.linedToolStripMenuItem,
                this.curvedToolStripMenuItem,
                this.toolStripMenuItemSeparatorGLLPresets});
            this.arrayPresetsToolStripMenuItem.Name = "arrayPresetsToolStripMenuItem";
            resources.ApplyResources(this.arrayPresetsToolStripMenuItem, "arrayPresetsToolStripMenuItem");
            this.arrayPresetsToolStripMenuItem.DropDownOpening += new EventHandler(this.OnArrayPresetsOpening);
            // 
            // autoSplayToolStripMenuItem
            // 
            this.autoSplayToolStripMenuItem.Name = "autoSplayToolStripMenuItem";
            resources.ApplyResources(this.autoSplayToolStripMenuItem, "autoSplayToolStripMenuItem");
            this.autoSplayToolStripMenuItem.Click += new EventHandler(this.OnAutoSplayClick);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            resources.ApplyResources(this.toolStripMenuItem9, "toolStripMenuItem9");
            // 
            // jArrayToolStripMenuItem
            // 
            this.jArrayToolStripMenuItem.Name = "jArrayToolStripMenuItem";
            resources.ApplyResources(this.jArrayToolStripMenuItem, "jArrayToolStripMenuItem");
            this.jArrayToolStripMenuItem.Click += new EventHandler(this.OnArrayPresetClick);
            // 
            // linedToolStripMenuItem
            // 
            this.linedToolStripMenuItem.Name = "linedToolStripMenuItem";
            resources.ApplyResources(this.linedToolStripMenuItem, "linedToolStripMenuItem");
            this.linedToolStripMenuItem.Click += new EventHandler(this.OnArrayPresetClick);
            // 
            // curvedToolStripMenuItem
            // 
            this.curvedToolStripMenuItem.Name = "curvedToolStripMenuItem";
            resources.ApplyResources(this.curvedToolStripMenuItem, "curvedToolStripMenuItem");
            this.curvedToolStripMenuItem.Click += new EventHandler(this.OnArrayPresetClick);
            // 
            // toolStripMenuItemSeparatorGLLPresets
            // 
            this.toolStripMenuItemSeparatorGLLPresets.Name = "toolStripMenuItemSeparatorGLLPresets";
            resources.ApplyResources(this.toolStripMenuItemSeparatorGLLPresets, "toolStripMenuItemSeparatorGLLPresets");
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // moveOriginToolStripMenuItem
            // 
            this.moveOriginToolStripMenuItem.Name = "moveOriginToolStripMenuItem";
            resources.ApplyResources(this.moveOriginToolStripMenuItem, "moveOriginToolStripMenuItem");
            this.moveOriginToolStripMenuItem.Click += new EventHandler(this.OnMoveOriginClick);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            resources.ApplyResources(this.toolStripMenuItem8, "toolStripMenuItem8");
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            resources.ApplyResources(this.undoToolStripMenuItem, "undoToolStripMenuItem");
            this.undoToolStripMenuItem.Click += new EventHandler(this.OnUndoClick);
            // 
            // redoToolStripMenuItem
            // 
            this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            resources.ApplyResources(this.redoToolStripMenuItem, "redoToolStripMenuItem");
            this.redoToolStripMenuItem.Click += new EventHandler(this.OnRedoClick);
            // 
            // propertieshiddenToolStripMenuItem
            // 
            this.propertieshiddenToolStripMenuItem.Name = "propertieshiddenToolStripMenuItem";
            resources.ApplyResources(this.propertieshiddenToolStripMenuItem, "propertieshiddenToolStripMenuItem");
            this.propertieshiddenToolStripMenuItem.Click += new EventHandler(this.OnShowPropertiesClick);
            // 
            // colorLegendPriorityToolStripMenuItem
            // 
            this.colorLegendPriorityToolStripMenuItem.Name = "colorLegendPriorityToolStripMenuItem";
            resources.ApplyResources(this.colorLegendPriorityToolStripMenuItem, "colorLegendPriorityToolStripMenuItem");
            this.colorLegendPriorityToolStripMenuItem.Click += new EventHandler(this.OnColorLegendPriorityClick);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.scaleToFitToolStripMenuItem,
                this.selectNextObjectToolStripMenuItem,
                this.selectPreviousObjectToolStripMenuItem,
                this.toolStripMenuItem7,
                this.viewProjectPropertiesToolStripMenuItem,
                this.viewAudienceZonePropertiesToolStripMenuItem,
                this.secondaryPropertiesToolStripMenuItem,
                this.viewRiggingToolStripMenuItem,
                this.viewLevelToolStripMenuItem,
                this.viewFrequencyToolStripMenuItem,
                this.viewTimeOfArrivalMenuItem,
                this.viewDistributionGraphToolStripMenuItem,
                this.viewFilterMenuItem,
                this.viewGlobalFilterMenuItem,
                this.toolStripSeparatorBelowFloatShowHide,
                this.toolStripMenuItemLayoutSeparatorEnd,
                this.removeWindowLayoutToolStripMenuItem,
                this.replaceToolStripMenuItem,
                this.storeLayoutToolStripMenuItem,
                this.toolStripMenuItem11,
                this.resetLayoutToolStripMenuItem,
                this.windowLayoutsInEineTextdateiSpeichernToolStripMenuItem,
                this.toolStripMenuItemSelectColorTheme});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            this.viewToolStripMenuItem.DropDownOpening += new EventHandler(this.OnViewMenuOpening);
            // 
            // scaleToFitToolStripMenuItem
            // 
            this.scaleToFitToolStripMenuItem.Name = "scaleToFitToolStripMenuItem";
            resources.ApplyResources(this.scaleToFitToolStripMenuItem, "scaleToFitToolStripMenuItem");
            this.scaleToFitToolStripMenuItem.Click += new EventHandler(this.OnScaleToFitClick);
            // 
            // selectNextObjectToolStripMenuItem
            // 
            this.selectNextObjectToolStripMenuItem.Name = "selectNextObjectToolStripMenuItem";
            resources.ApplyResources(this.selectNextObjectToolStripMenuItem, "selectNextObjectToolStripMenuItem");
            this.selectNextObjectToolStripMenuItem.Click += new EventHandler(this.OnSelectObjectClick);
            // 
            // selectPreviousObjectToolStripMenuItem
            // 
            this.selectPreviousObjectToolStripMenuItem.Name = "selectPreviousObjectToolStripMenuItem";
            resources.ApplyResources(this.selectPreviousObjectToolStripMenuItem, "selectPreviousObjectToolStripMenuItem");
            this.selectPreviousObjectToolStripMenuItem.Click += new EventHandler(this.OnSelectObjectClick);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            resources.ApplyResources(this.toolStripMenuItem7, "toolStripMenuItem7");
            // 
            // viewProjectPropertiesToolStripMenuItem
            // 
            this.viewProjectPropertiesToolStripMenuItem.Name = "viewProjectPropertiesToolStripMenuItem";
            resources.ApplyResources(this.viewProjectPropertiesToolStripMenuItem, "viewProjectPropertiesToolStripMenuItem");
            this.viewProjectPropertiesToolStripMenuItem.Click += new EventHandler(this.OnViewMenuItemClick);
            // 
            // viewAudienceZonePropertiesToolStripMenuItem
            // 
            this.viewAudienceZonePropertiesToolStripMenuItem.Name = "viewAudienceZonePropertiesToolStripMenuItem";
            resources.ApplyResources(this.viewAudienceZonePropertiesToolStripMenuItem, "viewAudienceZonePropertiesToolStripMenuItem");
            this.viewAudienceZonePropertiesToolStripMenuItem.Click += new EventHandler(this.OnViewMenuItemClick);
            // 
            // secondaryPropertiesToolStripMenuItem
            // 
            this.secondaryPropertiesToolStripMenuItem.Name = "secondaryPropertiesToolStripMenuItem";
            resources.ApplyResources(this.secondaryPropertiesToolStripMenuItem, "secondaryPropertiesToolStripMenuItem");
            this.secondaryPropertiesToolStripMenuItem.Click += new EventHandler(this.OnViewMenuItemClick);
            // 
            // viewRiggingToolStripMenuItem
            // 
            this.viewRiggingToolStripMenuItem.Name = "viewRiggingToolStripMenuItem";
            resources.ApplyResources(this.viewRiggingToolStripMenuItem, "viewRiggingToolStripMenuItem");
            this.viewRiggingToolStripMenuItem.Click += new EventHandler(this.OnViewMenuItemClick);
            // 
            // viewLevelToolStripMenuItem
            // 
            this.viewLevelToolStripMenuItem.Name = "viewLevelToolStripMenuItem";
            resources.ApplyResources(this.viewLevelToolStripMenuItem, "viewLevelToolStripMenuItem");
            this.viewLevelToolStripMenuItem.Click += new EventHandler(this.OnViewMenuItemClick);
            // 
            // viewFrequencyToolStripMenuItem
            // 
            this.viewFrequencyToolStripMenuItem.Name = "viewFrequencyToolStripMenuItem";
            resources.ApplyResources(this.viewFrequencyToolStripMenuItem, "viewFrequencyToolStripMenuItem");
            this.viewFrequencyToolStripMenuItem.Click += new EventHandler(this.OnViewMenuItemClick);
            // 
            // viewTimeOfArrivalMenuItem
            // 
            this.viewTimeOfArrivalMenuItem.Name = "viewTimeOfArrivalMenuItem";
            resources.ApplyResources(this.viewTimeOfArrivalMenuItem, "viewTimeOfArrivalMenuItem");
            this.viewTimeOfArrivalMenuItem.Click += new EventHandler(this.OnViewMenuItemClick);
            // 
            // viewDistributionGraphToolStripMenuItem
            // 
            this.viewDistributionGraphToolStripMenuItem.Name = "viewDistributionGraphToolStripMenuItem";
            resources.ApplyResources(this.viewDistributionGraphToolStripMenuItem, "viewDistributionGraphToolStripMenuItem");
            this.viewDistributionGraphToolStripMenuItem.Click += new EventHandler(this.OnViewMenuItemClick);
            // 
            // viewFilterMenuItem
            // 
            this.viewFilterMenuItem.Name = "viewFilterMenuItem";
            resources.ApplyResources(this.viewFilterMenuItem, "viewFilterMenuItem");
            this.viewFilterMenuItem.Click += new EventHandler(this.OnViewMenuItemClick);
            // 
            // viewGlobalFilterMenuItem
            // 
            this.viewGlobalFilterMenuItem.Name = "viewGlobalFilterMenuItem";
            resources.ApplyResources(this.viewGlobalFilterMenuItem, "viewGlobalFilterMenuItem");
            this.viewGlobalFilterMenuItem.Click += new EventHandler(this.OnViewMenuItemClick);
            // 
            // toolStripSeparatorBelowFloatShowHide
            // 
            this.toolStripSeparatorBelowFloatShowHide.Name = "toolStripSeparatorBelowFloatShowHide";
            resources.ApplyResources(this.toolStripSeparatorBelowFloatShowHide, "toolStripSeparatorBelowFloatShowHide");
            // 
            // toolStripMenuItemLayoutSeparatorEnd
            // 
            this.toolStripMenuItemLayoutSeparatorEnd.Name = "toolStripMenuItemLayoutSeparatorEnd";
            resources.ApplyResources(this.toolStripMenuItemLayoutSeparatorEnd, "toolStripMenuItemLayoutSeparatorEnd");
            // 
            // removeWindowLayoutToolStripMenuItem
            // 
            this.removeWindowLayoutToolStripMenuItem.Name = "removeWindowLayoutToolStripMenuItem";
            resources.ApplyResources(this.removeWindowLayoutToolStripMenuItem, "removeWindowLayoutToolStripMenuItem");
            // 
            // replaceToolStripMenuItem
            // 
            this.replaceToolStripMenuItem.Name = "replaceToolStripMenuItem";
            resources.ApplyResources(this.replaceToolStripMenuItem, "replaceToolStripMenuItem");
            // 
            // storeLayoutToolStripMenuItem
            // 
            this.storeLayoutToolStripMenuItem.Name = "storeLayoutToolStripMenuItem";
            resources.ApplyResources(this.storeLayoutToolStripMenuItem, "storeLayoutToolStripMenuItem");
            this.storeLayoutToolStripMenuItem.Click += new EventHandler(this.OnStoreLayoutClick);
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            resources.ApplyResources(this.toolStripMenuItem11, "toolStripMenuItem11");
            // 
            // resetLayoutToolStripMenuItem
            // 
            this.resetLayoutToolStripMenuItem.Name = "resetLayoutToolStripMenuItem";
            resources.ApplyResources(this.resetLayoutToolStripMenuItem, "resetLayoutToolStripMenuItem");
            this.resetLayoutToolStripMenuItem.Click += new EventHandler(this.OnResetLayoutClick);
            // 
            // windowLayoutsInEineTextdateiSpeichernToolStripMenuItem
            // 
            this.windowLayoutsInEineTextdateiSpeichernToolStripMenuItem.Name = "windowLayoutsInEineTextdateiSpeichernToolStripMenuItem";
            resources.ApplyResources(this.windowLayoutsInEineTextdateiSpeichernToolStripMenuItem, "windowLayoutsInEineTextdateiSpeichernToolStripMenuItem");
            this.windowLayoutsInEineTextdateiSpeichernToolStripMenuItem.Click += new EventHandler(this.OnSaveLayoutsToFileClick);
            // 
            // toolStripMenuItemSelectColorTheme
            // 
            this.toolStripMenuItemSelectColorTheme.DropDownItems.AddRange(new ToolStripItem[] {
                this.defaultThemeToolStripMenuItem,
                this.darkThemeToolStripMenuItem});
            this.toolStripMenuItemSelectColorTheme.Name = "toolStripMenuItemSelectColorTheme";
            resources.ApplyResources(this.toolStripMenuItemSelectColorTheme, "toolStripMenuItemSelectColorTheme");
            // 
            // defaultThemeToolStripMenuItem
            // 
            this.defaultThemeToolStripMenuItem.Name = "defaultThemeToolStripMenuItem";
            resources.ApplyResources(this.defaultThemeToolStripMenuItem, "defaultThemeToolStripMenuItem");
            this.defaultThemeToolStripMenuItem.Click += new EventHandler(this.OnDefaultThemeClick);
            // 
            // darkThemeToolStripMenuItem
            // 
            this.darkThemeToolStripMenuItem.Name = "darkThemeToolStripMenuItem";
            resources.ApplyResources(this.darkThemeToolStripMenuItem, "darkThemeToolStripMenuItem");
            this.darkThemeToolStripMenuItem.Click += new EventHandler(this.OnDarkThemeClick);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.indexToolStripMenuItem,
                this.toolStripSeparator4,
                this.easeFocusWebsiteToolStripMenuItem,
                this.signUpForNewsToolStripMenuItem,
                this.toolStripSeparator5,
                this.aboutSYSTEMNAMEToolStripMenuItem,
                this.aboutSystemSeparator,
                this.aboutEASEFocus2ToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.DropDownOpening += new EventHandler(this.OnHelpMenuOpening);
            // 
            // indexToolStripMenuItem
            // 
            this.indexToolStripMenuItem.Name = "indexToolStripMenuItem";
            resources.ApplyResources(this.indexToolStripMenuItem, "indexToolStripMenuItem");
            this.indexToolStripMenuItem.Click += new EventHandler(this.OnHelpIndexClick);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // easeFocusWebsiteToolStripMenuItem
            // 
            this.easeFocusWebsiteToolStripMenuItem.Name = "easeFocusWebsiteToolStripMenuItem";
            resources.ApplyResources(this.easeFocusWebsiteToolStripMenuItem, "easeFocusWebsiteToolStripMenuItem");
            this.easeFocusWebsiteToolStripMenuItem.Click += new EventHandler(this.OnWebsiteClick);
            // 
            // signUpForNewsToolStripMenuItem
            // 
            this.signUpForNewsToolStripMenuItem.Name = "signUpForNewsToolStripMenuItem";
            resources.ApplyResources(this.signUpForNewsToolStripMenuItem, "signUpForNewsToolStripMenuItem");
            this.signUpForNewsToolStripMenuItem.Click += new EventHandler(this.OnSignUpForNewsClick);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // aboutSYSTEMNAMEToolStripMenuItem
            // 
            this.aboutSYSTEMNAMEToolStripMenuItem.Name = "aboutSYSTEMNAMEToolStripMenuItem";
            resources.ApplyResources(this.aboutSYSTEMNAMEToolStripMenuItem, "aboutSYSTEMNAMEToolStripMenuItem");
            this.aboutSYSTEMNAMEToolStripMenuItem.Click += new EventHandler(this.OnAboutSystemClick);
            // 
            // aboutSystemSeparator
            // 
            this.aboutSystemSeparator.Name = "aboutSystemSeparator";
            resources.ApplyResources(this.aboutSystemSeparator, "aboutSystemSeparator");
            // 
            // aboutEASEFocus2ToolStripMenuItem
            // 
            this.aboutEASEFocus2ToolStripMenuItem.Name = "aboutEASEFocus2ToolStripMenuItem";
            resources.ApplyResources(this.aboutEASEFocus2ToolStripMenuItem, "aboutEASEFocus2ToolStripMenuItem");
            this.aboutEASEFocus2ToolStripMenuItem.Click += new EventHandler(this.OnAboutClick);
            // 
            // windowLayoutsInTextdateiSpeichernFileDialog
            // 
            this.windowLayoutsInTextdateiSpeichernFileDialog.DefaultExt = "txt";
            resources.ApplyResources(this.windowLayoutsInTextdateiSpeichernFileDialog, "windowLayoutsInTextdateiSpeichernFileDialog");
            // 
            // toolStripMenuItemStartLinearryFilterOptimizer
            // 
            this.toolStripMenuItemStartLinearryFilterOptimizer.Name = "toolStripMenuItemStartLinearryFilterOptimizer";
            this.toolStripMenuItemStartLinearryFilterOptimizer.Visible = false;
            this.toolStripMenuItemStartLinearryFilterOptimizer.ShortcutKeys = Keys.I | Keys.Shift | Keys.Control;
            this.toolStripMenuItemStartLinearryFilterOptimizer.Click += new EventHandler(this.OnStartFilterOptimizerClick);
            // 
            // toolStripMenuItemShowProjectStatus
            // 
            this.toolStripMenuItemShowProjectStatus.Name = "toolStripMenuItemShowProjectStatus";
            this.toolStripMenuItemShowProjectStatus.Visible = false;
            this.toolStripMenuItemShowProjectStatus.ShortcutKeys = Keys.F8;
            this.toolStripMenuItemShowProjectStatus.Click += new EventHandler(this.OnShowProjectStatusClick);
            // 
            // visualStyler1
            // 
            this.visualStyler1.HookVisualStyles = true;
            this.visualStyler1.HostForm = this;
            this.visualStyler1.License = (SkinSoft.VisualStyler.Licensing.VisualStylerLicense)resources.GetObject("visualStyler1.License");
            this.visualStyler1.LoadVisualStyle(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("S4.Focus.themes.dark.EASE_Focus_1.vssf"));
            // 
            // _panelLogo
            // 
            resources.ApplyResources(this._panelLogo, "_panelLogo");
            this._panelLogo.Name = "_panelLogo";
            this._panelLogo.ulep = null;
            this._panelLogo.yfjn += new EventHandler(this.OnAboutSystemClick);
            // 
            // MainWindow
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this._panelLogo);
            this.Controls.Add(this.menuStripMainMenu);
            this.Controls.Add(this._statusStrip);
            this.DoubleBuffered = true;
            this.MainMenuStrip = this.menuStripMainMenu;
            this.Name = "EASEFocus2";
            this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
            this.FormClosed += new FormClosedEventHandler(this.OnFormClosed);
            this.Load += new EventHandler(this.OnLoad);
            this.Shown += new EventHandler(this.OnShown);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this.menuStripMainMenu.ResumeLayout(false);
            this.menuStripMainMenu.PerformLayout();
            ((ISupportInitialize)this.visualStyler1).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Bound to GlobalState.SaveCompleted in the constructor; passes the same vypd check as the
        /// Undo menu item.
        /// </summary>
        private void Undo()
        {
            OnUndoClick(null, null);
        }

        /// <summary>
        /// Bound to GlobalState.ResetRequested in the constructor; passes the same vypc check as
        /// the Redo menu item.
        /// </summary>
        private void Redo()
        {
            OnRedoClick(null, null);
        }

        /// <summary>
        /// Delegate to generic method
        /// </summary>
        public delegate void VoidCallback();
    }
}
