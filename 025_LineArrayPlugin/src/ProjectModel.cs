/*
 * Holds the state of an acoustic project: scene settings (atmosphere values, ear heights, title
 * fields), the item managers passed to the constructor, the current selection, and the lists of
 * mapped sources and areas. The constructor wires the managers' events to handlers here, which
 * re-raise them as this model's own events, mostly Modified2 once an edit finishes. It then calls
 * Reset, which loads an empty default document. LoadSettings and Save exchange the same keys under
 * a prefix, and CreateSavedState serializes through Save, so IsModified can compare the current
 * bytes with the snapshot CaptureState took. Derived objects (atmosphere, band sets, layout
 * bitmap, weighting, settings) are cached, cleared when the values they depend on change, and
 * rebuilt lazily; UpdateRenderContext pushes a fresh render context to the DSP item, the workspace
 * and the channel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EASE.SB.Base;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    using ComplexSpectrum = SoundPath;

    /// <summary>
    /// Current and the global function properties are static and shared by every instance;
    /// ResetCurrent clears them.
    /// </summary>
    internal class ProjectModel : IDocumentContext, ObjectBase, IDisposable
    {
        #region CONSTANTS
        /// <summary>
        /// Key suffix of the stored global filter.
        /// </summary>
        private const string GlobalFilterKey = "Glob";
        #endregion

        #region CTOR
        /// <summary>
        /// CTOR.
        /// </summary>
        public ProjectModel(IObjectCollection soundSourceFactory, IDiagram audienceZoneManager,
            IWindowHost2 virtualDspItem, IStrokeSet receiverManager,
            IArchiveCodec archiveCodec, IItemSet sectionPlaneManager, string defaultName, ILayoutFactory layoutFactory)
        {
            this.defaultName = defaultName;
            // Each new model starts with the coordinate origin at (0,0); LoadSettings replaces it
            // with the stored Origin.X and Origin.Y.
            CoordinateConverter.SetOrigin(0d, 0d);

            // Initialize members.
            this.audienceZones = audienceZoneManager;
            this.sectionPlanes = sectionPlaneManager;
            this.receivers = receiverManager;
            this.virtualDspItem = virtualDspItem;
            // These are the same start values Reset applies, so the ear-height setters see no
            // change on a fresh model until a different value is set.
            earHeightSitting = 1.2;
            earHeightStanding = 1.7;
            earHeightCustom = 1.2;

            // The zone, plane and receiver handlers are attached before Reset runs, so their
            // events during the default load already reach this model. The workspace handlers are
            // attached only after Reset.
            this.audienceZones.SelectionChanged += OnAudienceZoneSelectionChanged;
            this.audienceZones.Resized += OnAudienceZoneResized;
            this.audienceZones.MouseDown += RaiseRenamed;

            this.sectionPlanes.Selected += OnSectionPlaneSelected;
            this.sectionPlanes.Detached += OnSectionPlaneDetached;
            this.sectionPlanes.Modified += RaiseRenamed;

            this.receivers.Clicked += OnReceiverClicked;
            this.receivers.Released += OnReceiverReleased;
            this.receivers.Dragged += RaiseRenamed;

            // This subscription is made before any outside listener can subscribe. Each Saving
            // raise therefore runs OnSaving first, which passes the current atmosphere values to
            // the workspace.
            Saving += OnSaving;

            // Palette, StartMarker, EndMarker and Resources are created lazily by this line.
            // Temperature, pressure and humidity still hold 0 here, and Reset later clears the
            // cached atmosphere so that the next Palette read uses the reset values.
            RenderContext parameters = new RenderContext(Palette, StartMarker, EndMarker, Resources);
            Options = new ChainConfig();
            // One channel over the context's frequencies. Its spectrum comes from the render
            // context, and Refresh follows every spectrum change: here, in Reset and in
            // UpdateRenderContext.
            channelInfo = new ChannelInfo2(1, true, parameters.Frequencies);
            channelInfo.Channels[0].SetSpectrum((ComplexSpectrum)parameters.Spectrum.Clone());
            channelInfo.Refresh();
            // The filter stage must exist before the workspace is created, because its
            // OutputBuffer is passed to the layout factory.
            filterStage = new FilterStage(Options, channelInfo);

            SourceRegistry = archiveCodec;
            workspace = layoutFactory.Create(parameters, filterStage.OutputBuffer, channelInfo, Options, soundSourceFactory, archiveCodec);
            // The DSP item must hold settings before Reset runs, because Reset rebuilds
            // channelInfo from virtualDspItem.Settings.
            this.virtualDspItem.Settings = parameters;

            // Default scene.
            Reset();

            this.workspace.ItemMoved += OnWorkspaceItemMoved;
            this.workspace.SelectionChanged += OnWorkspaceSelectionChanged;
            this.workspace.ItemRemoved += RaiseRenamed;

            // Hands the workspace's element list, as loaded by Reset, to the DSP item.
            this.virtualDspItem.Apply(this.workspace.Elements);
        }
        #endregion

        #region STATIC PROPERTIES
        /// <summary>
        /// Gets/Sets the currently active project model.
        /// </summary>
        public static ProjectModel Current { get; set; }

        /// <summary>
        /// Gets/Sets the global definitions (see Main Plugin).
        /// </summary>
        public static WeightFunction GlobalWeightFunction { get; set; }

        /// <summary>
        /// Gets/Sets the global definitions (see Main Plugin).
        /// </summary>
        public static CurveFunction GlobalCurveFunction { get; set; }

        /// <summary>
        /// Gets/Sets the global definitions (see Main Plugin).
        /// </summary>
        public static ArrayFunction GlobalArrayFunction { get; set; }

        /// <summary>
        /// Gets/Sets the global definitions (see Main Plugin).
        /// </summary>
        public static SplitHandler GlobalSplitHandler { get; set; }

        // The main window installs the four functions under these names (MainWindow 403-406);
        // the charts call two of them by what they give.
        public static CurveFunction LevelFunction { get { return GlobalCurveFunction; } set { GlobalCurveFunction = value; } }

        public static WeightFunction SourceLevelFunction { get { return GlobalWeightFunction; } set { GlobalWeightFunction = value; } }

        public static ArrayFunction BandLevelsFunction { get { return GlobalArrayFunction; } set { GlobalArrayFunction = value; } }

        public static SplitHandler FrequencyRangeFunction { get { return GlobalSplitHandler; } set { GlobalSplitHandler = value; } }

        /// <summary>
        /// Read-only names for the same backing statics, so a value set through any alias is seen
        /// through all of them.
        /// </summary>
        public static ArrayFunction BandLevelsProvider => GlobalArrayFunction;

        public static SplitHandler RatedBandwidthProvider => GlobalSplitHandler;

        /// <summary>The level one source gives at a mapping point (GlobalWeightFunction).</summary>
        public static double GetLevel(IDeviceInfo device, IWorkspaceItem source)
        {
            // The delegate is invoked directly. Before anything sets it, or after ResetCurrent,
            // the call throws NullReferenceException.
            return GlobalWeightFunction(device, source);
        }
        #endregion

        #region INSTANCE PROPERTIES

        #region MappingAudienceAreas
        /// <summary>
        /// Mapping audience area.
        /// </summary>
        public IList<IElement2> MappingAudienceAreas
        {
            get { return mappingAudienceAreas; }
            // Assigning a new list raises Closed; changing the existing list in place raises
            // nothing.
            set { mappingAudienceAreas = value; EventHelper.Raise(Closed); }
        }
        #endregion

        #region Placement
        /// <summary>
        /// Directional data, cabinets, ect..
        /// </summary>
        public PlacementOptions Placement { get; private set; }
        #endregion

        #region Name
        /// <summary>
        /// The file the project was opened from or last saved to; "" for a new project.
        /// </summary>
        public string FilePath { get { return this.layoutName; } set { layoutName = value; } }
        #endregion

        #region Project
        /// <summary>
        /// Indicator for changes made to the project.
        /// </summary>
        public bool IsModified { get { return !savedState.ContentEquals(CreateSavedState()); } }
        #endregion

        #region LayoutKind
        /// <summary>
        /// Gets/Sets the layout kind of the current scene.
        /// </summary>
        public LayoutBitmap.LayoutKind BitmapKind
        {
            get
            {
                return layoutKind;
            }
            set
            {
                // The equality guard skips the rebuild when the kind is unchanged. Otherwise the
                // cached bitmap is dropped so Resources creates one of the new kind, and
                // UpdateRenderContext passes it on.
                if (layoutKind == value)
                    return;

                layoutKind = value;
                layoutBitmap = null;
                UpdateRenderContext();
            }
        }
        #endregion

        #region A-Weighting
        /// <summary>
        /// Gets the A-weighting frequency-response for the current bands.
        /// </summary>
        public double[] AWeighting
        {
            get
            {
                // The cache is reused only while it has one entry per band of EndMarker. EndMarker
                // is never rebuilt in this class, so the array is in practice computed once.
                if (aWeighting != null && EndMarker.Count == aWeighting.Length) return aWeighting;

                aWeighting = new double[EndMarker.Count];
                for (int i = 0; i < EndMarker.Count; i++)
                {
                    double f = ((BandFrequencies)EndMarker).GetFrequency(i);
                    double fSquare = f * f;
                    double fQuad = fSquare * fSquare;

                    // Evaluates the standard A-weighting magnitude formula at each band's
                    // frequency. At 1000 Hz the raw value is about 0.794; the dB conversion and
                    // the added 2 bring that band close to 0 dB(A).
                    aWeighting[i] = (1.4884e8 * fQuad) / ((fSquare + 424.36000000000007) * (fSquare + 1.4884e8) *
                        Math.Sqrt(fSquare + 11599.29) * Math.Sqrt(fSquare + 544496.4099999999));

                    // dB(A)
                    aWeighting[i] = DecibelConverter.AmplitudeToDb(aWeighting[i]) + 2;
                }

                return aWeighting;
            }
        }
        #endregion

        #region Output
        /// <summary>
        /// Gets the output settings of the current scene.
        /// </summary>
        public OutputSettings Output
        {
            get
            {
                // Created on first read with GlobalWeightFunction as it is at that moment. Later
                // changes to the global function do not reach an existing OutputSettings through
                // this property.
                if (outputSettings != null) return outputSettings;

                outputSettings = new OutputSettings() { Function = GlobalWeightFunction };
                return outputSettings;
            }
        }
        #endregion

        #region Calculator
        /// <summary>
        /// Gets the background calculator of the current scene.
        /// </summary>
        public BackgroundCalculator Calculator
        {
            get
            {
                if (backgroundCalculator == null)
                {
                    backgroundCalculator = new BackgroundCalculator();
                    // Evaluator is static on BackgroundCalculator and is set only when this model
                    // first creates its calculator. It keeps whatever GlobalCurveFunction (the level
                    // at a marker) held at that moment.
                    BackgroundCalculator.Evaluator = GlobalCurveFunction;
                }
                return backgroundCalculator;
            }
        }
        
        /// <summary>The calculator of the level statistics (the shown level range) under the main window's name.</summary>
        public BackgroundCalculator ViewRange => Calculator;

        /// <summary>
        /// The system definitions the project's sources are made from (the repository the
        /// workspace reads); opening a project flushes its caches (wiqc) before the project's own
        /// definitions are imported.
        /// </summary>
        public IArchiveCodec SourceRegistry { get; private set; }

        /// <summary>
        /// The painter of the top view's level map (made on first use; it evaluates markers with
        /// the level function the model has then).
        /// </summary>
        public ICalculatorHost MappingBitmaps
        {
            get
            {
                if (mappingBitmaps == null)
                {
                    // As with Calculator, the level function is captured only when the painter is
                    // first created.
                    mappingBitmaps = new MappingBitmapsWorker { Calculator = GlobalCurveFunction };
                }
                return mappingBitmaps;
            }
        }
        #endregion

        #region PathKind
        /// <summary>
        /// Sets the path kind used for the band set.
        /// </summary>
        public Acoustics.PathKind BandPathKind
        {
            private get
            {
                return pathKind;
            }
            set
            {
                // The guard skips the rebuild when the kind is unchanged. A new path kind
                // invalidates the band set and everything built on it: the atmosphere is
                // constructed from StartMarker and the layout bitmap is part of the render
                // context, so all three are cleared before UpdateRenderContext rebuilds them.
                if (pathKind == value)
                    return;

                pathKind = value;
                atmosphere = null;
                bandSet = null;
                layoutBitmap = null;
                UpdateRenderContext();
            }
        }

        /// <summary>
        /// Gets the path kind used for the standard band set.
        /// </summary>
        private Acoustics.PathKind DefaultPathKind
        {
            get { return defaultPathKind; }
        }
        #endregion

        #region DefaultDocument
        /// <summary>
        /// Gets the empty document used to load the default project.
        /// </summary>
        private ProjectDocument DefaultDocument
        {
            get
            {
                // Loaded by Reset under the DefaultProject prefix. The same empty instance is
                // reused for every later Reset.
                if (defaultDocument == null)
                    defaultDocument = new ProjectDocument();
                return defaultDocument;
            }
        }
        #endregion

        #region MappingSoundSources
        /// <summary>
        /// Gets/Sets the mapped sound sources.
        /// </summary>
        public IList<IWorkspaceItem> MappingSoundSources
        {
            get { return mappingSoundSources; }
            // Assigning a list raises Opened, as LoadSettings does after rebuilding this list.
            set { mappingSoundSources = value; EventHelper.Raise(Opened); }
        }
        #endregion

        /// <summary>
        /// The mapped sound sources and audience areas under the names the operations and area
        /// providers read them by.
        /// </summary>
        public IList<IWorkspaceItem> ydqy
        {
            // Routes through MappingSoundSources, so an assignment here also raises Opened.
            get { return MappingSoundSources; }
            set { MappingSoundSources = value; }
        }

        public IList<IElement2> ydqz => MappingAudienceAreas;

        /// <summary>
        /// The project's sound sources (Views), and the one selected now (null when the selection
        /// is no sound source).
        /// </summary>
        public List<IWorkspaceItem> WorkspaceItems => Views;

        /// <summary>
        /// Null when nothing is selected or when the selection is not a sound source.
        /// </summary>
        public IWorkspaceItem CurrentView => Parameters as IWorkspaceItem;

        #region Items
        /// <summary>
        /// Gets the mapped sound sources as objects.
        /// </summary>
        public List<object> Items
        {
            get
            {
                // A new list is returned on every call, so callers can change it without touching
                // the mapping list. A null mapping list gives an empty list.
                if (this.mappingSoundSources == null) return new List<object>();
                return new List<object>(this.mappingSoundSources);
            }
        }
        #endregion

        #region Options
        /// <summary>
        /// Gets the filtering to be applied to the dynamics of the
        /// sound source group.
        /// </summary>
        public ChainConfig Options { get; private set; }
        #endregion

        #region Settings
        /// <summary>
        /// Gets the document settings for the current bands.
        /// </summary>
        public DocumentSettings Settings
        {
            get
            {
                // Reused only while it was built for the current EndMarker instance, compared with
                // ==. Otherwise a new DocumentSettings is built for EndMarker and initialized.
                if (documentSettings != null && documentSettings.Bands == this.EndMarker)
                    return documentSettings;

                documentSettings = new DocumentSettings(this.EndMarker);
                documentSettings.Initialize();

                return documentSettings;
            }
        }
        #endregion

        #region Selection
        /// <summary>
        /// Gets the selected audience zone.
        /// </summary>
        public AudienceZoneBase Root { get { return this.Parameters as AudienceZoneBase; } }
        /// <summary>
        /// Gets the selected sound source.
        /// </summary>
        public IWorkspaceItem Workspace { get { return this.Parameters as IWorkspaceItem; } }
        /// <summary>
        /// Gets the selected section plane.
        /// </summary>
        public LineSegment Layer { get { return this.Parameters as LineSegment; } }
        /// <summary>
        /// Gets the selected receiver.
        /// </summary>
        public ReceiverModel Stroke { get { return this.Parameters as ReceiverModel; } }
        /// <summary>
        /// Gets the selected item.
        /// </summary>
        public IShapeModel Parameters { get; private set; }
        #endregion

        #region Lists
        /// <summary>
        /// Gets the list of audience zones.
        /// </summary>
        public List<AudienceZoneBase> Nodes
        {
            get
            {
                // Returns the manager's own list, so changes made through it change the scene. The
                // empty fallback is a new list on each call.
                if (audienceZones == null) return new List<AudienceZoneBase>();
                return audienceZones.Nodes;
            }
        }
        /// <summary>
        /// Gets the list of section planes.
        /// </summary>
        public List<LineSegment> Layers
        {
            get
            {
                if (sectionPlanes == null) return new List<LineSegment>();
                return sectionPlanes.Items;
            }
        }
        /// <summary>
        /// Gets the list of receivers.
        /// </summary>
        public List<ReceiverModel> Strokes
        {
            get
            {
                if (receivers == null) return new List<ReceiverModel>();
                return receivers.Strokes;
            }
        }

        #endregion

        #region Misc
        /// <summary>
        /// Gets reference to receiver manager.
        /// </summary>
        public IStrokeSet StrokeSet { get { return receivers; } }

        /// <summary>
        /// Gets reference to audience zone manager.
        /// </summary>
        public IDiagram Diagram { get { return audienceZones; } }

        /// <summary>
        /// Gets reference to sound source manager.
        /// </summary>
        public virtual IWorkspace Layout { get { return workspace; } }

        /// <summary>
        /// Gets reference to section plane manager.
        /// </summary>
        public IItemSet ItemSet { get { return sectionPlanes; } }

        /// <summary>
        /// Gets reference to the virtual DSP item.
        /// </summary>
        public IWindowHost2 Canvas { get { return virtualDspItem; } }

        /// <summary>
        /// Gets the list of sound sources.
        /// </summary>
        public List<IWorkspaceItem> Views
        {
            get
            {
                // Same rule as the other list properties: the workspace's live list, or a new
                // empty list.
                if (workspace == null) return new List<IWorkspaceItem>();
                return workspace.Elements;
            }
        }

        /// <summary>The project's sound sources (the same as Views).</summary>
        public List<IWorkspaceItem> SoundSources => Views;

        /// <summary>The sound sources as the pictures of the plan number them (the same as Views).</summary>
        public List<IWorkspaceItem> srpw() => Views;
        #endregion

        #region Scene.Author
        /// <summary>
        /// Gets/Sets the author of the current project.
        /// </summary>
        public string Name { get { return this.author; } set { this.author = value; } }
        #endregion

        #region Scene.CompanyName
        /// <summary>
        /// Gets/Sets the company of the current project.
        /// </summary>
        public string Path { get { return this.company; } set { this.company = value; } }
        #endregion

        #region Scene.Humidity
        /// <summary>
        /// Gets/Sets the humidity for the current scene.
        /// </summary>
        public double Scale
        {
            get { return humidity; }
            // Clearing the atmosphere makes Palette rebuild it with the new value on the next
            // read. The workspace gets the value on the next Saving raise, and the render context
            // when UpdateRenderContext runs.
            set { humidity = value; atmosphere = null; }
        }
        #endregion

        #region Scene.Notes
        /// <summary>
        /// Gets/Sets the notes for the current scene.
        /// </summary>
        public string Author
        {
            get
            {
                return notes;
            }
            set
            {
                notes = value;
            }
        }
        #endregion

        #region Scene.Pressure
        /// <summary>
        /// Gets/Sets the pressure for the current scene.
        /// </summary>
        public double Width
        {
            get { return this.pressure; }
            // Pressure; it clears the cached atmosphere just as Scale does for humidity.
            set { this.pressure = value; atmosphere = null; }
        }
        #endregion

        #region Scene.Temperature
        /// <summary>
        /// Gets/Sets the temperature for the current scene.
        /// </summary>
        public double Height
        {
            get { return this.temperature; }
            // Temperature; it clears the cached atmosphere just as Scale does for humidity.
            set { this.temperature = value; atmosphere = null; }
        }
        #endregion

        #region Scene.Title
        /// <summary>
        /// Gets/Sets the title for the current scene.
        /// </summary>
        public string Version
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
        #endregion

        #region Scene.Atmosphere
        /// <summary>
        /// Gets the atmosphere settings.
        /// </summary>
        public AtmosphereModel Palette
        {
            // Height, Width and Scale supply temperature, pressure and humidity. The model is
            // built on StartMarker, so BandPathKind must clear it as well.
            get
            {
                // Return buffered instance if any.
                if (atmosphere != null) return atmosphere;

                // Update settings item.
                atmosphere = new AtmosphereModel(new StandardAtmosphere(), this.StartMarker)
                {
                    Temperature = Height,
                    Pressure = Width,
                    Humidity = Scale,
                };

                return atmosphere;
            }
        }
        #endregion

        #region Scene.LayoutBitmap
        /// <summary>
        /// Gets the layout bitmap item.
        /// </summary>
        public LayoutBitmap Resources
        {
            get
            {
                // Built with the current layoutKind. BitmapKind, BandPathKind and Reset clear it.
                if (layoutBitmap == null) layoutBitmap = new LayoutBitmap(layoutKind);
                return layoutBitmap;
            }
        }
        #endregion

        #region Bands
        /// <summary>
        /// Gets the band set for the selected path kind.
        /// </summary>
        public BandSet StartMarker
        {
            get
            {
                // Built for BandPathKind, which also clears it when the kind changes.
                if (bandSet == null)
                    bandSet = Acoustics.CreateBands(this.BandPathKind);

                return bandSet;
            }
        }

        /// <summary>
        /// Gets the standard band set.
        /// </summary>
        public BandSet EndMarker
        {
            get
            {
                if (standardBandSet == null)
                {
                    // Always built for DefaultPathKind, which is readonly, and never cleared in
                    // this class.
                    standardBandSet = Acoustics.CreateBands(this.DefaultPathKind);
                }

                return standardBandSet;
            }
        }
        #endregion

        #region EarHeights
        /// <summary>
        /// Gets/Sets the ear height for sitting audience.
        /// </summary>
        public double Zoom
        {
            get { return earHeightSitting; }
            // Negative values are clamped to 0, so -0.5 stores 0. Only an actual change pushes the
            // height to the zone manager (Left here, Center for standing, Right for custom) and
            // raises Saved.
            set { double prevValue = earHeightSitting; earHeightSitting = Math.Max(0, value); if (prevValue != earHeightSitting) { this.SetEarHeight(Alignment3.Left, earHeightSitting); EventHelper.Raise(Saved); } }
        }

        /// <summary>
        /// Gets/Sets the ear height for standing audience.
        /// </summary>
        public double OffsetX
        {
            get { return earHeightStanding; }
            set { double prevValue = earHeightStanding; earHeightStanding = Math.Max(0, value); if (prevValue != earHeightStanding) { this.SetEarHeight(Alignment3.Center, earHeightStanding); EventHelper.Raise(Saved); } }
        }

        /// <summary>
        /// Gets/Sets the custom ear height.
        /// </summary>
        public double OffsetY
        {
            get { return this.earHeightCustom; }
            set { double prevValue = this.earHeightCustom; this.earHeightCustom = Math.Max(0, value); if (prevValue != this.earHeightCustom) { this.SetEarHeight(Alignment3.Right, this.earHeightCustom); EventHelper.Raise(Saved); } }
        }
        #endregion

        #region IDocumentContext.Viewport
        CurveFunction IDocumentContext.Viewport { get { return GlobalCurveFunction; } }
        #endregion

        #endregion

        #region EVENTS
        public event Action Refreshed;

        /// <summary>
        /// Project-level change signal: the handlers below raise it when an edit finishes (final
        /// drag, GUI or drawing stage, or non-intermediate arguments), not on every intermediate
        /// step.
        /// </summary>
        public event EventHandler Modified2;

        public event Action<object, ChangeArgs2> ItemChanged;

        public event ClickHandler ZoneChanged;

        public event Action Opened;

        public event Action Closed;

        public event Action<object, ProjectStateEventArgs> Saving;

        public event Action Saved;

        public event EventHandler Loaded;

        public event EventHandler Reloaded;

        public event NodeChangedHandler Changed;

        public event Action<object, DragArgs> Selected;

        public event Action<object, ChangeArgs> Modified;

        public event Action<object, ChangeArgs> Renamed;
        #endregion

        #region METHODS

        #region GetShapes
        /// <summary>
        /// Gets a list of all geometry elements.
        /// </summary>
        public List<IShapeModel> GetShapes()
        {
            // The order is audience zones, sound sources, section planes, then receivers. Each
            // loop reads the manager's Count and indexes its list.
            List<IShapeModel> allGeometryElements = new List<IShapeModel>();

            for (int i = 0; i < this.Diagram.Count; i++)
            {
                allGeometryElements.Add(this.Diagram.Nodes[i]);
            }

            for (int i = 0; i < this.Layout.Count; i++)
            {
                allGeometryElements.Add(this.Layout.Elements[i]);
            }

            for (int i = 0; i < this.ItemSet.Count; i++)
            {
                allGeometryElements.Add(this.ItemSet.Items[i]);
            }

            for (int i = 0; i < this.StrokeSet.Count; i++)
            {
                allGeometryElements.Add(this.StrokeSet.Strokes[i]);
            }

            return allGeometryElements;
        }
        #endregion

        #region BoundingBox
        /// <summary>
        /// Gets the bounding box of the scene objects.
        /// </summary>
        public RectangleF GetBounds()
        {
            RectangleF calculationModelbox = this.GetPlanViewBounds();
            RectangleF audienceZonesBox = audienceZones.GetBounds();
            RectangleF soundSourcesBox = workspace.GetBounds();
            RectangleF sectionPlaneBox = sectionPlanes.GetBounds();
            RectangleF receiversbox = receivers.GetBounds();

            // The seed is the first non-empty box among zones, sources, planes and receivers. The
            // zone box enters the result only through this seed.
            RectangleF defaultVal = audienceZonesBox != RectangleF.Empty ? audienceZonesBox :
                soundSourcesBox != RectangleF.Empty ? soundSourcesBox :
                sectionPlaneBox != RectangleF.Empty ? sectionPlaneBox :
                receiversbox;

            // Sources, planes, receivers and the plan-view box are unioned onto the seed, skipping
            // empty ones. With only sources at (0,0,5,5) and receivers at (10,10,2,2), the seed is
            // the source box and the result is (0,0,12,12).
            RectangleF temp = new RectangleF[]
            {
                soundSourcesBox,
                sectionPlaneBox,
                receiversbox,
                calculationModelbox
            }
                .Where(box => box != RectangleF.Empty).Aggregate(defaultVal, RectangleF.Union);

            // When everything is empty, the fallback box starts at (-10,-10) with a width and
            // height of 10.
            return temp != RectangleF.Empty ? temp : new RectangleF(-10, -10, 10, 10);
        }
        #endregion

        #region GetZoom
        /// <summary>
        /// Gets the largest extent of the scene items.
        /// </summary>
        public double GetZoom()
        {
            double audienceZonesWidth = this.audienceZones.GetWidth();
            double soundSourcesZoom = this.workspace.GetZoom();
            double receiversWidth = this.receivers.GetWidth();

            // A NaN zone width lets the sources decide alone, even if they are NaN too, and a NaN
            // source value lets the zones decide. Receivers count only when both are numbers:
            // zones 12, sources 20 and receivers 25 give 25.
            if (double.IsNaN(audienceZonesWidth))
                return soundSourcesZoom;

            if (double.IsNaN(soundSourcesZoom))
                return audienceZonesWidth;

            return Math.Max(Math.Max(audienceZonesWidth, soundSourcesZoom), receiversWidth);
        }
        #endregion

        #region READ SCENE
        /// <summary>
        /// Reads a scene from the store.
        /// </summary>
        public void LoadFrom(DataStore store, string prefix)
        {
            // Runs after the whole load, so the gain check sees the loaded sources.
            this.LoadSettings(store, prefix);
            this.EnableGroupGainsIfNeeded();
        }

        /// <summary>
        /// Reads a scene from the store.
        /// </summary>
        protected virtual void LoadSettings(DataStore store, string prefix)
        {
            // Clears the selection first, so the old item's Changed handler is detached before its
            // manager reloads.
            this.Attach(this, null);

            // Each Exchange gets the current value, and its result replaces the field. Save calls
            // Exchange with the same keys, so a key renamed on one side must be renamed on the
            // other.
            temperature = ArchiveValues.Exchange(store, prefix, "Temperature", this.Height);
            humidity = ArchiveValues.Exchange(store, prefix, "Humidity", this.Scale);
            pressure = ArchiveValues.Exchange(store, prefix, "Pressure", this.Width);

            author = ArchiveValues.Exchange(store, prefix, "Author", this.Name);
            company = ArchiveValues.Exchange(store, prefix, "Company", this.Path);
            title = ArchiveValues.Exchange(store, prefix, "Title", this.Version);
            notes = ArchiveValues.Exchange(store, prefix, "Notes", this.Author);

            CoordinateConverter.SetOrigin(
                ArchiveValues.Exchange(store, prefix, "Origin.X", 0d),
                ArchiveValues.Exchange(store, prefix, "Origin.Y", 0d)
            );

            earHeightSitting = ArchiveValues.Exchange(store, prefix, "EarHeightSitting", earHeightSitting);
            earHeightStanding = ArchiveValues.Exchange(store, prefix, "EarHeightStanding", earHeightStanding);
            earHeightCustom = ArchiveValues.Exchange(store, prefix, "EarHeightCustom", earHeightCustom);

            // The NoiseLevel and LayoutBitmap sub-prefixes must match the ones Save writes.
            this.Settings.LoadFrom(store,
                string.Format("{0}.{1}", prefix, "NoiseLevel"));
            this.Placement.LoadFrom(store,
                string.Format("{0}.{1}", prefix, "LayoutBitmap"));

            KeyPrefix pid = new KeyPrefix(prefix);

            // The filter chain is first read as a stored object under the prefix plus
            // GlobalFilterKey. Any exception falls back to the base64 filter state under
            // SoundSourcesManager.GlobalFilter, which is applied to the Options already held; Save
            // writes both forms.
            try
            {
                this.Options = (ChainConfig)FileStore.ReadObject(store.Files, pid + GlobalFilterKey, store.Reader);
            }
            catch (Exception)
            {
                FilterState filterState = SourceBase.DeserializeFromBase64(
                    ArchiveValues.Exchange(store, prefix, "SoundSourcesManager.GlobalFilter", ""));
                this.Options.Filter.SetState(filterState);
            }

            // The previous stage is released before a new one is built for the loaded Options. The
            // workspace is then reconnected to the new output buffer.
            if (filterStage != null)
                filterStage.Release();

            filterStage = new FilterStage(this.Options, channelInfo);

            // Fire events.
            workspace.Connect(filterStage.OutputBuffer, channelInfo, this.Options);
            sectionPlanes.Commit();
            receivers.Clear();

            this.audienceZones.Commit();

            // Zones must be loaded before the ear heights are pushed to the zone manager and
            // before mapped areas are resolved by id below.
            audienceZones.LoadFrom(store,
                string.Format("{0}.{1}", prefix, "AudienceZoneManager"));

            SetEarHeight(Alignment3.Left, earHeightSitting);
            SetEarHeight(Alignment3.Center, earHeightStanding);
            SetEarHeight(Alignment3.Right, earHeightCustom);

            // A count of -1 marks a missing key and keeps the current area list. Otherwise the
            // list is rebuilt, keeping only ids the zone manager finds, so ids of zones that no
            // longer exist drop out.
            int audienceAreaCount = ArchiveValues.Exchange(store, prefix, "MappingAudienceAreas.Count", -1);

            if (audienceAreaCount >= 0)
            {
                this.mappingAudienceAreas = new List<IElement2>();

                for (int i = 0; i < audienceAreaCount; i++)
                {
                    Guid guid = new Guid(
                        ArchiveValues.Exchange(store, prefix, "MappingAudienceAreas" +
                            "[" + i.ToString() + "].Guid", ""));

                    IElement2 area = this.Diagram.FindNode(guid);

                    if (area != null)
                        this.MappingAudienceAreas.Add(area);
                }
            }

            // Raised after the area list is rebuilt, as the MappingAudienceAreas setter does.
            EventHelper.Raise(Closed);

            // Sound sources load after the zones; the mapped sources below are looked up in this
            // freshly loaded workspace.
            workspace.Load(store,
                string.Format("{0}.{1}", prefix, "SoundSourcesManager"));
            sectionPlanes.LoadFrom(store,
                string.Format("{0}.{1}", prefix, "SectionPlaneManager"));
            receivers.LoadFrom(store,
                string.Format("{0}.{1}", prefix, "ReceiverManager"));

            foreach (AudienceZoneBase zone in this.Nodes)
                for (int i = 0; i < zone.Elements.Count; i++)
                    foreach (ReceiverModel receiver in zone.Elements.GetElement(i).Strokes)
                        this.receivers.RemoveStroke(receiver);

            // Unlike the area list, a missing count sets the source list to null. Validate then
            // reports nothing mapped, and Save writes no source keys.
            int count = ArchiveValues.Exchange(store, prefix, "MappingSoundsources.Count", -1);
            if (count < 0)
                this.mappingSoundSources = null;
            else
            {
                this.mappingSoundSources = new List<IWorkspaceItem>();

                for (int i = 0; i < count; i++)
                {
                    Guid guid = new Guid(
                        ArchiveValues.Exchange(store, prefix, "MappingSoundsources" +
                            "[" + i.ToString() + "].Guid", ""));

                    IWorkspaceItem source = this.Layout.FindById(guid);

                    if (source != null)
                        this.mappingSoundSources.Add(source);
                }
            }

            EventHelper.Raise(Opened);

            // The channel is refreshed after loading, and Refreshed is then raised for listeners.
            channelInfo.Refresh();

            this.OnRefreshed();
        }
        #endregion

        #region ENSURE LICENSING
        private void EnableGroupGainsIfNeeded()
        {
            // Only sources that implement IToolWorkspace are checked. The app-wide flag is only
            // ever set to true here, never cleared.
            if (Views.OfType<IToolWorkspace>().Any(source => source.Selection.IsGainEnabled))
            {
                MainWindow.AppSettings.GroupCabinetGainsEnabled = true;
            }
        }
        #endregion

        #region Apply
        /// <summary>
        /// Fires an event indicating that new data has become available.
        /// </summary>
        public void Apply(ProjectStateEventArgs args)
        {
            // The render context is rebuilt only when the Modified bit is set. This happens before
            // Saving is raised, so OnSaving and the other listeners see the new context.
            if ((args.Flags & EdgeFlags.Modified) == EdgeFlags.Modified)
                UpdateRenderContext();

            Saving?.Invoke(this, args);
        }
        #endregion

        #region SelectItem
        public void SelectItem(object sender)
        {
            // Reloaded carries the caller's sender, not this model.
            Reloaded?.Invoke(sender, new EventArgs());
        }
        #endregion

        #region WRITE SCENE
        /// <summary>
        /// Writes the scene to the store.
        /// </summary>
        public void Save(DataStore store, string prefix)
        {
            // Writes the keys LoadSettings reads, taking each value from the matching property.
            ArchiveValues.Exchange(store, prefix, "Temperature", this.Height);
            ArchiveValues.Exchange(store, prefix, "Pressure", this.Width);
            ArchiveValues.Exchange(store, prefix, "Humidity", this.Scale);

            ArchiveValues.Exchange(store, prefix, "Author", this.Name);
            ArchiveValues.Exchange(store, prefix, "Company", this.Path);
            ArchiveValues.Exchange(store, prefix, "Notes", this.Author);
            ArchiveValues.Exchange(store, prefix, "Title", this.Version);

            ArchiveValues.Exchange(store, prefix, "Origin.X", CoordinateConverter.OriginX);
            ArchiveValues.Exchange(store, prefix, "Origin.Y", CoordinateConverter.OriginY);

            // Write the ear positions for sitting, standing, and custom scenarios
            ArchiveValues.Exchange(store, prefix, "EarHeightSitting", this.Zoom);
            ArchiveValues.Exchange(store, prefix, "EarHeightStanding", this.OffsetX);
            ArchiveValues.Exchange(store, prefix, "EarHeightCustom", this.OffsetY);

            this.Settings.Save(store,
                string.Format("{0}.{1}", prefix, "NoiseLevel"));
            this.Placement.Save(store,
                string.Format("{0}.{1}", prefix, "LayoutBitmap"));

            KeyPrefix pid = new KeyPrefix(prefix);

            // The filter is written twice: as an object under the prefix plus GlobalFilterKey, and
            // as a base64 state at the end, which is the form LoadSettings falls back to.
            FileStore.WriteObject(this.Options, store.Files, pid + GlobalFilterKey, store.Writer);

            this.audienceZones.Save(store,
                string.Format("{0}.{1}", prefix, "AudienceZoneManager"));

            this.workspace.Save(store,
                string.Format("{0}.{1}", prefix, "SoundSourcesManager"));
            this.sectionPlanes.Save(store,
                string.Format("{0}.{1}", prefix, "SectionPlaneManager"));
            this.receivers.Save(store,
                string.Format("{0}.{1}", prefix, "ReceiverManager"));

            // Lists are written only when they are non-null, so a null source list has no count
            // key and reloads as null.
            if (this.MappingSoundSources != null)
            {
                ArchiveValues.Exchange(store, prefix, "MappingSoundsources.Count", this.MappingSoundSources.Count);
                for (int i = 0; i < this.MappingSoundSources.Count; i++)
                    ArchiveValues.Exchange(store, prefix, "MappingSoundsources" +
                        "[" + i.ToString() + "].Guid", this.MappingSoundSources[i].Id.ToString());
            }

            if (this.MappingAudienceAreas != null)
            {
                ArchiveValues.Exchange(store, prefix, "MappingAudienceAreas.Count", this.MappingAudienceAreas.Count);
                for (int i = 0; i < this.MappingAudienceAreas.Count; i++)
                    ArchiveValues.Exchange(store, prefix, "MappingAudienceAreas" +
                        "[" + i.ToString() + "].Guid", this.MappingAudienceAreas[i].Id.ToString());
            }

            ArchiveValues.Exchange(store, prefix, "SoundSourcesManager.GlobalFilter",
                SourceBase.SerializeToBase64(this.Options.Filter.GetState()));
        }
        #endregion

        #region DISPOSE
        public void Dispose()
        {
            workspace.Connect(filterStage.OutputBuffer, channelInfo, Options);
            filterStage.Release();

            // The Calculator getter creates the calculator if it was never used, and sets the
            // static evaluator, before it is cleared and detached.
            this.Calculator.Clear();
            this.Calculator.Detach();
        }
        #endregion

        #region Validate
        /// <summary>
        /// Indicates whether sound sources are mapped.
        /// </summary>
        public bool Validate()
        {
            // True only for a non-null list with at least one source.
            if (this.MappingSoundSources == null) return false;
            return this.MappingSoundSources.Count > 0;
        }
        #endregion

        #region AddReceiver
        /// <summary>
        /// Adjusts the number of the receiver so that it does not coincide with other receivers, and adds it.
        /// </summary>
        public void AddStroke(ReceiverModel receiver)
        {
            // On the first collision the number restarts at 1, then climbs by one until no
            // existing receiver has it. With 1, 2 and 5 taken and a receiver numbered 2: 2
            // collides and becomes 1, 1 collides and becomes 2, 2 collides and becomes 3, which is
            // free. A number that is already unique is kept.
            bool increment = true;

            bool overlapFound;
            do
            {
                overlapFound = false;
                if (!Strokes.All(r => r.Number != receiver.Number))
                {
                    if (increment)
                    {
                        receiver.Number = 1;
                        increment = false;
                    }
                    else
                    {
                        receiver.Number += 1;
                    }
                    overlapFound = true;
                }
            } while (overlapFound);

            receivers.RemoveStroke(receiver);
        }
        #endregion

        #region RemoveReceiver
        /// <summary>
        /// Removes the receiver from the project.
        /// </summary>
        public void RemoveStroke(ReceiverModel receiver)
        {
            receivers.AddStroke(receiver);
        }
        #endregion

        #region BuildSegments
        /// <summary>
        /// Collects the segments of all audience zones.
        /// </summary>
        public List<IDeviceInfo> BuildSegments(double x1, double y1, double x2, double y2, Alignment4 alignment, double height)
        {
            // Zone segments are concatenated in Nodes order. No zones give an empty list.
            List<IDeviceInfo> list = new List<IDeviceInfo>();

            foreach (AudienceZoneBase zone in Nodes)
                list.AddRange(zone.BuildSegments(x1, y1, x2, y2, alignment, height));

            return list;
        }
        #endregion

        #region SelectSomething
        /// <summary>
        /// Selects an item of the project.
        /// </summary>
        public void Attach(object sender, IShapeModel item)
        {
            // Attaching the item already selected does nothing and does not raise Reloaded.
            if (this.Parameters == item) return;

            if (this.Parameters != null)
            {
                // The handler moves with the selection, so Modified reports changes of the current
                // item only.
                this.Parameters.Changed -= OnSelectedItemChanged;
                // Linear array sources also carry a top-view selection flag, turned off on the old
                // item and on for the new one.
                if (this.Parameters is LinearArraySource)
                    ((LinearArraySource)this.Parameters).SetSelectedInTopview(false);
            }

            this.Parameters = item;

            if (this.Parameters != null)
            {
                this.Parameters.Changed += OnSelectedItemChanged;
                if (this.Parameters is LinearArraySource)
                    ((LinearArraySource)this.Parameters).SetSelectedInTopview(true);
            }

            SelectItem(sender);
        }
        #endregion

        #region NEW PROJECT
        /// <summary>
        /// Sets up everything for a new project.
        /// </summary>
        public void Reset()
        {
            // Placement is replaced before LoadFrom, because LoadSettings reads into Placement.
            this.Placement = new PlacementOptions();

            earHeightStanding = 1.7;
            earHeightSitting = 1.2;
            earHeightCustom = 1.2;
            temperature = 20;
            humidity = 60;
            pressure = 101000;

            author = "";
            company = "";
            notes = "";
            title = defaultName;
            layoutName = "";

            // Clears the selection before the managers and the filter chain are rebuilt.
            this.Attach(this, null);

            this.Options = new ChainConfig();
            // Rebuilt from the DSP item's current settings, which the constructor sets before
            // calling Reset.
            channelInfo = new ChannelInfo2(1, true, virtualDspItem.Settings.Frequencies);
            channelInfo.Channels[0].SetSpectrum((ComplexSpectrum)virtualDspItem.Settings.Spectrum.Clone());
            channelInfo.Refresh();

            if (filterStage != null)
                filterStage.Release();

            filterStage = new FilterStage(this.Options, channelInfo);
            workspace.Connect(filterStage.OutputBuffer, channelInfo, Options);

            this.audienceZones.Commit();
            // Fire events.
            this.sectionPlanes.Commit();

            // Initializes the DocumentSettings cached for the current bands, building them first
            // if needed, before the default load reads into them.
            this.Settings.Initialize();

            // The empty document is read under DefaultProject. CaptureState then takes the
            // snapshot IsModified compares against.
            this.LoadFrom(this.DefaultDocument, "DefaultProject");
            this.CaptureState();

            // The caches are dropped after loading, so Palette and Resources rebuild from the
            // reset temperature, pressure, humidity and layout kind.
            atmosphere = null;
            layoutBitmap = null;

            // Height, Width and Scale are temperature, pressure and humidity, as in OnSaving.
            workspace.Translate(Height, Width, Scale);

            this.OnRefreshed();
        }
        #endregion

        #region CalculationModelBox
        private RectangleF GetPlanViewBounds()
        {
            RectangleF box = RectangleF.Empty;
            // Stays empty until SetPlanView supplies a provider, and GetBounds skips an empty box.
            // The double bounds are converted to float.
            if (this.planView != null)
            {
                BoundingBox2 calculationModelbox = planView.CreateBoundsCalculator().Compute();
                box = new RectangleF(
                    Convert.ToSingle(calculationModelbox.Min.X),
                    Convert.ToSingle(calculationModelbox.Min.Y),
                    Convert.ToSingle(calculationModelbox.Width),
                    Convert.ToSingle(calculationModelbox.Height));
            }
            return box;
        }
        #endregion

        #region LoadProjectFromBytes
        /// <summary>
        /// Deserializes a project from the specified compressed bytes.
        /// </summary>
        public void LoadFromBytes(CompressedBytes buffer)
        {
            // Uses the same Project prefix that CreateSavedState writes, so a saved-state snapshot
            // can be loaded back with this method.
            ProjectDocument document = new ProjectDocument();
            document.LoadBytes(buffer);
            this.LoadFrom(document, "Project");

            this.Apply(new ProjectStateEventArgs(EdgeFlags.Mask));
        }
        #endregion

        #region OnReloaded
        /// <summary>
        /// Fires the loaded event.
        /// </summary>
        public void OnReloaded()
        {
            // Loaded is raised with this model as sender, followed by Modified2.
            Loaded?.Invoke(this, new EventArgs());

            this.RaiseModified2();
        }
        #endregion

        #region CaptureState
        /// <summary>
        /// Stores the current state as the saved state of the project.
        /// </summary>
        public void CaptureState()
        {
            // Called after the default load in Reset; after this, IsModified compares new
            // serializations with these bytes.
            this.savedState = CreateSavedState();
        }
        #endregion

        #region Lists with selection last
        /// <summary>
        /// Gets the list of audience zones with the selected one as last item.
        /// </summary>
        public List<AudienceZoneBase> GetAudienceZoneList()
        {
            // Zones A, B and C with B selected give A, C, B. The selection is appended only when
            // it is a zone.
            List<AudienceZoneBase> zonesLast = audienceZones.Nodes.Where(zone => !zone.Equals(Parameters)).ToList();
            if (Parameters is AudienceZoneBase)
                zonesLast.Add(Parameters as AudienceZoneBase);
            return zonesLast;
        }

        /// <summary>
        /// Gets the list of section planes with the selected one as last item.
        /// </summary>
        public List<LineSegment> GetSectionPlaneList()
        {
            // Same rule for planes: the selected plane is moved to the end.
            List<LineSegment> sectionPlanesLast = this.sectionPlanes.Items.Where(plane => !plane.Equals(Parameters)).ToList();
            if (Parameters is LineSegment)
                sectionPlanesLast.Add(Parameters as LineSegment);
            return sectionPlanesLast;
        }

        /// <summary>
        /// Gets the list of sound sources with the selected one as last item.
        /// </summary>
        public List<IWorkspaceItem> GetSoundSourceList()
        {
            // Same rule for sources: the selected source is moved to the end.
            List<IWorkspaceItem> soundsourcesLast = this.workspace.Elements.Where(source => !source.Equals(Parameters)).ToList();
            if (Parameters is IWorkspaceItem)
                soundsourcesLast.Add(Parameters as IWorkspaceItem);
            return soundsourcesLast;
        }
        #endregion

        #region Lists with selection first
        /// <summary>
        /// Gets the list of sound sources with the selected one as first item.
        /// </summary>
        public List<IWorkspaceItem> GetSoundSourcesOrdered()
        {
            // Sources A, B and C with B selected give B, A, C. With no matching selection the
            // order is unchanged.
            List<IWorkspaceItem> soundsourcesFirst = new List<IWorkspaceItem>();

            foreach (IWorkspaceItem element in this.workspace.Elements)
            {
                if (element.Equals(Parameters))
                    soundsourcesFirst.Insert(0, element);
                else
                    soundsourcesFirst.Add(element);
            }

            return soundsourcesFirst;
        }

        /// <summary>
        /// Gets the list of section planes with the selected one as first item.
        /// </summary>
        public List<LineSegment> GetSectionPlanesOrdered()
        {
            // Same rule for planes: the selected plane is moved to the front.
            List<LineSegment> sectionPlanesFirst = new List<LineSegment>();

            foreach (LineSegment element in this.sectionPlanes.Items)
            {
                if (element.Equals(Parameters))
                    sectionPlanesFirst.Insert(0, element);
                else
                    sectionPlanesFirst.Add(element);
            }

            return sectionPlanesFirst;
        }

        /// <summary>
        /// Gets the list of receivers with the selected one as first item.
        /// </summary>
        public List<ReceiverModel> GetReceiversOrdered()
        {
            // Same rule for receivers: the selected receiver is moved to the front.
            List<ReceiverModel> receiversFirst = new List<ReceiverModel>();

            foreach (ReceiverModel element in this.receivers.Strokes)
            {
                if (element.Equals(Parameters))
                    receiversFirst.Insert(0, element);
                else
                    receiversFirst.Add(element);
            }

            return receiversFirst;
        }

        /// <summary>
        /// Gets the list of receivers with the selected one as last item.
        /// </summary>
        public List<ReceiverModel> GetReceiverList()
        {
            // Same rule for receivers: the selected receiver is moved to the end.
            List<ReceiverModel> receiversLast = this.receivers.Strokes.Where(receiver => !receiver.Equals(Parameters)).ToList();
            if (Parameters is ReceiverModel)
                receiversLast.Add(Parameters as ReceiverModel);
            return receiversLast;
        }
        #endregion

        #region RemoveSectionPlane
        public void RemoveSectionPlane(LineSegment sectionPlane)
        {
            sectionPlanes.Remove(sectionPlane);
        }
        #endregion

        #region DeleteSelected
        /// <summary>
        /// Deletes the currently selected item (audience zone, sound source, section plane, receiver) from the scene.
        /// </summary>
        public void DeleteSelected()
        {
            // The next selection keeps the deleted item's index, clamped to the new last index:
            // deleting the last of three zones (index 2) leaves two and selects index 1. When none
            // of that kind remain, the first item of the other kinds is tried in a fixed order,
            // else nothing is selected.
            if (Parameters is AudienceZoneBase)
            {
                int zoneInd = Nodes.IndexOf(Root);

                // Delete associated receivers
                for (int i = 0; i < Root.Elements.Count; ++i)
                {
                    while (Root.Elements.GetElement(i).Strokes.Count > 0)
                        receivers.AddStroke(Root.Elements.GetElement(i).Strokes[0]);
                }

                audienceZones.AddNode(Parameters as AudienceZoneBase);

                // IndexOf gives -1 when the zone was not in the list, and Math.Min keeps it at -1,
                // so the fallbacks apply.
                zoneInd = Math.Min(Nodes.Count - 1, zoneInd);

                if (zoneInd > -1)
                    Attach(this, Nodes[zoneInd]);
                else if (Layers.Count > 0)
                    Attach(this, Layers[0]);
                else if (Views.Count > 0)
                    Attach(this, Views[0]);
                else if (Strokes.Count > 0)
                    Attach(this, Strokes[0]);
                else
                    Attach(this, null);
            }
            else if (Parameters is IWorkspaceItem)
            {
                int sourceInd = Views.IndexOf(Workspace);
                this.RemoveSoundSource(Workspace);

                // Same reselection as for zones. The fallbacks here are receivers, zones, then
                // planes.
                sourceInd = Math.Min(Views.Count - 1, sourceInd);

                if (sourceInd > -1)
                    Attach(this, Views[sourceInd]);
                else if (Strokes.Count > 0)
                    Attach(this, Strokes[0]);
                else if (Nodes.Count > 0)
                    Attach(this, Nodes[0]);
                else if (Layers.Count > 0)
                    Attach(this, Layers[0]);
                else
                    Attach(this, null);
            }
            else if (Parameters is LineSegment)
            {
                int planeInd = Layers.IndexOf(Layer);
                sectionPlanes.Add(Layer);

                // Same reselection as for zones. The fallbacks here are sources, receivers, then
                // zones.
                planeInd = Math.Min(Layers.Count - 1, planeInd);

                if (planeInd > -1)
                    Attach(this, Layers[planeInd]);
                else if (Views.Count > 0)
                    Attach(this, Views[0]);
                else if (Strokes.Count > 0)
                    Attach(this, Strokes[0]);
                else if (Nodes.Count > 0)
                    Attach(this, Nodes[0]);
                else
                    Attach(this, null);
            }
            else if (Parameters is ReceiverModel)
            {
                int receiverInd = Strokes.IndexOf(Stroke);
                receivers.AddStroke(Stroke);

                // Same reselection as for zones. The fallbacks here are zones, planes, then
                // sources.
                receiverInd = Math.Min(Strokes.Count - 1, receiverInd);

                if (receiverInd > -1)
                    Attach(this, Strokes[receiverInd]);
                else if (Nodes.Count > 0)
                    Attach(this, Nodes[0]);
                else if (Layers.Count > 0)
                    Attach(this, Layers[0]);
                else if (Views.Count > 0)
                    Attach(this, Views[0]);
                else
                    Attach(this, null);
            }
        }
        #endregion

        #region DeleteSoundSource
        /// <summary>
        /// Deletes the sound source from the project.
        /// </summary>
        private void RemoveSoundSource(IWorkspaceItem source)
        {
            workspace.RemoveElement(source);
        }
        #endregion

        #region CreateSavedState
        /// <summary>
        /// Serializes the current project.
        /// </summary>
        public CompressedBytes CreateSavedState()
        {
            // The project is saved into a fresh document under the Project prefix and compressed.
            // IsModified compares the result with savedState through ContentEquals.
            ProjectDocument document = new ProjectDocument();
            Save(document, "Project");

            return document.ToBytes(true);
        }
        #endregion

        #region SelectById
        public void SelectById(Guid id)
        {
            // Searches zones, then sources, then receivers, then planes. The first id match is
            // selected, and an unknown id clears the selection.
            for (int i = 0; i < Diagram.Count; ++i)
            {
                if (Diagram.Nodes[i].Id == id)
                {
                    Attach(this, Diagram.Nodes[i]);
                    return;
                }
            }

            for (int i = 0; i < Layout.Count; ++i)
            {
                if (Layout.Elements[i].Id == id)
                {
                    Attach(this, Layout.Elements[i]);
                    return;
                }
            }

            foreach (ReceiverModel receiver in Strokes)
            {
                if (receiver.Id == id)
                {
                    Attach(this, receiver);
                    return;
                }
            }

            foreach (LineSegment plane in Layers)
            {
                if (plane.Id == id)
                {
                    Attach(this, plane);
                    return;
                }
            }

            Attach(this, null);
        }
        #endregion

        #region MappingAudienceAreaContains
        /// <summary>
        /// Checks if the audience area is supposed to have a result,
        /// e.g. displayed.
        /// </summary>
        public bool ContainsAudienceArea(IElement2 area)
        {
            // A null list means no area has a result.
            if (this.MappingAudienceAreas == null) return false;
            return this.MappingAudienceAreas.Contains(area);
        }
        #endregion

        #region Event handlers
        private void OnRefreshed()
        {
            // The delegate is copied before the null check, so a handler removed in between cannot
            // cause a call on null.
            Action handler = Refreshed;
            if (handler != null)
            {
                handler();
            }
        }

        private void RaiseRenamed(object sender, ChangeArgs args)
        {
            Renamed?.Invoke(sender, args);
        }

        /// <summary>
        /// Runs on every Saving raise, passing temperature, pressure and humidity to the workspace.
        /// </summary>
        private void OnSaving(object sender, ProjectStateEventArgs args)
        {
            workspace.Translate(Height, Width, Scale);
        }

        private void OnSectionPlaneDetached(object sender, DetachArgs args)
        {
            // Intermediate steps of an edit are ignored; only the final one raises Modified2.
            if (!args.IsIntermediate)
                RaiseModified2();
        }

        private void OnAudienceZoneResized(object sender, FlagWithState args)
        {
            // A disabled flag is the case that counts as a finished change here.
            if (!args.IsEnabled)
                RaiseModified2();
        }

        private void OnReceiverReleased(object sender, DragArgs args)
        {
            // Selected is raised for every step, and Modified2 only for the final one.
            Selected?.Invoke(sender, args);

            if (!args.IsIntermediate)
                RaiseModified2();
        }

        /// <remarks>
        /// Keeps the receiver inside the scene bounds and notifies listeners.
        /// </remarks>
        private void OnReceiverClicked(object sender, ChangeArgs2 args)
        {
            // The receiver is either the sender itself or the shape behind a drag handle. It is
            // kept inside the current scene bounds before listeners hear of the change.
            ReceiverModel receiver = sender is ReceiverModel ? sender as ReceiverModel : args.Handle is DragHandle ? ((DragHandle)args.Handle).Shape as ReceiverModel : null;
            receiver?.SetBounds(GetBounds());

            ItemChanged?.Invoke(sender, args);

            if (args.Stage == ProjectChangedStage.FinishedDragging || args.Stage == ProjectChangedStage.FromGUI || args.Stage == ProjectChangedStage.FinishedDrawing)
            {
                // Finished changes whose sender is an audience zone do not raise Modified2 here.
                if (!(sender is AudienceZoneBase)) RaiseModified2();
            }
        }

        private void OnWorkspaceItemMoved(object sender, ProjectChangeArgs args)
        {
            // Only the finishing stages raise Modified2; moves during a drag do not.
            if (args.Stage == ProjectChangedStage.FinishedDragging || args.Stage == ProjectChangedStage.FromGUI || args.Stage == ProjectChangedStage.FinishedDrawing)
            {
                RaiseModified2();
            }
        }

        private void OnAudienceZoneSelectionChanged(object sender, AudienceZoneChangedEventArgs2 args)
        {
            ZoneChanged?.Invoke(sender, args);

            // ZoneChanged is raised for every stage, and Modified2 only for the finishing ones.
            if (args.Stage == ProjectChangedStage.FinishedDragging || args.Stage == ProjectChangedStage.FromGUI || args.Stage == ProjectChangedStage.FinishedDrawing)
                RaiseModified2();
        }

        private void OnSectionPlaneSelected(object sender, ChangedEventArgs args)
        {
            if (args.Stage == ProjectChangedStage.FinishedDragging || args.Stage == ProjectChangedStage.FromGUI || args.Stage == ProjectChangedStage.FinishedDrawing)
                RaiseModified2();
        }

        /// <summary>
        /// Raises the Modified2 event.
        /// </summary>
        private void RaiseModified2()
        {
            Modified2?.Invoke(this, new EventArgs());
        }

        private void OnWorkspaceSelectionChanged(object sender, ModelChangedArgs args)
        {
            Changed?.Invoke(sender, args);

            // Every workspace selection change raises Modified2, with no stage filter.
            this.RaiseModified2();
        }

        private void OnSelectedItemChanged(object sender, ChangeArgs args)
        {
            Modified?.Invoke(sender, args);
        }
        #endregion

        #region Finalizer
        ~ProjectModel()
        {
            // Releases the filter stage when the model is collected; it does not touch the
            // calculator.
            if (filterStage != null)
                filterStage.Release();
        }
        #endregion

        #region UpdateRenderContext
        /// <summary>
        /// Rebuilds the render context from the current scene settings.
        /// </summary>
        private void UpdateRenderContext()
        {
            // Builds the context from the lazily rebuilt palette, band sets and layout bitmap. It
            // then gives the context to the DSP item, the workspace and channel 0, whose spectrum
            // is reset from it and refreshed.
            RenderContext parameters = new RenderContext(Palette, StartMarker, EndMarker, Resources);
            virtualDspItem.Settings = parameters;
            workspace.Select(parameters);
            channelInfo.Channels[0].SetSpectrum((ComplexSpectrum)parameters.Spectrum.Clone());
            channelInfo.Refresh();
        }
        #endregion

        #region SetEarHeight
        private void SetEarHeight(Alignment3 alignment, double value)
        {
            // Ear heights live on the zone manager: Left for sitting, Center for standing and
            // Right for custom.
            Diagram.SetDimension(alignment, value);
        }
        #endregion

        #endregion

        #region STATIC METHODS
        /// <summary>
        /// Clears the static preferences.
        /// </summary>
        public static void ResetCurrent()
        {
            // After this, GetLevel throws until the functions are set again. An evaluator already
            // handed to BackgroundCalculator is not cleared.
            ProjectModel.Current = null;
            ProjectModel.GlobalWeightFunction = null;
            ProjectModel.GlobalCurveFunction = null;
            ProjectModel.GlobalArrayFunction = null;
            ProjectModel.GlobalSplitHandler = null;
        }
        #endregion

        #region MapView
        /// <summary>
        /// Sets the plan view.
        /// </summary>
        public void SetPlanView(IVectorProvider view)
        {
            // Only stored here; GetBounds reads it through GetPlanViewBounds.
            planView = view;
        }
        #endregion

        #region INSTANCE FIELDS
        /// <summary>
        /// Manager references are fixed for the model's lifetime. Reset and LoadSettings reload
        /// their content rather than replace them.
        /// </summary>
        private readonly IWorkspace workspace;
        private readonly IDiagram audienceZones;
        private readonly IItemSet sectionPlanes;
        private readonly IStrokeSet receivers;
        private readonly IWindowHost2 virtualDspItem;
        private readonly string defaultName;

        private double temperature;
        private double pressure;
        private double humidity;
        private string author;
        private string company;
        private string notes;
        private string title;
        private string layoutName;

        /// <summary>
        /// The cache fields are null until first use, and the setters of the values they depend on
        /// reset them to null.
        /// </summary>
        private ProjectDocument defaultDocument;
        private CompressedBytes savedState;
        private AtmosphereModel atmosphere;
        private BandSet bandSet;
        private BandSet standardBandSet;
        private LayoutBitmap layoutBitmap;
        private LayoutBitmap.LayoutKind layoutKind;
        private DocumentSettings documentSettings;
        /// <summary>
        /// Reset replaces channelInfo and filterStage together; LoadSettings replaces only
        /// filterStage.
        /// </summary>
        private ChannelInfo2 channelInfo;
        private FilterStage filterStage;
        private double[] aWeighting;
        private OutputSettings outputSettings;
        private BackgroundCalculator backgroundCalculator;
        private ICalculatorHost mappingBitmaps;

        private double earHeightSitting;
        private double earHeightStanding;
        private double earHeightCustom;

        private IVectorProvider planView;

        /// <summary>
        /// pathKind can change through BandPathKind. defaultPathKind cannot, so EndMarker always
        /// uses Standard bands.
        /// </summary>
        private Acoustics.PathKind pathKind = Acoustics.PathKind.Standard;
        private readonly Acoustics.PathKind defaultPathKind = Acoustics.PathKind.Standard;
        /// <summary>
        /// Both lists start empty rather than null. LoadSettings sets the source list to null when
        /// no count is stored.
        /// </summary>
        private IList<IWorkspaceItem> mappingSoundSources = new List<IWorkspaceItem>();
        private IList<IElement2> mappingAudienceAreas = new List<IElement2>();
        #endregion
    }
}
