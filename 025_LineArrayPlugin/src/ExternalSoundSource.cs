/*
 * Presents an externally loaded sound source plugin as a workspace source of one of three kinds: a
 * single loudspeaker, a cluster or a line array, chosen from Info.Kind. The constructor picks the
 * matching definition, opens a flow network and a session, and loads the plugin through either a
 * plugin instance or a legacy DLL that exposes a set of interfaces. It then wires event handlers,
 * applies the configuration bytes read back from the plugin, and pushes position and orientation
 * into both the definition state and the plugin's source properties. Changes then flow both ways:
 * plugin events update the model and call Update, while drags, unit changes and origin changes are
 * written back to the plugin. Persistence, Clone and Contains all pass the plugin's configuration
 * bytes through a ".DLLData" key. The drawing methods turn element contours into GraphicsPaths
 * placed by the source's position, height and vertical angle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BRASATRA.Focus.Model;
using S4.Plugin.Interfaces;
using S4.SoundSources;
using S4.SoundSources.DllInterfaceTypes;
using sssogi;
using IPluginInstance = S4.Plugin.IPluginInstance;

namespace LineArrayPlugin
{
    /// <summary>
    /// Only the one definition field that matches Info.Kind is assigned in the constructor, so most
    /// members switch on Info.Kind before reaching loudspeakerDefinition, clusterDefinition or
    /// linearrayDefinition.
    /// </summary>
    internal class ExternalSoundSource : SourceBase
    {
        private readonly IObjectCollection selection;
        private readonly IUndoStack undoStack;
        private readonly OptimizerPresenter optimizerPresenter;
        private readonly LoudspeakerDefinition loudspeakerDefinition;
        private readonly ClusterDefinition clusterDefinition;
        private readonly LinearrayDefinition linearrayDefinition;
        /// <summary>
        /// Reused buffer that OnUpdated refills with one height-limit error per segment and then
        /// hands to the plugin's messages object.
        /// </summary>
        private readonly List<Message> externalMessages;
        /// <summary>
        /// Created only for line arrays; its PosesChanged event drives OnElementsChanged, which
        /// forwards the array's ASCII configuration to the external GLL model.
        /// </summary>
        private readonly ObservableCollection<ArrayElement> arrayElements;
        private readonly IFlowProvider flowProvider;
        private readonly IContextFactory2 sessionContextFactory;
        private readonly IExecutionFactory executionFactory;
        private readonly ISessionFactory sessionFactory;
        private readonly IContextFactory convolverFactory;
        private readonly Geometry.GuiFramework guiFramework;
        private readonly IAuditLogger auditLogger;
        private readonly ISplayBoxSource splayBoxSource;
        private readonly IOrientationSource orientationSource;
        private readonly IPositionSource positionSource;
        private readonly IRotationSource rotationSource;
        private readonly IPermissions permissions;

        /// <summary>
        /// The plugin-facing fields below are filled by LoadPluginInstance or LoadLegacyPlugin.
        /// configuration, embeddedGui, mouseHandles, optimizer and splayableSystem are only set on
        /// the legacy path, and externalGll, externalPersistence, commonGuiConfig and
        /// pluginInstance only on the plugin instance path, so many methods branch on configuration
        /// != null to pick the path.
        /// </summary>
        private IConfiguration configuration;
        private IOptimizerWithFilterExport optimizer;
        private IEmbeddedGui embeddedGui;
        private ISourceProperties sourceProperties;
        private ILinearrayPinPoints pinPoints;
        private IMessages messages;
        private IReportProvider reportProvider;
        private IAutoSplay autoSplay;
        private IHeightLimitEditor heightLimitEditor;
        private IReportProviderV2 reportProviderV2;
        private ISignalNetworkController signalNetworkController;
        private ISplayableSystem splayableSystem;
        /// <summary>
        /// Set only by the legacy loader when an IOptimizationEngine reports the identifier it
        /// compares against. It keeps the optimizer for a disabled source and makes Style return
        /// Stage.Locked.
        /// </summary>
        private bool usesPreferredOptimizationEngine;
        private IMouseHandles mouseHandles;
        private ISignalNetwork signalNetwork;
        /// <summary>
        /// lowPin, highPin and pinPointMode mirror the plugin's pin point state; they are seeded in
        /// the constructor and refreshed by the two pin point event handlers.
        /// </summary>
        private int lowPin;
        private int highPin;
        private PinPointMode pinPointMode;
        /// <summary>
        /// Index of the element hit by the last Move, or -1 for none; the drawing methods use it to
        /// split the selected element from the rest.
        /// </summary>
        private int activeElementIndex;
        private bool isPluginInstance;
        private object winFormsGui;
        private IExternalPersistence externalPersistence;
        private IExternalPropertiesController externalPropertiesController;
        private IExternalGll externalGll;
        private CommonGuiConfig commonGuiConfig;
        private IPluginInstance pluginInstance;
        /// <summary>
        /// True only while ApplyPatch applies a line array patch, so OnElementsChanged does not
        /// echo the model's own change back to the plugin as new configuration text.
        /// </summary>
        private bool isApplyingPatch;
        private IClock clock;
        private ITimer timer;

        /// <summary>
        /// Construction order matters. InitializeSession must run before LoadPlugin, because the
        /// legacy path builds a SignalNetwork from Filter. The plugin must be loaded before the
        /// handlers are wired, because sourceProperties comes from either load path. RebuildSolver
        /// must precede CreateStage, which reads Solver.Output.
        /// </summary>
        public ExternalSoundSource(IStyleProvider styleProvider, IPlacement placement, IVector bounds, IVector range, ChainConfig parentContext, IObjectCollection selection, IUndoStack undoStack, IFlowProvider flowProvider, IContextFactory2 sessionContextFactory, IExecutionFactory executionFactory, ISessionFactory sessionFactory, IContextFactory convolverFactory, Geometry.GuiFramework guiFramework, IAuditLogger auditLogger, ISplayBoxSource splayBoxSource, IOrientationSource orientationSource, IPositionSource positionSource, IRotationSource rotationSource, IPermissions permissions, IClock clock, ITimer timer)
            : base((ISystemInfo)styleProvider, parentContext, executionFactory)
        {
            // -1 starts the source with no element selected, so GetPaths returns nothing until
            // Move hits an element.
            externalMessages = new List<Message>();
            activeElementIndex = -1;
            this.clock = clock;
            this.timer = timer;
            this.permissions = permissions;
            this.convolverFactory = convolverFactory;
            this.guiFramework = guiFramework;
            this.sessionFactory = sessionFactory;
            this.executionFactory = executionFactory;
            this.sessionContextFactory = sessionContextFactory;
            this.flowProvider = flowProvider;
            this.selection = selection;
            this.undoStack = undoStack;
            this.auditLogger = auditLogger;
            this.splayBoxSource = splayBoxSource;
            this.orientationSource = orientationSource;
            this.positionSource = positionSource;
            this.rotationSource = rotationSource;
            GeometryHelper = placement;

            switch (Info.Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    // Each branch asks the style provider for the kind-specific definition and
                    // uses it as Appearance, which flowProvider.Open receives just below.
                    loudspeakerDefinition = (Info as IStyleProvider).GetPen();
                    Appearance = loudspeakerDefinition;
                    break;
                case SystemDefinitionType.Cluster:
                    clusterDefinition = (Info as IStyleProvider).GetBrush();
                    Appearance = clusterDefinition;
                    break;
                case SystemDefinitionType.Linearray:
                    linearrayDefinition = (Info as IStyleProvider).GetFont();
                    arrayElements = linearrayDefinition.State.CreateObservable<ArrayElement>();
                    // The handler is subscribed before Build, so any notification Build raises
                    // already reaches OnElementsChanged; externalGll is still null at this point,
                    // so nothing is forwarded yet.
                    arrayElements.PosesChanged += OnElementsChanged;
                    arrayElements.Build();
                    Appearance = linearrayDefinition;
                    break;
            }
            // The network opened here is needed by InitializeSession, which creates the session
            // context from Network.
            Network = flowProvider.Open(Appearance);
            InitializeSession(GeometryHelper.StartOffset);
            LoadPlugin(styleProvider);
            WrapMouseHandles();
            // A disabled source drops its optimizer, so no OptimizerPresenter is created below,
            // unless the preferred optimization engine was detected.
            if (!Info.IsEnabled && !usesPreferredOptimizationEngine)
            {
                optimizer = null;
            }

            // Only legacy plugins provide IConfiguration; plugin instances report configuration
            // changes through externalGll.XglcChanged, which LoadPluginInstance subscribes
            // instead.
            if (configuration != null)
            {
                configuration.GllConfigurationChanged += OnGllConfigurationChanged;
            }
            sourceProperties.LabelChanged += OnLabelChanged;
            sourceProperties.OrientationChanged += OnOrientationChanged;
            sourceProperties.PositionChanged += OnPositionChanged;
            Updated2 += OnUpdated;
            DisplayUnits.UnitsChanged += OnUnitsChanged;
            ConversionMath.OriginChanged += OnOriginChanged;

            // Info is assigned again from the same provider after loading, before the bounds and
            // range are stored and the solver is rebuilt.
            Info = (ISystemInfo)styleProvider;
            Bounds = bounds;
            Range = range;
            // The solver has to exist before the stage is created, because the stage consumes
            // Solver.Output; the convolver is built on the same Filter.
            RebuildSolver();
            Monitor = sessionFactory.CreateStage(Filter, Range, Solver.Output, this);
            Adapter = convolverFactory.CreateConvolver(ParentContext, Filter);

            // The presenter is only built when an optimizer survived loading. It combines shared
            // constraint objects: the same splay, aim and element count constraints feed both the
            // variable factory and the constraint set.
            if (optimizer != null)
            {
                IOptimizerEnvironment environment = new GuiOptimizerEnvironment(guiFramework);
                IPositionConstraint positionConstraint = new PositionConstraint(environment);
                IHorizontalAimConstraint horizontalAimConstraint = new HorizontalAimConstraint(environment);
                IVerticalAimConstraint verticalAimConstraint = new VerticalAimConstraint(environment);
                ISplayConstraint splayConstraint = new SplayConstraint(environment);
                IElementCountConstraint elementCountConstraint = new ElementCountConstraint();
                optimizerPresenter = new OptimizerPresenter(this, ProjectModel.Current, optimizer,
                    new OptimizationSessionFactory(ProjectModel.Current, ReportFactoryBase.OptimizationDefaults.Settings, ReportFactoryBase.OptimizationLimits.Range,
                        new ProjectMessageViewFactory(new ReportFactoryBase.MessageFormatter(), ThemeManager.ActiveTheme),
                        new OptimizationVariableFactory(orientationSource, splayBoxSource, positionConstraint, horizontalAimConstraint, verticalAimConstraint, splayConstraint, elementCountConstraint, positionSource, rotationSource, new HeightConstraint(environment)),
                        new OptimizationConstraintSet(elementCountConstraint, new WeightConstraint(), splayConstraint, horizontalAimConstraint, verticalAimConstraint),
                        new ProjectAudienceProvider(ProjectModel.Current),
                        auditLogger,
                        new IirPreconditionChecker(new IirSelectionChecker(), new SoundSourceWhitelistChecker(new Feature01Settings(), new SignatureVerifier2(new SignatureKeyProvider())))),
                    AppServices.Dispatcher, permissions);
            }

            // The pin point state is read once here so that PinPointMode, LowPin and HighPin are
            // valid before the plugin raises its first change event.
            if (pinPoints != null)
            {
                pinPoints.PinPointModeChanged += OnPinPointModeChanged;
                pinPoints.PinPointsChanged += OnPinPointsChanged;
                Tuple<PinPointMode, int, int> pinPointState = pinPoints.PinPointModusAndIndicees;
                pinPointMode = pinPointState.Item1;
                lowPin = pinPointState.Item2;
                highPin = pinPointState.Item3;
            }

            if (heightLimitEditor != null)
            {
                heightLimitEditor.SpawnInternalHeightLimitEditor += OnSpawnHeightLimitEditor;
            }

            // The plugin's current configuration is turned into a definition patch so the model
            // matches the plugin before the first Update; for legacy plugins the bytes come from
            // GetGllConfiguration, otherwise from the GLL ASCII text.
            byte[] configurationData = ReadConfiguration();
            ApplyConfiguration(configurationData);
            // Because the stage is FinishedDrawing, ShouldTreatAsDrag turns this initial update
            // into a Drag stage for plugin instances.
            Update(this, ChangeFlags.Text, ProjectChangedStage.FinishedDrawing);

            if (autoSplay != null)
            {
                autoSplay.AutoSplayRequested += OnAutoSplayRequested;
            }
            // Position and orientation are pushed last so that both the definition state and the
            // plugin's source properties reflect Settings and Mode after the configuration patch.
            ApplyPosition();
            ApplyOrientation();
            Monitor.State.StateChanged += OnMonitorStateChanged;
        }

        /// <summary>
        /// Builds a new list of description and image pairs from the report provider's additional
        /// rigging info on each call; it returns an empty list when there is no provider or no
        /// rigging info.
        /// </summary>
        public override List<Tuple<string, Image>> Thumbnails
        {
            get
            {
                if (reportProvider != null && reportProvider.AdditionalRiggingInfo != null)
                {
                    List<Tuple<string, Image>> list = new List<Tuple<string, Image>>();

                    foreach (IReportGraphics riggingInfo in reportProvider.AdditionalRiggingInfo)
                    {
                        Image addRigInfo = riggingInfo.Image.Image;
                        string text = riggingInfo.Description;
                        list.Add(new Tuple<string, Image>(text, addRigInfo));
                    }

                    return list;
                }

                return new List<Tuple<string, Image>>();
            }
        }

        public override IMouseHandles Mouse
        {
            get { return mouseHandles; }
        }

        public IReportProviderV2 ReportProviderV2
        {
            get { return reportProviderV2; }
        }

        /// <summary>
        /// With the preferred optimization engine active the source always reports Stage.Locked;
        /// otherwise it uses the base behaviour.
        /// </summary>
        public override Stage Style
        {
            get
            {
                if (usesPreferredOptimizationEngine)
                {
                    return Stage.Locked;
                }
                return base.Style;
            }
        }

        /// <summary>
        /// The handle is fetched first, then SyncPlacement pushes the origin, unit system, position
        /// and orientation, so the embedded GUI shows current values; embeddedGui is only set for
        /// legacy plugins.
        /// </summary>
        public IntPtr GuiHandle
        {
            get
            {
                IntPtr controlContainer = embeddedGui.GetGuiHandle();
                SyncPlacement();
                return controlContainer;
            }
        }

        /// <summary>
        /// Only plugin instances set winFormsGui; the placement sync is skipped when there is no
        /// GUI to show.
        /// </summary>
        public object WinFormsGui
        {
            get
            {
                if (winFormsGui == null)
                {
                    return null;
                }
                SyncPlacement();
                return winFormsGui;
            }
        }

        /// <summary>
        /// Reading the label stores "default" in the plugin's properties when it has none, so the
        /// getter never returns null.
        /// </summary>
        public override string Label
        {
            get
            {
                if (sourceProperties.Label == null)
                {
                    sourceProperties.Label = "default";
                }

                return sourceProperties.Label;
            }

            set { sourceProperties.Label = value; }
        }

        /// <summary>
        /// True when the label equals the definition description, or is that description followed
        /// by a space and one to five digits; with description "Array", the label "Array 12"
        /// matches but "Array 123456" and "Array12" do not.
        /// </summary>
        public override bool IsLoaded
        {
            get
            {
                // First, the "simple" check
                if (Info.Description == sourceProperties.Label)
                {
                    return true;
                }

                // Second, a check using a regular expression
                var re = new Regex("^" + Regex.Escape(Info.Description ?? string.Empty) + " [0-9]{1,5}$");
                if (re.IsMatch(sourceProperties.Label))
                {
                    return true;
                }

                return false;
            }
        }

        public LoudspeakerDefinition LoudspeakerData
        {
            get
            {
                return loudspeakerDefinition;
            }
        }

        public ClusterDefinition ClusterData
        {
            get
            {
                return clusterDefinition;
            }
        }

        public virtual ClusterLayout LinearraySystem
        {
            get
            {
                return linearrayDefinition;
            }
        }

        /// <summary>
        /// Returns the height of whichever definition is active; any kind other than the three
        /// handled ones throws.
        /// </summary>
        public override double Depth
        {
            get
            {
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Loudspeaker:
                        return loudspeakerDefinition.Loudspeaker.Height;
                    case SystemDefinitionType.Cluster:
                        return clusterDefinition.Cluster.Height;
                    case SystemDefinitionType.Linearray:
                        return linearrayDefinition.Linearray.Properties.Height;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// Only line arrays can be ready; the answer comes from whether the loaded cabinet is
        /// dynamic.
        /// </summary>
        public override bool IsReady
        {
            get
            {
                if (Info.Kind != SystemDefinitionType.Linearray)
                {
                    return false;
                }

                return linearrayDefinition.Linearray.Properties.Cabinet.LoadedCabinet.IsDynamic;
            }
        }

        public bool IsLinearray
        {
            get
            {
                return Info.Kind == SystemDefinitionType.Linearray;
            }
        }

        /// <summary>
        /// Merges all outlines drawn at the source's own X and Y into one path and returns the top
        /// of its bounds. With x and y equal to Settings, the horizontal offset in GetOutlines is
        /// zero, so only height and vertical rotation move the shapes.
        /// </summary>
        public override double Progress
        {
            get
            {
                List<GraphicsPath> outlines = GetOutlines(Settings.X, Settings.Y, false);
                GraphicsPath graphicsPath = new GraphicsPath();
                foreach (GraphicsPath item in outlines)
                {
                    graphicsPath.AddPath(item, false);
                }

                RectangleF rectangleF = graphicsPath.GetBounds();

                return rectangleF.Top;
            }
        }

        /// <summary>
        /// Definition coordinates are turned back into workspace coordinates with a
        /// counterclockwise quarter turn, the inverse of the clockwise turn ApplyPosition applies
        /// to Settings.
        /// </summary>
        public IEdgeRef CabinetLocation
        {
            get
            {
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Linearray:
                        return GeometryExtensions.RotateQuarterCcw(linearrayDefinition.Linearray.Properties.Location);
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// Returns one rotated location per element name of the loaded cabinet, in element name
        /// order; other kinds throw.
        /// </summary>
        public List<IEdgeRef> AllElementLocations
        {
            get
            {
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Linearray:
                        List<IEdgeRef> list = new List<IEdgeRef>();
                        ElementName[] names = linearrayDefinition.Linearray.Properties.Cabinet.LoadedCabinet.ElementNames.ToArray();
                        for (int i = 0; i < names.Length; i++)
                        {
                            list.Add(GeometryExtensions.RotateQuarterCcw(names[i].Location));
                        }
                        return list;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// Loudspeakers yield one point, clusters and line arrays one per element in element order,
        /// and other kinds an empty list.
        /// </summary>
        public List<IEdgeRef> ElementReferencePoints
        {
            get
            {
                List<IEdgeRef> list = new List<IEdgeRef>();
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Loudspeaker:
                        list.Add(GeometryExtensions.RotateQuarterCcw(loudspeakerDefinition.Loudspeaker.Element.ReferencePoint));
                        break;
                    case SystemDefinitionType.Cluster:
                        for (int i = 0; i < clusterDefinition.Cluster.Elements.Count; i++)
                            list.Add(GeometryExtensions.RotateQuarterCcw(clusterDefinition.Cluster.Elements[i].ReferencePoint));
                        break;
                    case SystemDefinitionType.Linearray:
                        for (int i = 0; i < linearrayDefinition.Linearray.Properties.Elements.Count; i++)
                            list.Add(GeometryExtensions.RotateQuarterCcw(linearrayDefinition.Linearray.Properties.Elements[i].ReferencePoint));
                        break;
                }
                return list;
            }
        }

        /// <summary>
        /// Returns Angles[1] of each element unconverted; the drawing code divides the same value
        /// by 2π and multiplies by 360, so the values are in radians.
        /// </summary>
        public List<double> ElementTiltAngles
        {
            get
            {
                List<double> list = new List<double>();
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Loudspeaker:
                        list.Add(loudspeakerDefinition.Loudspeaker.Element.Angles[1]);
                        break;
                    case SystemDefinitionType.Cluster:
                        for (int i = 0; i < clusterDefinition.Cluster.Elements.Count; i++)
                            list.Add(clusterDefinition.Cluster.Elements[i].Angles[1]);
                        break;
                    case SystemDefinitionType.Linearray:
                        for (int i = 0; i < linearrayDefinition.Linearray.Properties.Elements.Count; i++)
                            list.Add(linearrayDefinition.Linearray.Properties.Elements[i].Angles[1]);
                        break;
                }
                return list;
            }
        }

        /// <summary>
        /// One flag per element, in element order, telling whether its stack has any entries.
        /// </summary>
        public List<bool> ElementHasStackEntries
        {
            get
            {
                List<bool> list = new List<bool>();
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Loudspeaker:
                        list.Add(loudspeakerDefinition.Loudspeaker.Element.Stack.Entries.Count > 0);
                        break;
                    case SystemDefinitionType.Cluster:
                        for (int i = 0; i < clusterDefinition.Cluster.Elements.Count; i++)
                            list.Add(clusterDefinition.Cluster.Elements[i].Stack.Entries.Count > 0);
                        break;
                    case SystemDefinitionType.Linearray:
                        for (int i = 0; i < linearrayDefinition.Linearray.Properties.Elements.Count; i++)
                            list.Add(linearrayDefinition.Linearray.Properties.Elements[i].Stack.Entries.Count > 0);
                        break;
                }
                return list;
            }
        }

        public virtual PinPointMode PinPointMode
        {
            get { return pinPointMode; }
        }

        public int LowPin
        {
            get { return lowPin; }
        }

        public int HighPin
        {
            get { return highPin; }
        }

        /// <summary>
        /// Non line arrays throw, and any mode other than SplayAngle yields 0. Otherwise the splay
        /// at lowPin is converted to degrees and negated; for example, 0.0872665 rad becomes -5°,
        /// which is then referenced to the vertical orientation.
        /// </summary>
        public Angle2 SelectedPinPointSplayAngle
        {
            get
            {
                if (Info.Kind != SystemDefinitionType.Linearray)
                {
                    throw new Exception();
                }

                if (pinPointMode != PinPointMode.SplayAngle)
                {
                    return new Angle2(0d);
                }

                Angle2 angle = new Angle2(-(linearrayDefinition.Linearray.GetSplayAngleAt(lowPin) / Math.PI * 180d));
                angle.ApplyReference(Mode.Vertical);
                return angle;
            }
        }

        /// <summary>
        /// Returns the state object of the active definition; unlike the other kind switches, the
        /// exception here names the unsupported kind.
        /// </summary>
        public override PathState Timer
        {
            get
            {
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Loudspeaker:
                        return loudspeakerDefinition.State;
                    case SystemDefinitionType.Cluster:
                        return clusterDefinition.State;
                    case SystemDefinitionType.Linearray:
                        return linearrayDefinition.State;
                    default:
                        throw new Exception("Type not supported: " + Info.Kind);
                }
            }
        }

        public override IDocumentSession Surface
        {
            get { return Filter; }
        }

        public override IFlowGroup Owner3
        {
            get { return Network; }
        }

        /// <summary>
        /// Used as the system for auto-splay. A splayable legacy system is preferred, line arrays
        /// fall back to a PathCollection over Controller, and anything else yields null.
        /// </summary>
        private IPathCollection SystemView
        {
            get
            {
                if (splayableSystem != null)
                {
                    return new SystemAdapter(splayableSystem);
                }
                if (Info.Kind == SystemDefinitionType.Linearray)
                {
                    return new PathCollection(Controller);
                }
                return null;
            }
        }

        /// <summary>
        /// Forwards the array's ASCII configuration to a plugin instance whenever element poses
        /// change, except for changes caused by this class's own ApplyPatch calls.
        /// </summary>
        private void OnElementsChanged(IEnumerable<Tuple<ArrayElement, PropertyChangedEventArgs>> changes)
        {
            if (!isApplyingPatch && externalGll != null)
            {
                externalGll.SetAsciiXglc(linearrayDefinition.AsciiConfiguration);
            }
        }

        /// <summary>
        /// Legacy plugins return binary configuration whose encoding value is ignored here; plugin
        /// instances return the ASCII text from externalGll, which is only set on that path.
        /// </summary>
        private byte[] ReadConfiguration()
        {
            if (configuration != null)
            {
                byte[] data;
                int encoding;
                configuration.GetGllConfiguration(out data, out encoding);
                return data;
            }
            return externalGll.GetAsciiXglc();
        }

        /// <summary>
        /// Chooses the loading path by whether the repository session offers IPluginInfo; only when
        /// it does not is the legacy interface set required.
        /// </summary>
        private void LoadPlugin(IStyleProvider styleProvider)
        {
            ISearchSession session = SystemDefinitionRepository.Current.Build(styleProvider);
            if (session.HasMatch(new Type[] { typeof(IPluginInfo) }))
            {
                LoadPluginInstance(session);
                return;
            }
            LoadLegacyPlugin(session);
        }

        /// <summary>
        /// The undo stack and the shared CommonGuiConfig are injected before any model, controller
        /// or GUI is requested from the instance. The legacy model then supplies properties, pin
        /// points, messages and the report provider, and the legacy GUI supplies auto-splay and the
        /// height-limit editor.
        /// </summary>
        private void LoadPluginInstance(ISearchSession session)
        {
            isPluginInstance = true;
            pluginInstance = (IPluginInstance)session.Search(new Type[] { typeof(IPluginInstance) }, this).First();
            pluginInstance.InjectModel<IUndoStack>(undoStack);
            commonGuiConfig = new CommonGuiConfig();
            pluginInstance.InjectModel<CommonGuiConfig>(commonGuiConfig);
            externalGll = pluginInstance.GetModel<IExternalGll>();
            externalPersistence = pluginInstance.GetModel<IExternalPersistence>();
            externalPropertiesController = pluginInstance.CreateController<IExternalPropertiesController>();
            ILegacyExternalGui legacyGui = pluginInstance.CreateGui<ILegacyExternalGui>();
            ILegacyExternalModel legacyModel = pluginInstance.GetModel<ILegacyExternalModel>();
            sourceProperties = legacyModel.SourceProperties;
            pinPoints = legacyModel.LinearrayPinPoints;
            messages = legacyModel.Messages;
            winFormsGui = externalPropertiesController.WinFormsGui;
            autoSplay = legacyGui.AutoSplay;
            reportProvider = legacyModel.ReportProvider;
            heightLimitEditor = legacyGui.HeightLimitEditor;
            externalGll.XglcChanged += OnXglcChanged;
        }

        /// <summary>
        /// Plugin instance configuration changes use encoding 0 and count as finished, so
        /// HandleConfigurationChange applies ChangeFlags.Text at the Drag stage.
        /// </summary>
        private void OnXglcChanged()
        {
            HandleConfigurationChange(externalGll.GetAsciiXglc(), 0, true);
        }

        /// <summary>
        /// The four required interfaces must all be offered or loading throws. Each optional
        /// interface is added only if the session matches it alone, and the combined set is then
        /// checked again, so one incompatible optional interface throws instead of being skipped.
        /// </summary>
        private void LoadLegacyPlugin(ISearchSession session)
        {
            List<Type> requiredTypes = new List<Type>() { typeof(IMouseHandles), typeof(IConfiguration), typeof(ISourceProperties), typeof(IEmbeddedGui) };
            List<Type> optionalTypes = new List<Type>();
            optionalTypes.Add(typeof(IOptimizerWithFilterExport));
            optionalTypes.Add(typeof(ILinearrayPinPoints));
            optionalTypes.Add(typeof(IMessages));
            optionalTypes.Add(typeof(IAutoSplay));
            optionalTypes.Add(typeof(ISplayableSystem));
            optionalTypes.Add(typeof(IReportProviderV2));
            optionalTypes.Add(typeof(ISignalNetworkController));
            optionalTypes.Add(typeof(IOptimizationEngine));
            optionalTypes.Add(typeof(IGuiTheme));
            if (!session.HasMatch(requiredTypes))
            {
                throw new Exception("Interface set needed for external sound source dll not supported: " + session.Query);
            }
            foreach (Type type in optionalTypes)
            {
                if (session.HasMatch(new List<Type>() { type }))
                {
                    requiredTypes.Add(type);
                }
            }
            if (!session.HasMatch(requiredTypes))
            {
                throw new Exception("Interface set needed for external sound source dll not supported: " + session.Query);
            }
            // Each returned item is assigned to the first interface in this chain that it
            // implements, so an object implementing several of them fills only one field.
            // IReportProvider and IHeightLimitEditor are never requested, but are picked up if a
            // returned item implements them.
            foreach (object item in session.Search(requiredTypes, this))
            {
                if (item is IMouseHandles)
                {
                    mouseHandles = (IMouseHandles)item;
                }
                else if (item is ISourceProperties)
                {
                    sourceProperties = (ISourceProperties)item;
                }
                else if (item is IOptimizerWithFilterExport)
                {
                    optimizer = (IOptimizerWithFilterExport)item;
                }
                else if (item is ILinearrayPinPoints)
                {
                    pinPoints = (ILinearrayPinPoints)item;
                }
                else if (item is IMessages)
                {
                    messages = (IMessages)item;
                }
                else if (item is IConfiguration)
                {
                    configuration = (IConfiguration)item;
                }
                else if (item is IEmbeddedGui)
                {
                    embeddedGui = (IEmbeddedGui)item;
                }
                else if (item is IAutoSplay)
                {
                    autoSplay = (IAutoSplay)item;
                }
                else if (item is IReportProvider)
                {
                    reportProvider = (IReportProvider)item;
                }
                else if (item is IHeightLimitEditor)
                {
                    heightLimitEditor = (IHeightLimitEditor)item;
                }
                else if (item is ISplayableSystem)
                {
                    splayableSystem = (ISplayableSystem)item;
                }
                else if (item is IReportProviderV2)
                {
                    reportProviderV2 = (IReportProviderV2)item;
                }
                else if (item is ISignalNetworkController)
                {
                    signalNetworkController = (ISignalNetworkController)item;
                    // The signal network wraps Filter, which is why the session must already exist
                    // when loading runs; Assign, Contains and Clone build a fresh one the same
                    // way.
                    signalNetwork = new SignalNetwork(Filter);
                    signalNetworkController.SignalNetwork = signalNetwork;
                }
                else if (item is IOptimizationEngine && "Drarovo" == ((IOptimizationEngine)item).PreferredOptimizationEngineUniqueIdentifier)
                {
                    usesPreferredOptimizationEngine = true;
                }
            }
        }

        /// <summary>
        /// Origin, units, position and orientation are pushed in that order before the GUI is
        /// shown; roll is sent as 0 here, whereas ApplyOrientation sends Mode.Roll.
        /// </summary>
        private void SyncPlacement()
        {
            sourceProperties.SetOrigin(ConversionMath.OriginX, ConversionMath.OriginY, 0d);
            ApplyUnitSystem();
            sourceProperties.SetPosition(Settings.X, Settings.Y, Settings.Z);
            sourceProperties.SetOrientation(Mode.Horizontal.Radians, Mode.Vertical.Radians, 0d);
        }

        /// <summary>
        /// Legacy plugins receive the length of one unit in display units together with the unit
        /// name. Plugin instances get Metric only when the unit name is exactly "m" and Imperial
        /// otherwise, and that assignment raises ActiveUnitSystemChanged.
        /// </summary>
        private void ApplyUnitSystem()
        {
            if (configuration != null)
            {
                configuration.SetUnitOfLength((double)DisplayUnits.ToDisplayLength(1f), DisplayUnits.UnitName);
                return;
            }
            commonGuiConfig.ActiveUnitSystem = DisplayUnits.UnitName == "m" ? UnitSystem.Metric : UnitSystem.Imperial;
        }

        /// <summary>
        /// Only legacy plugins supply mouse handles; the adapter receives the configuration object
        /// together with the original handles.
        /// </summary>
        private void WrapMouseHandles()
        {
            if (mouseHandles != null)
            {
                mouseHandles = new MouseHandlesAdapter(mouseHandles, configuration);
            }
        }

        /// <summary>
        /// Detaches the handlers the constructor and InitializeSession attached, and disposes the
        /// plugin instance last, after the source's own subscriptions to it are removed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (autoSplay != null)
            {
                autoSplay.AutoSplayRequested -= OnAutoSplayRequested;
            }
            if (heightLimitEditor != null)
            {
                heightLimitEditor.SpawnInternalHeightLimitEditor -= OnSpawnHeightLimitEditor;
            }
            if (configuration != null)
            {
                configuration.GllConfigurationChanged -= OnGllConfigurationChanged;
            }
            if (externalGll != null)
            {
                externalGll.XglcChanged -= OnXglcChanged;
            }
            sourceProperties.LabelChanged -= OnLabelChanged;
            sourceProperties.OrientationChanged -= OnOrientationChanged;
            sourceProperties.PositionChanged -= OnPositionChanged;
            Updated2 -= OnUpdated;
            if (pinPoints != null)
            {
                pinPoints.PinPointModeChanged -= OnPinPointModeChanged;
                pinPoints.PinPointsChanged -= OnPinPointsChanged;
            }
            DisplayUnits.UnitsChanged -= OnUnitsChanged;
            ConversionMath.OriginChanged -= OnOriginChanged;
            Filter.Changed -= OnSessionChanged;
            if (pluginInstance != null)
            {
                ((IDisposable)pluginInstance).Dispose();
            }
        }

        /// <summary>
        /// Exports array results using each line array element's weight and the current session; it
        /// reads LinearraySystem and casts Appearance to ClusterLayout for whatever kind is loaded.
        /// </summary>
        public override void Select(ChainConfig chain)
        {
            OffsetSpectrumProcessor processor = new OffsetSpectrumProcessor(LinearraySystem.Linearray.Properties.Elements.Select(element => element.Weight).ToList(), Filter, (ClusterLayout)(object)Appearance);
            ArrayResultExporter exporter = new ArrayResultExporter(chain, Filter, GeometryHelper.Start, Label, processor, clock, timer);
            exporter.Export();
        }

        /// <summary>
        /// Callers should check this before GetMessages, which enumerates messages without a null
        /// check.
        /// </summary>
        public bool HasMessages()
        {
            return messages != null;
        }

        /// <summary>
        /// Each plugin message becomes a CredentialData whose phase ToDragPhase derives from the
        /// message type, keeping its category and text.
        /// </summary>
        public IList<CredentialData> GetMessages()
        {
            List<CredentialData> list = new List<CredentialData>();
            foreach (Message message in messages.CompleteMessageList)
            {
                list.Add(new CredentialData(ToDragPhase(message.Type), message.Category, message.Text));
            }
            return list;
        }

        /// <summary>
        /// Cached paths are rebuilt only when there is no cache or when x, y or the angle in
        /// degrees differ from ArcAngle, ArcRadius and OrientationSnapshot.Degrees; otherwise the
        /// same list is returned. A rebuild is the base paths plus one combined path of all element
        /// shapes.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double x, double y, Angle2 angle)
        {
            if (CachedPaths == null || ArcAngle != x || ArcRadius != y || OrientationSnapshot.Degrees != angle.Degrees)
            {
                CachedPaths = base.BuildPaths(x, y, angle);
                GraphicsPath combined = new GraphicsPath();
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Loudspeaker:
                        {
                            ArrayElement element = loudspeakerDefinition.Loudspeaker.Element;
                            List<Vector32> segments = ContourExtractor.BuildSegments(element.Geometry.Contour);
                            IEdgeRef location = element.Location;
                            // Element angles are stored in radians; dividing by 2π and multiplying
                            // by 360 gives degrees, so π/2 becomes 90°.
                            Angle2 firstAngle = new Angle2(element.Angles[0] / 2d / Math.PI * 360d);
                            Angle2 secondAngle = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                            foreach (GraphicsPath path in ContourExtractor.TransformSegmentPaths(segments, location, firstAngle, secondAngle, Settings, Mode.Horizontal, Mode.Vertical, x, y, angle))
                            {
                                combined.AddPath(path, false);
                            }
                        }
                        break;
                    case SystemDefinitionType.Cluster:
                        for (int i = 0; i < clusterDefinition.Cluster.Elements.Count; i++)
                        {
                            ArrayElement element = clusterDefinition.Cluster.Elements[i];
                            List<Vector32> segments = ContourExtractor.BuildSegments(element.Geometry.Contour);
                            IEdgeRef location = element.Location;
                            Angle2 firstAngle = new Angle2(element.Angles[0] / 2d / Math.PI * 360d);
                            Angle2 secondAngle = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                            foreach (GraphicsPath path in ContourExtractor.TransformSegmentPaths(segments, location, firstAngle, secondAngle, Settings, Mode.Horizontal, Mode.Vertical, x, y, angle))
                            {
                                combined.AddPath(path, false);
                            }
                        }
                        break;
                    case SystemDefinitionType.Linearray:
                        // A line array also draws its cabinet contour, projected relative to the
                        // source without per-element placement, before the individual elements.
                        foreach (GraphicsPath path in ContourExtractor.ProjectRelativeSegments(ContourExtractor.BuildSegments(linearrayDefinition.Linearray.Properties.Cabinet.LoadedCabinet.Contour), Settings, Mode.Horizontal, Mode.Vertical, x, y, angle))
                        {
                            combined.AddPath(path, false);
                        }
                        for (int i = 0; i < linearrayDefinition.Linearray.Properties.Elements.Count; i++)
                        {
                            ArrayElement element = linearrayDefinition.Linearray.Properties.Elements[i];
                            List<Vector32> segments = ContourExtractor.BuildSegments(element.Geometry.Contour);
                            IEdgeRef location = element.Location;
                            Angle2 firstAngle = new Angle2(element.Angles[0] / 2d / Math.PI * 360d);
                            Angle2 secondAngle = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                            foreach (GraphicsPath path in ContourExtractor.TransformSegmentPaths(segments, location, firstAngle, secondAngle, Settings, Mode.Horizontal, Mode.Vertical, x, y, angle))
                            {
                                combined.AddPath(path, false);
                            }
                        }
                        break;
                }
                CachedPaths.Add(combined);
            }
            return CachedPaths;
        }

        /// <summary>
        /// Returns only the currently selected element's shape; a loudspeaker has a single element,
        /// so any non-negative index selects it.
        /// </summary>
        public override List<GraphicsPath> GetPaths(double x, double y)
        {
            switch (Info.Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    if (activeElementIndex >= 0)
                    {
                        List<GraphicsPath> paths = new List<GraphicsPath>();
                        ArrayElement element = loudspeakerDefinition.Loudspeaker.Element;
                        Angle2 tilt = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                        foreach (GraphicsPath path in ContourExtractor.PlaceContourPaths(element.Geometry.Contour, element.Location, tilt))
                        {
                            paths.Add(path.Clone() as GraphicsPath);
                        }
                        Matrix matrix = new Matrix();
                        // The offset projects the vector from (x, y) to the source onto the
                        // horizontal aiming direction; with the source at (3, 4), x and y at (0,
                        // 0) and a horizontal angle of 0, it is 3. GDI+ prepends Rotate, so points
                        // are rotated by the vertical angle first and then moved by the offset and
                        // by the height Z.
                        float offset = (float)((Settings.X - x) * Mode.Horizontal.Cos + (Settings.Y - y) * Mode.Horizontal.Sin);
                        matrix.Translate(offset, (float)Settings.Z);
                        matrix.Rotate((float)Mode.Vertical.Degrees);
                        foreach (GraphicsPath path in paths)
                        {
                            path.Transform(matrix);
                        }
                        return paths;
                    }
                    return new List<GraphicsPath>();
                case SystemDefinitionType.Cluster:
                    return GetSelectedElementPaths(x, y, clusterDefinition.Cluster.Elements);
                case SystemDefinitionType.Linearray:
                    return GetSelectedElementPaths(x, y, linearrayDefinition.Linearray.Properties.Elements);
                default:
                    return new List<GraphicsPath>();
            }
        }

        /// <summary>
        /// Out-of-range indices, including -1, give an empty list; the transform is still built,
        /// but there is nothing to apply it to.
        /// </summary>
        private List<GraphicsPath> GetSelectedElementPaths(double x, double y, IList<ArrayElement> elements)
        {
            List<GraphicsPath> paths = new List<GraphicsPath>();
            if (activeElementIndex > -1 && activeElementIndex < elements.Count)
            {
                ArrayElement element = elements[activeElementIndex];
                Angle2 tilt = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                foreach (GraphicsPath path in ContourExtractor.PlaceContourPaths(element.Geometry.Contour, element.Location, tilt))
                {
                    paths.Add(path.Clone() as GraphicsPath);
                }
            }
            Matrix matrix = new Matrix();
            float offset = (float)((Settings.X - x) * Mode.Horizontal.Cos + (Settings.Y - y) * Mode.Horizontal.Sin);
            matrix.Translate(offset, (float)Settings.Z);
            matrix.Rotate((float)Mode.Vertical.Degrees);
            foreach (GraphicsPath path in paths)
            {
                path.Transform(matrix);
            }
            return paths;
        }

        /// <summary>
        /// Draws the last line array element, or nothing when the array has no elements, with the
        /// same placement transform as the other drawing methods; other kinds throw.
        /// </summary>
        public List<GraphicsPath> GetLastElementPaths(double x, double y)
        {
            List<GraphicsPath> paths = new List<GraphicsPath>();
            if (Info.Kind == SystemDefinitionType.Linearray)
            {
                if (linearrayDefinition.Linearray.Properties.ElementCount > 0)
                {
                    ArrayElement element = linearrayDefinition.Linearray.Properties.Elements[linearrayDefinition.Linearray.Properties.ElementCount - 1];
                    Angle2 tilt = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                    foreach (GraphicsPath path in ContourExtractor.PlaceContourPaths(element.Geometry.Contour, element.Location, tilt))
                    {
                        paths.Add(path.Clone() as GraphicsPath);
                    }
                }
                Matrix matrix = new Matrix();
                float offset = (float)((Settings.X - x) * Mode.Horizontal.Cos + (Settings.Y - y) * Mode.Horizontal.Sin);
                matrix.Translate(offset, (float)Settings.Z);
                matrix.Rotate((float)Mode.Vertical.Degrees);
                foreach (GraphicsPath path in paths)
                {
                    path.Transform(matrix);
                }
                return paths;
            }
            throw new Exception();
        }

        /// <summary>
        /// The complement of GetPaths: every element except the selected one. A loudspeaker is
        /// drawn only when nothing is selected, and a line array always includes its cabinet
        /// contour.
        /// </summary>
        public override List<GraphicsPath> GetRegions(double x, double y)
        {
            switch (Info.Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    if (activeElementIndex < 0)
                    {
                        List<GraphicsPath> paths = new List<GraphicsPath>();
                        ArrayElement element = loudspeakerDefinition.Loudspeaker.Element;
                        Angle2 tilt = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                        foreach (GraphicsPath path in ContourExtractor.PlaceContourPaths(element.Geometry.Contour, element.Location, tilt))
                        {
                            paths.Add(path.Clone() as GraphicsPath);
                        }
                        Matrix matrix = new Matrix();
                        float offset = (float)((Settings.X - x) * Mode.Horizontal.Cos + (Settings.Y - y) * Mode.Horizontal.Sin);
                        matrix.Translate(offset, (float)Settings.Z);
                        matrix.Rotate((float)Mode.Vertical.Degrees);
                        foreach (GraphicsPath path in paths)
                        {
                            path.Transform(matrix);
                        }
                        return paths;
                    }
                    return new List<GraphicsPath>();
                case SystemDefinitionType.Cluster:
                    {
                        List<GraphicsPath> paths = new List<GraphicsPath>();
                        IList<ArrayElement> elements = clusterDefinition.Cluster.Elements;
                        for (int i = 0; i < elements.Count; i++)
                        {
                            if (i != activeElementIndex)
                            {
                                ArrayElement element = elements[i];
                                Angle2 tilt = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                                foreach (GraphicsPath path in ContourExtractor.PlaceContourPaths(element.Geometry.Contour, element.Location, tilt))
                                {
                                    paths.Add(path.Clone() as GraphicsPath);
                                }
                            }
                        }
                        Matrix matrix = new Matrix();
                        float offset = (float)((Settings.X - x) * Mode.Horizontal.Cos + (Settings.Y - y) * Mode.Horizontal.Sin);
                        matrix.Translate(offset, (float)Settings.Z);
                        matrix.Rotate((float)Mode.Vertical.Degrees);
                        foreach (GraphicsPath path in paths)
                        {
                            path.Transform(matrix);
                        }
                        return paths;
                    }
                case SystemDefinitionType.Linearray:
                    {
                        List<GraphicsPath> paths = new List<GraphicsPath>();
                        foreach (GraphicsPath path in ContourExtractor.BuildContourPaths(linearrayDefinition.Linearray.Properties.Cabinet.LoadedCabinet.Contour))
                        {
                            paths.Add((GraphicsPath)path.Clone());
                        }
                        IList<ArrayElement> elements = linearrayDefinition.Linearray.Properties.Elements;
                        for (int i = 0; i < elements.Count; i++)
                        {
                            if (i != activeElementIndex)
                            {
                                ArrayElement element = elements[i];
                                Angle2 tilt = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                                foreach (GraphicsPath path in ContourExtractor.PlaceContourPaths(element.Geometry.Contour, element.Location, tilt))
                                {
                                    paths.Add(path.Clone() as GraphicsPath);
                                }
                            }
                        }
                        Matrix matrix = new Matrix();
                        float offset = (float)((Settings.X - x) * Mode.Horizontal.Cos + (Settings.Y - y) * Mode.Horizontal.Sin);
                        matrix.Translate(offset, (float)Settings.Z);
                        matrix.Rotate((float)Mode.Vertical.Degrees);
                        foreach (GraphicsPath path in paths)
                        {
                            path.Transform(matrix);
                        }
                        return paths;
                    }
                default:
                    return new List<GraphicsPath>();
            }
        }

        /// <summary>
        /// Adds every element, plus the cabinet contour for line arrays, to the base outlines;
        /// includeAll is only passed to the base, and the placement transform is applied to the
        /// base paths as well.
        /// </summary>
        public override List<GraphicsPath> GetOutlines(double x, double y, bool includeAll)
        {
            List<GraphicsPath> paths = base.GetOutlines(x, y, includeAll);
            switch (Info.Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    {
                        ArrayElement element = loudspeakerDefinition.Loudspeaker.Element;
                        Angle2 tilt = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                        foreach (GraphicsPath path in ContourExtractor.PlaceContourPaths(element.Geometry.Contour, element.Location, tilt))
                        {
                            paths.Add(path.Clone() as GraphicsPath);
                        }
                    }
                    break;
                case SystemDefinitionType.Cluster:
                    for (int i = 0; i < clusterDefinition.Cluster.Elements.Count; i++)
                    {
                        ArrayElement element = clusterDefinition.Cluster.Elements[i];
                        Angle2 tilt = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                        foreach (GraphicsPath path in ContourExtractor.PlaceContourPaths(element.Geometry.Contour, element.Location, tilt))
                        {
                            paths.Add(path.Clone() as GraphicsPath);
                        }
                    }
                    break;
                case SystemDefinitionType.Linearray:
                    foreach (GraphicsPath path in ContourExtractor.BuildContourPaths(linearrayDefinition.Linearray.Properties.Cabinet.LoadedCabinet.Contour))
                    {
                        paths.Add((GraphicsPath)path.Clone());
                    }
                    for (int i = 0; i < linearrayDefinition.Linearray.Properties.Elements.Count; i++)
                    {
                        ArrayElement element = linearrayDefinition.Linearray.Properties.Elements[i];
                        Angle2 tilt = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                        foreach (GraphicsPath path in ContourExtractor.PlaceContourPaths(element.Geometry.Contour, element.Location, tilt))
                        {
                            paths.Add(path.Clone() as GraphicsPath);
                        }
                    }
                    break;
            }
            Matrix matrix = new Matrix();
            float offset = (float)((Settings.X - x) * Mode.Horizontal.Cos + (Settings.Y - y) * Mode.Horizontal.Sin);
            matrix.Translate(offset, (float)Settings.Z);
            matrix.Rotate((float)Mode.Vertical.Degrees);
            foreach (GraphicsPath path in paths)
            {
                path.Transform(matrix);
            }
            return paths;
        }

        /// <summary>
        /// Under ReadWriteLock, only a loudspeaker can yield a non-zero arc angle. It is converted
        /// from degrees to radians, so 90 becomes π/2, before the arc paths are built; clusters and
        /// line arrays return an empty list.
        /// </summary>
        public override List<GraphicsPath> GetSegments(double radius)
        {
            lock (ReadWriteLock)
            {
                double arcAngle = 0d;
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Loudspeaker:
                        arcAngle = loudspeakerDefinition.Loudspeaker.Element.Geometry.ArcAngle;
                        break;
                    case SystemDefinitionType.Cluster:
                        arcAngle = 0d;
                        break;
                    case SystemDefinitionType.Linearray:
                        arcAngle = 0d;
                        break;
                }
                if (arcAngle > 0d)
                {
                    return CreateArcPaths(arcAngle * Math.PI / 180d, radius);
                }
                return new List<GraphicsPath>();
            }
        }

        /// <summary>
        /// Undoes the drawing transform so the point can be tested against untransformed contours.
        /// Because GDI+ prepends each step, the height is removed first and then the vertical
        /// rotation is reversed; the horizontal offset is not removed.
        /// </summary>
        public override void Move(PointF point)
        {
            Matrix matrix = new Matrix();
            matrix.Rotate(-(float)Mode.Vertical.Degrees);
            matrix.Translate(0f, -(float)Settings.Z);
            PointF[] points = new PointF[] { point };
            matrix.TransformPoints(points);
            point = points[0];
            int hitIndex = -1;
            int count = 0;
            switch (Info.Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    count = 1;
                    break;
                case SystemDefinitionType.Cluster:
                    count = clusterDefinition.Cluster.ElementCount;
                    break;
                case SystemDefinitionType.Linearray:
                    count = linearrayDefinition.Linearray.Properties.ElementCount;
                    break;
            }
            // Every element containing the point is added to the selection, and the last such
            // element becomes active. For three elements with a hit on 0 and 2, both are added and
            // activeElementIndex becomes 2.
            for (int i = 0; i < count; i++)
            {
                ArrayElement element = null;
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Loudspeaker:
                        element = loudspeakerDefinition.Loudspeaker.Element;
                        break;
                    case SystemDefinitionType.Cluster:
                        element = clusterDefinition.Cluster.Elements[i];
                        break;
                    case SystemDefinitionType.Linearray:
                        element = linearrayDefinition.Linearray.Properties.Elements[i];
                        break;
                }
                Angle2 tilt = new Angle2(element.Angles[1] / 2d / Math.PI * 360d);
                foreach (GraphicsPath path in ContourExtractor.PlaceContourPaths(element.Geometry.Contour, element.Location, tilt))
                {
                    if (GeometryMath.IsPointInPolygon(point, path.PathPoints))
                    {
                        hitIndex = i;
                    }
                }
                if (hitIndex == i)
                {
                    selection.Add(element);
                }
            }
            // The selection is cleared only when nothing was hit; a hit adds to the selection
            // without removing earlier entries.
            if (hitIndex == -1)
            {
                selection.Clear();
            }
            activeElementIndex = hitIndex;
        }

        /// <summary>
        /// Begin2 and End2 are meant to be paired so the solver stays suspended only during the
        /// bracketed work.
        /// </summary>
        public override void Begin2()
        {
            if (Solver != null)
            {
                Solver.Suspend();
            }
        }

        public override void End2()
        {
            if (Solver != null)
            {
                Solver.Resume();
            }
        }

        /// <summary>
        /// Returns the active definition object itself for the current kind, or null for any other
        /// kind.
        /// </summary>
        public override object Clone2()
        {
            switch (Info.Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    return loudspeakerDefinition;
                case SystemDefinitionType.Cluster:
                    return clusterDefinition;
                case SystemDefinitionType.Linearray:
                    return linearrayDefinition;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Size or Rotation flags come from X, Y or Z changes, so the position patch is reapplied;
        /// Group comes from vertical angle changes, so the orientation is reapplied. The stage may
        /// then be changed to Drag before the base update runs.
        /// </summary>
        public override void Update(object sender, ChangeFlags flags, ProjectChangedStage stage)
        {
            if (flags.HasFlag(ChangeFlags.Size) || flags.HasFlag(ChangeFlags.Rotation))
            {
                ApplyPosition();
            }
            if (flags.HasFlag(ChangeFlags.Group))
            {
                ApplyOrientation();
            }
            ProjectChangedStage effectiveStage = stage;
            if (ShouldTreatAsDrag(flags, stage))
            {
                effectiveStage = ProjectChangedStage.Drag;
            }
            base.Update(sender, flags, effectiveStage);
        }

        /// <summary>
        /// For plugin instances every update except FinishedDragging or a pure Label change is
        /// reported as a drag; for example, Data at the FromGUI stage becomes Drag. Legacy sources
        /// always keep their stage.
        /// </summary>
        private bool ShouldTreatAsDrag(ChangeFlags flags, ProjectChangedStage stage)
        {
            return isPluginInstance && stage != ProjectChangedStage.FinishedDragging && flags != ChangeFlags.Label;
        }

        /// <summary>
        /// The plugin configuration bytes, auto-splay settings and network state are stored under
        /// keys derived from prefix, after the base data.
        /// </summary>
        public override void Unassign(SourceTarget target, string prefix)
        {
            base.Unassign(target, prefix);
            target.WriteBytes(prefix + ".DLLData", GetConfigurationState());
            Canvas.SaveTo(target, prefix + ".AutosplaySettings");
            SaveNetworkState(target, prefix);
        }

        private byte[] GetConfigurationState()
        {
            if (configuration != null)
            {
                return configuration.GetConfiguration();
            }
            return externalPersistence.GetState();
        }

        /// <summary>
        /// The orientation handler is detached while the plugin state loads; otherwise orientation
        /// notifications raised by the load would overwrite the Mode values just restored by
        /// base.Assign and trigger updates. A missing ".DLLData" entry yields an empty array.
        /// </summary>
        public override void Assign(SourceTarget target, string prefix)
        {
            base.Assign(target, prefix);
            sourceProperties.OrientationChanged -= OnOrientationChanged;
            ApplyConfigurationState(target.ReadBytes(prefix + ".DLLData", new byte[0]));
            sourceProperties.OrientationChanged += OnOrientationChanged;
            Canvas.LoadFrom(target, prefix + ".AutosplaySettings");
            ApplyPosition();
            ApplyOrientation();
            Rename(target, prefix);
            // Loading replaces the session state, so the controller gets a new SignalNetwork over
            // the current Filter, and the optimizer presenter is pointed at this source again.
            if (signalNetworkController != null)
            {
                signalNetwork = new SignalNetwork(Filter);
                signalNetworkController.SignalNetwork = signalNetwork;
            }
            if (optimizerPresenter != null)
            {
                optimizerPresenter.Target = this;
            }
        }

        /// <summary>
        /// Only legacy plugins can build a report table; plugin instances return an empty list.
        /// </summary>
        public List<TableRow> GetReportTable()
        {
            if (configuration != null)
            {
                return configuration.CreateReportTable();
            }
            return new List<TableRow>();
        }

        public void SendKeyToGui(Keys key)
        {
            if (embeddedGui != null)
            {
                embeddedGui.SendKey((int)key);
            }
        }

        /// <summary>
        /// Applies another source's state to this one when both are external sources with equal
        /// definition data, and returns false otherwise. It copies height and vertical angle, runs
        /// the base step, then moves the plugin configuration through a temporary document under
        /// prefix "C" before rebuilding the network and the presenter target.
        /// </summary>
        public override bool Contains(IWorkspaceItem item)
        {
            ExternalSoundSource other = item as ExternalSoundSource;
            if (other == null || other.Info.Data.CompareTo(Info.Data) != 0)
            {
                return false;
            }
            Settings.Z = other.Settings.Z;
            Mode.Vertical = other.Mode.Vertical.Copy();
            base.Contains(item);
            ProjectDocument document = new ProjectDocument();
            other.Unassign(document, "C");
            ApplyConfigurationState(document.ReadBytes("C.DLLData", new byte[0]));
            Rename(document, "C");
            Update(null, ChangeFlags.Lock, ProjectChangedStage.None);
            if (signalNetworkController != null)
            {
                signalNetwork = new SignalNetwork(Filter);
                signalNetworkController.SignalNetwork = signalNetwork;
            }
            if (optimizerPresenter != null)
            {
                optimizerPresenter.Target = this;
            }
            Show();
            ApplyPosition();
            ApplyOrientation();
            return true;
        }

        /// <summary>
        /// Builds a fresh source with the same dependencies, copies Settings and Mode and applies
        /// each one, then moves this source's plugin configuration and name into the clone through
        /// a temporary document. The clone gets its own signal network, and its presenter is
        /// pointed at the clone.
        /// </summary>
        public override object Clone()
        {
            ExternalSoundSource clone = new ExternalSoundSource(Info as SystemDefinitionView, GeometryHelper, Bounds, Range, ParentContext, selection, undoStack, flowProvider, sessionContextFactory, executionFactory, sessionFactory, convolverFactory, guiFramework, auditLogger, splayBoxSource, orientationSource, positionSource, rotationSource, permissions, clock, timer);
            clone.Settings = Settings.Clone();
            clone.ApplyPosition();
            clone.Mode = Mode.Clone();
            clone.ApplyOrientation();
            clone.Label = Label;
            ProjectDocument document = new ProjectDocument();
            Unassign(document, "C");
            clone.ApplyConfigurationState(document.ReadBytes("C.DLLData", new byte[0]));
            clone.Rename(document, "C");
            if (clone.signalNetworkController != null)
            {
                clone.signalNetwork = new SignalNetwork(clone.Filter);
                clone.signalNetworkController.SignalNetwork = clone.signalNetwork;
            }
            if (clone.optimizerPresenter != null)
            {
                clone.optimizerPresenter.Target = clone;
            }
            clone.Show();
            return clone;
        }

        private void ApplyConfigurationState(byte[] state)
        {
            if (configuration != null)
            {
                configuration.SetConfiguration(state);
                return;
            }
            externalPersistence.SetState(state);
        }

        /// <summary>
        /// True when any element's geometry has more than one channel, or when any of its stack
        /// entries uses a channel with more than one item; a loudspeaker is checked as a list of
        /// one element.
        /// </summary>
        public bool HasMultipleElements()
        {
            IList<ArrayElement> elements = new List<ArrayElement>();
            switch (Info.Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    elements.Add(loudspeakerDefinition.Loudspeaker.Element);
                    break;
                case SystemDefinitionType.Cluster:
                    elements = clusterDefinition.Cluster.Elements;
                    break;
                case SystemDefinitionType.Linearray:
                    elements = linearrayDefinition.Linearray.Properties.Elements;
                    break;
            }
            foreach (ArrayElement element in elements)
            {
                if (element.Geometry.Channels.Count > 1)
                {
                    return true;
                }
                if (element.Stack.Entries.Any(entry => entry.Channel.Items.Count > 1))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every step before the final FinishedDragging stage is flagged Interim. Dragging the
        /// Owner2 handle moves the source; dragging the LayoutInfo handle aims it horizontally
        /// toward the handle.
        /// </summary>
        protected override void ApplyDrag(object target, double x, double y, bool snap, PointSnapper snapper, ProjectChangedStage stage)
        {
            ChangeFlags interim = stage == ProjectChangedStage.FinishedDragging ? ChangeFlags.None : ChangeFlags.Interim;
            if (ReferenceEquals(target, Owner2))
            {
                Settings.X = x;
                Settings.Y = y;
                ApplyPosition();
                Update(Owner2.GetTarget(), ChangeFlags.Size | interim, stage);
                return;
            }
            if (ReferenceEquals(target, LayoutInfo))
            {
                // The horizontal angle comes from the vector between the source and the pointer;
                // the snapper's offset for the segment from the source to the handle is then added
                // in degrees before the orientation is applied.
                Mode.Horizontal.Radians = Angle2.FromDelta(x - Settings.X, y - Settings.Y);
                RefreshOrientation();
                Mode.Horizontal.Degrees += PointSnapper.GetOffset(snapper, new Segment[] { new Segment(new PointF((float)Settings.X, (float)Settings.Y), new PointF((float)((DragHandle)LayoutInfo).X, (float)((DragHandle)LayoutInfo).Y)) }, SizeMode.Small).Degrees;
                ApplyOrientation();
                Update(LayoutInfo.GetTarget(), ChangeFlags.Label | interim, stage);
            }
        }

        public override IEnumerable<IPosition> GetItems()
        {
            return SystemGeometry.GetSystemPoints(this);
        }

        /// <summary>
        /// Only plugin instances create an undo checkpoint on reset; legacy sources do nothing.
        /// </summary>
        public override void Reset()
        {
            if (isPluginInstance)
            {
                undoStack.CreateCheckpoint();
            }
        }

        /// <summary>
        /// The dialog edits a copy of Grid, so cancelling or leaving the values unchanged touches
        /// nothing. Accepted changes are copied into Grid and remembered as the last limits in the
        /// app settings, followed by a Layout update.
        /// </summary>
        private void OnSpawnHeightLimitEditor()
        {
            HeightLimitDialog dialog = new HeightLimitDialog();
            dialog.Text = string.Format(BRASATRA.Focus.Strings.HeightLimitDialogTitle, Label);
            LimitRange limit = new LimitRange();
            Grid.CopyTo(limit);
            dialog.Limit = limit;
            if (dialog.ShowDialog() == DialogResult.OK && !dialog.Limit.IsEqualTo(Grid))
            {
                dialog.Limit.CopyTo(Grid);
                MainWindow.AppSettings.LastUpperHeightLimit = dialog.Limit.UpperLimit;
                MainWindow.AppSettings.LastLowerHeightLimit = dialog.Limit.LowerLimit;
                Hide();
                Update(this, ChangeFlags.Layout, ProjectChangedStage.FromGUI);
            }
        }

        /// <summary>
        /// Reacts only when the flags equal exactly Layout, so combined flags are ignored. Each
        /// segment then becomes one HeightLimit error message, replacing the previous list.
        /// </summary>
        private void OnUpdated(object sender, ProjectChangeArgs e)
        {
            if (e.Flags != ChangeFlags.Layout)
            {
                return;
            }
            if (messages == null)
            {
                return;
            }
            List<IProjectElement> segments = Segments;
            externalMessages.Clear();
            foreach (IProjectElement segment in segments)
            {
                Message message = new Message() { Category = "HeightLimit", Type = MessageType.Error, Text = ValidationItem.BuildMessage(segment, this) };
                externalMessages.Add(message);
            }
            messages.ExternalMessages = externalMessages;
        }

        /// <summary>
        /// Uses SystemView, which may be null for loudspeakers and clusters without a splayable
        /// legacy system.
        /// </summary>
        private void OnAutoSplayRequested()
        {
            new BeamSteeringPresenter(ProjectModel.Current, SystemView, Canvas, new ReportFactoryBase.AutoSplayViewFactory()).UpdateView();
        }

        /// <summary>
        /// The session is created only once, under SyncRoot; later calls only raise the Network
        /// property change. Dispose detaches the Changed handler attached here.
        /// </summary>
        private void InitializeSession(Spectrum spectrum)
        {
            lock (SyncRoot)
            {
                if (Filter == null)
                {
                    Filter = sessionContextFactory.CreateContext(Network, spectrum);
                    Filter.Changed += OnSessionChanged;
                }
            }
            RaisePropertyChanged("Network");
        }

        /// <summary>
        /// Keeps the optimizer in sync with the session: structure changes replace its list of
        /// filter sets, and selection changes pass the session version as the selected set.
        /// </summary>
        private void OnSessionChanged(SoundSourceNetwork2.ChangeFlags flags)
        {
            if (optimizer == null)
            {
                return;
            }
            if (flags.HasFlag(SoundSourceNetwork2.ChangeFlags.Structure))
            {
                ((IOptimizer)optimizer).FilterSets = new List<Tuple<ulong, string>>(Filter.Names);
            }
            if (flags.HasFlag(SoundSourceNetwork2.ChangeFlags.Selection))
            {
                ((IOptimizer)optimizer).SelectedSet = Filter.Version;
            }
        }

        /// <summary>
        /// Settings are turned into definition coordinates with a clockwise quarter turn, the
        /// inverse of the counterclockwise turn used by CabinetLocation and the element location
        /// getters. The same position is then written to the plugin.
        /// </summary>
        private void ApplyPosition()
        {
            FilterPatch patch;
            switch (Info.Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    patch = loudspeakerDefinition.Loudspeaker.CreatePositionPatch(GeometryExtensions.RotateQuarterCw(new IEdgeRef(Settings.X, Settings.Y, Settings.Z)));
                    loudspeakerDefinition.State.Apply(patch);
                    break;
                case SystemDefinitionType.Cluster:
                    patch = clusterDefinition.Cluster.CreatePositionPatch(GeometryExtensions.RotateQuarterCw(new IEdgeRef(Settings.X, Settings.Y, Settings.Z)));
                    clusterDefinition.State.Apply(patch);
                    break;
                case SystemDefinitionType.Linearray:
                    patch = linearrayDefinition.Linearray.CreatePositionPatch(GeometryExtensions.RotateQuarterCw(new IEdgeRef(Settings.X, Settings.Y, Settings.Z)));
                    ApplyPatch(patch);
                    break;
            }
            sourceProperties.SetPosition(Settings.X, Settings.Y, Settings.Z);
        }

        /// <summary>
        /// The flag brackets the state change so that OnElementsChanged, fired by the change, skips
        /// forwarding the configuration back to the plugin.
        /// </summary>
        private void ApplyPatch(FilterPatch patch)
        {
            isApplyingPatch = true;
            linearrayDefinition.State.Apply(patch);
            isApplyingPatch = false;
        }

        /// <summary>
        /// Unlike SyncPlacement, this passes the current roll as well; line arrays go through
        /// ApplyPatch so the change is not echoed back to the plugin.
        /// </summary>
        private void ApplyOrientation()
        {
            FilterPatch patch;
            switch (Info.Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    patch = loudspeakerDefinition.Loudspeaker.CreateOrientationPatch(new OrientationAngles(Mode.Horizontal.Radians, Mode.Vertical.Radians, Mode.Roll.Radians));
                    loudspeakerDefinition.State.Apply(patch);
                    break;
                case SystemDefinitionType.Cluster:
                    patch = clusterDefinition.Cluster.CreateOrientationPatch(new OrientationAngles(Mode.Horizontal.Radians, Mode.Vertical.Radians, Mode.Roll.Radians));
                    clusterDefinition.State.Apply(patch);
                    break;
                case SystemDefinitionType.Linearray:
                    patch = linearrayDefinition.Linearray.CreateOrientationPatch(new OrientationAngles(Mode.Horizontal.Radians, Mode.Vertical.Radians, Mode.Roll.Radians));
                    ApplyPatch(patch);
                    break;
            }
            sourceProperties.SetOrientation(Mode.Horizontal.Radians, Mode.Vertical.Radians, Mode.Roll.Radians);
        }

        /// <summary>
        /// Runs under ReadWriteLock so the segment and drawing code that takes the same lock sees
        /// either the old or the new configuration; unknown kinds are ignored.
        /// </summary>
        private void ApplyConfiguration(byte[] data)
        {
            lock (ReadWriteLock)
            {
                FilterPatch patch;
                switch (Info.Kind)
                {
                    case SystemDefinitionType.Loudspeaker:
                        patch = loudspeakerDefinition.Loudspeaker.CreateConfigurationPatch(data);
                        loudspeakerDefinition.State.Apply(patch);
                        return;
                    case SystemDefinitionType.Cluster:
                        patch = clusterDefinition.Cluster.CreateConfigurationPatch(data);
                        clusterDefinition.State.Apply(patch);
                        return;
                    case SystemDefinitionType.Linearray:
                        patch = linearrayDefinition.Linearray.CreateConfigurationPatch(data);
                        ApplyPatch(patch);
                        return;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Events without configuration bytes are dropped.
        /// </summary>
        private void OnGllConfigurationChanged(object sender, GllConfigurationChangedEventArgs e)
        {
            if (e.Configuration != null)
            {
                HandleConfigurationChange(e.Configuration, e.Encoding, e.Finished);
            }
        }

        /// <summary>
        /// A finished legacy change gives Text at FinishedDragging, and an unfinished one gives
        /// Text plus Interim at Drag. Plugin instances always use the Drag stage, so
        /// ShouldTreatAsDrag matches them either way.
        /// </summary>
        private void HandleConfigurationChange(byte[] data, int encoding, bool finished)
        {
            ChangeFlags flags = finished ? ChangeFlags.Text : ChangeFlags.Text | ChangeFlags.Interim;
            ProjectChangedStage stage = finished && !isPluginInstance ? ProjectChangedStage.FinishedDragging : ProjectChangedStage.Drag;
            ApplyConfiguration(data);
            Update(this, flags, stage);
        }

        private void OnLabelChanged(object sender, SourceLabelChangedEventArgs e)
        {
            Update(this, ChangeFlags.Style, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Differences below 0.0001 rad are ignored. A horizontal change raises ChangeFlags.Label
        /// and a vertical change ChangeFlags.Group, and roll is not compared. Update then sees
        /// Group and applies the orientation a second time.
        /// </summary>
        private void OnOrientationChanged(object sender, SourceOrientationChangedEventArgs e)
        {
            ChangeFlags flags = ChangeFlags.None;
            if (Math.Abs(Mode.Horizontal.Radians - e.Hor) > 0.0001)
            {
                flags |= ChangeFlags.Label;
            }
            if (Math.Abs(Mode.Vertical.Radians - e.Ver) > 0.0001)
            {
                flags |= ChangeFlags.Group;
            }
            if (flags != ChangeFlags.None)
            {
                Mode.Horizontal.Radians = e.Hor;
                Mode.Vertical.Radians = e.Ver;
                ApplyOrientation();
                Update(sender, flags, ProjectChangedStage.FromGUI);
            }
        }

        /// <summary>
        /// Flags use a 0.0001 tolerance, while the values are copied on any exact difference. A
        /// shift of 0.00005 in X therefore updates Settings and the patch but calls Update with no
        /// flags; X and Y changes map to Size and Z changes to Rotation.
        /// </summary>
        private void OnPositionChanged(object sender, SourcePositionChangedEventArgs e)
        {
            ChangeFlags flags = Math.Abs(Settings.X - e.X) > 0.0001 || Math.Abs(Settings.Y - e.Y) > 0.0001 ? ChangeFlags.Size : ChangeFlags.None;
            flags = Math.Abs(Settings.Z - e.Z) > 0.0001 ? flags | ChangeFlags.Rotation : flags;
            if (Settings.X != e.X || Settings.Y != e.Y || Settings.Z != e.Z)
            {
                Settings.X = e.X;
                Settings.Y = e.Y;
                Settings.Z = e.Z;
                ApplyPosition();
                Update(sender, flags, ProjectChangedStage.FromGUI);
                Hide();
            }
        }

        /// <summary>
        /// Both pin point handlers store the plugin's values and issue a Data update from the GUI.
        /// </summary>
        private void OnPinPointModeChanged(PinPointMode mode)
        {
            pinPointMode = mode;
            Update(this, ChangeFlags.Data, ProjectChangedStage.FromGUI);
        }

        private void OnPinPointsChanged(int low, int high)
        {
            lowPin = low;
            highPin = high;
            Update(this, ChangeFlags.Data, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// The flag argument is ignored; the unit system is pushed again and a Layout update
        /// follows, which also refreshes the height-limit messages in OnUpdated.
        /// </summary>
        private void OnUnitsChanged(bool value)
        {
            ApplyUnitSystem();
            Update(this, ChangeFlags.Layout, ProjectChangedStage.None);
        }

        private void OnOriginChanged()
        {
            sourceProperties.SetOrigin(ConversionMath.OriginX, ConversionMath.OriginY, 0d);
        }

        /// <summary>
        /// Maps plugin message severities: Error to Cancel, Info to Idle and Warning to Active; any
        /// other type throws.
        /// </summary>
        private static DragPhase ToDragPhase(MessageType type)
        {
            switch (type)
            {
                case MessageType.Error:
                    return DragPhase.Cancel;
                case MessageType.Info:
                    return DragPhase.Idle;
                case MessageType.Warning:
                    return DragPhase.Active;
                default:
                    throw new Exception(string.Format("Unknown message type: {0}", type));
            }
        }

        /// <summary>
        /// Only legacy plugins accept air properties; plugin instances ignore the call.
        /// </summary>
        internal void SetAirProperties(double temperature, double humidity, double pressure, double speedOfSound)
        {
            if (configuration != null)
            {
                configuration.SetAirProperties(temperature, humidity, pressure, speedOfSound);
            }
        }

        /// <summary>
        /// Shared with a plugin instance through InjectModel. ApplyUnitSystem writes it, and every
        /// assignment raises ActiveUnitSystemChanged, even when the value does not change.
        /// </summary>
        private class CommonGuiConfig : ICommonGuiConfiguration
        {
            private UnitSystem activeUnitSystem;

            public UnitSystem ActiveUnitSystem
            {
                get
                {
                    return activeUnitSystem;
                }
                set
                {
                    activeUnitSystem = value;
                    EventHelper.Raise(ActiveUnitSystemChanged);
                }
            }

            public event Action ActiveUnitSystemChanged;
        }
    }
}
