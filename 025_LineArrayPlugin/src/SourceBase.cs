/*
 * Abstract base for a sound source placed on a 2D canvas, covering its drawing geometry, its drag
 * handles, its persistence and its processing chain. Position lives in Settings and aim in
 * Mode.Horizontal. GetChildren creates the two drag handles once, and their drag events pass
 * through OnDragged and ApplyDrag into Update. Update rebuilds segments through Show and Hide and
 * raises Updated2, whose constructor subscriber OnUpdated counts calls and raises Added. The
 * processing objects (Network, Filter, Solver, Monitor, Adapter) are rebuilt together by Rename,
 * written by SaveNetworkState and released by Dispose, while Insert queries Network under the read
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using S4.SoundSources.DllInterfaceTypes;
using S4.ObjectModel;
using S4.Geometry;
using System.Collections;
using System.IO;

namespace LineArrayPlugin
{
    abstract class SourceBase : ShapeElement, IUpdatable, IKeyedCollection, IPayloadHolder, IWorkspaceItem, IDisposable, IShapeModel, IShapeHost
    {
        /// <summary>
        /// These suffixes are appended to the KeyPrefix built from the store key; SaveNetworkState
        /// and Rename must use the same pair, or saved network and filter entries will not be found
        /// on load.
        /// </summary>
        private const string ProcessorKeySuffix = "Prc";
        private const string NetworkKeySuffix = "Net";

        private string label = "";
        private List<IProjectElement> lastSegments;
        private Vector32 settings;
        private IFlowGroup network;
        private IExecutionFactory modelFactory = null;
        private RotationHandle layoutInfo;
        private AreaSelectionState canvas;
        private LimitRange grid;
        private AxisVectors mode;
        private ISystemInfo info;
        private List<System.Drawing.Drawing2D.GraphicsPath> cachedPaths;
        private IPlacement geometryHelper;
        private IDocumentSession filter;
        private IExecution solver;
        private IDisposableSession monitor;
        private IDisposableContext adapter;
        private IVector bounds;
        private IVector range;
        private IPathSink appearance;
        private double arcAngle;
        private double arcRadius;
        private Angle2 orientationSnapshot;
        private int count;
        private ISourceModel controller;

        /// <summary>
        /// Created once per instance and returned by both Content and Key, so the key stays the
        /// same for the object's lifetime.
        /// </summary>
        private readonly FrameInfo content = FrameInfo.Create();
        private readonly ChainConfig parentContext;
        private readonly object syncRoot = new object();
        /// <summary>
        /// Recursion is allowed, so a thread already holding this lock can enter it again; Insert
        /// takes the read side.
        /// </summary>
        private readonly System.Threading.ReaderWriterLockSlim readWriteLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Both sizes stay NaN until the monitor session completes and SetSize stores its result
        /// dimensions.
        /// </summary>
        private double width2 = Double.NaN;
        private double height2 = Double.NaN;
        /// <summary>
        /// Filled by Run; each action runs in insertion order at the start of Dispose, before the
        /// handles and processing objects are released.
        /// </summary>
        private List<Action> disposeActions = new List<Action>();
        /// <summary>
        /// Passed as the last argument of every CreateChain call in RebuildSolver, so each rebuilt
        /// solver receives the same one-entry spectrum.
        /// </summary>
        private readonly IVector defaultChannel = new IVector(1, false, new FrequencySpectrum(new List<double>() { 1000 }));

        public abstract bool IsReady
        {
            get;
        }

        public abstract double Progress
        {
            get;
        }

        public abstract double Depth
        {
            get;
        }

        public abstract IFlowGroup Owner3
        {
            get;
        }

        public abstract IDocumentSession Surface
        {
            get;
        }

        public abstract List<System.Drawing.Drawing2D.GraphicsPath> GetPaths(double angle, double radius);

        public abstract List<System.Drawing.Drawing2D.GraphicsPath> GetRegions(double angle, double radius);

        public abstract object Clone2();

        public abstract override object Clone();

        public abstract void Move(System.Drawing.PointF point);

        public abstract void Select(ChainConfig config);

        public abstract List<System.Drawing.Drawing2D.GraphicsPath> GetSegments(double angle);

        public abstract IEnumerable<IPosition> GetItems();

        public abstract PathState Timer
        {
            get;
        }

        public abstract void Reset();

        /// <summary>
        /// Only the protected constructor sets this; RebuildSolver dereferences it, so instances
        /// made with the parameterless constructor cannot rebuild their solver.
        /// </summary>
        protected IExecutionFactory ModelFactory
        {
            get
            {
                return modelFactory;
            }
            private set
            {
                modelFactory = value;
            }
        }

        /// <summary>
        /// Leaves Canvas, Info, Settings, Mode and Grid null and does not subscribe OnUpdated, so
        /// members that read those objects need them assigned later.
        /// </summary>
        public SourceBase()
        {
        }

        /// <summary>
        /// Order matters little except at the end: subscribing OnUpdated to Updated2 makes every
        /// later Update call raise Added and increment Count.
        /// </summary>
        protected SourceBase(ISystemInfo info, ChainConfig parentContext, IExecutionFactory modelFactory)
        {
            ModelFactory = modelFactory;
            this.parentContext = parentContext;
            Canvas = new AreaSelectionState();
            label = "";
            Info = info;
            settings = new Vector32();
            Mode = new AxisVectors();
            Grid = new LimitRange();
            Count = 0;
            Updated2 += OnUpdated;
        }

        public virtual ArrayElement Context
        {
            get
            {
                return null;
            }
        }

        public virtual bool IsOpen
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsDirty
        {
            get
            {
                return true;
            }
        }

        public RotationHandle LayoutInfo
        {
            get
            {
                return layoutInfo;
            }
            private set
            {
                layoutInfo = value;
            }
        }

        /// <summary>
        /// Info must be non-null here; enabled system info maps to Stage.Middle, disabled to
        /// Stage.Start.
        /// </summary>
        public virtual Stage Style
        {
            get
            {
                if (Info.IsEnabled)
                {
                    return Stage.Middle;
                }
                else
                {
                    return Stage.Start;
                }
            }
        }

        public double Width2
        {
            get
            {
                return width2;
            }
        }

        public double Height2
        {
            get
            {
                return height2;
            }
        }

        public override FrameInfo Content
        {
            get
            {
                return content;
            }
        }

        /// <summary>The source's key: its content id, under which its plugins are registered.</summary>
        public FrameInfo Key
        {
            get
            {
                return Content;
            }
        }

        public virtual IMouseHandles Mouse
        {
            get
            {
                return null;
            }
        }

        public virtual LimitRange Grid
        {
            get
            {
                return grid;
            }
            protected set
            {
                grid = value;
            }
        }

        public AreaSelectionState Canvas
        {
            get
            {
                return canvas;
            }
            private set
            {
                canvas = value;
            }
        }

        public virtual IPathSink Host
        {
            get
            {
                return Appearance;
            }
        }

        /// <summary>
        /// Built fresh on each read by raising Progressed with a new SourceCheckContext that
        /// subscribers fill; with no subscribers the result is an empty list rather than null.
        /// </summary>
        public virtual List<IProjectElement> Segments
        {
            get
            {
                List<IProjectElement> segments = new List<IProjectElement>();
                if (Progressed == null)
                {
                    return segments;
                }
                SourceCheckContext context = new SourceCheckContext(this);
                Progressed(this, context);
                if (context.Items.Count > 0)
                {
                    segments.AddRange(context.Items);
                }
                return segments;
            }
        }

        public virtual List<Tuple<string, Image>> Thumbnails
        {
            get
            {
                return new List<Tuple<string, Image>>();
            }
        }

        /// <summary>
        /// An empty stored label falls back to Info.Description, or to "no label" when Info is
        /// null.
        /// </summary>
        public override string Label
        {
            get
            {
                if (string.IsNullOrEmpty(label))
                {
                    if (Info != null)
                    {
                        return Info.Description;
                    }
                    else
                    {
                        return "no label";
                    }
                }
                else
                {
                    return label;
                }
            }
            set
            {
                // Compares against the effective Label, not the field, so while the field is
                // empty, assigning the fallback text changes nothing and raises no
                // PropertyChanged.
                if (Label != value)
                {
                    label = value;
                    RaisePropertyChanged("Label");
                }
            }
        }

        /// <summary>
        /// True when no label is stored; otherwise true only when the label is Info.Description, a
        /// space and one to five digits, e.g. with description "Array", "Array 12" matches but
        /// "Array 123456" and "Array" do not.
        /// </summary>
        public virtual bool IsLoaded
        {
            get
            {
                if (string.IsNullOrEmpty(label))
                {
                    return true;
                }
                // The description is escaped, so regex metacharacters in it match literally; Info
                // must be non-null whenever a label is stored.
                System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(Info.Description) + " [0-9]{1,5}$");
                return pattern.IsMatch(label);
            }
        }

        public virtual AxisVectors Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        public virtual Vector32 Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
            }
        }

        public virtual ISystemInfo Info
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
            }
        }

        protected System.Threading.ReaderWriterLockSlim ReadWriteLock
        {
            get
            {
                return readWriteLock;
            }
        }

        protected object SyncRoot
        {
            get
            {
                return syncRoot;
            }
        }

        protected ChainConfig ParentContext
        {
            get
            {
                return parentContext;
            }
        }

        protected List<System.Drawing.Drawing2D.GraphicsPath> CachedPaths
        {
            get
            {
                return cachedPaths;
            }
            set
            {
                cachedPaths = value;
            }
        }

        protected IPlacement GeometryHelper
        {
            get
            {
                return geometryHelper;
            }
            set
            {
                geometryHelper = value;
            }
        }

        protected IDocumentSession Filter
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;
            }
        }

        protected IExecution Solver
        {
            get
            {
                return solver;
            }
            set
            {
                solver = value;
            }
        }

        protected IDisposableSession Monitor
        {
            get
            {
                return monitor;
            }
            set
            {
                monitor = value;
            }
        }

        protected IDisposableContext Adapter
        {
            get
            {
                return adapter;
            }
            set
            {
                adapter = value;
            }
        }

        protected IVector Bounds
        {
            get
            {
                return bounds;
            }
            set
            {
                bounds = value;
            }
        }

        protected IVector Range
        {
            get
            {
                return range;
            }
            set
            {
                range = value;
            }
        }

        /// <summary>
        /// Reads Solver.Output, so it needs RebuildSolver to have run first; the same holds for
        /// Anchor, which reads Adapter, created in Rename.
        /// </summary>
        public IVector Cursor
        {
            get
            {
                return Solver.Output;
            }
        }

        protected IPathSink Appearance
        {
            get
            {
                return appearance;
            }
            set
            {
                appearance = value;
            }
        }

        public WeightList Anchor
        {
            get
            {
                return Adapter.Context;
            }
        }

        protected double ArcAngle
        {
            get
            {
                return arcAngle;
            }
            set
            {
                arcAngle = value;
            }
        }

        protected double ArcRadius
        {
            get
            {
                return arcRadius;
            }
            set
            {
                arcRadius = value;
            }
        }

        protected Angle2 OrientationSnapshot
        {
            get
            {
                return orientationSnapshot;
            }
            set
            {
                orientationSnapshot = value;
            }
        }

        /// <summary>
        /// Every assignment raises Ready, including the one Rename makes before the filter and
        /// solver are rebuilt.
        /// </summary>
        protected IFlowGroup Network
        {
            get
            {
                return network;
            }
            set
            {
                network = value;
                EventHelper.Raise(Ready);
            }
        }

        /// <summary>
        /// Width and Left both read and write Settings.X, and Height and Top both use Settings.Y,
        /// so setting any one of a pair changes the other.
        /// </summary>
        public override double Width
        {
            get
            {
                return Settings.X;
            }
            set
            {
                Settings.X = value;
            }
        }

        public override double Height
        {
            get
            {
                return Settings.Y;
            }
            set
            {
                Settings.Y = value;
            }
        }

        public override double Left
        {
            get
            {
                return Settings.X;
            }
            set
            {
                Settings.X = value;
            }
        }

        public override double Top
        {
            get
            {
                return Settings.Y;
            }
            set
            {
                Settings.Y = value;
            }
        }

        /// <summary>
        /// The horizontal aim angle; GetPath rotates the marker by it and the drag code updates it.
        /// </summary>
        public override Angle2 Fill
        {
            get
            {
                return Mode.Horizontal;
            }
        }

        public virtual string Name
        {
            get
            {
                return Info.Title;
            }
        }

        public event Action Ready;

        public virtual event Action<object, ProjectChangeArgs> Updated2;

        public event ProgressHandler2 Progressed;

        public event EventHandler Completed;

        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public event Action Added;

        /// <summary>
        /// Requires Network to be a SimulationSource; Insert makes the same cast.
        /// </summary>
        public IEnumerable<SurfaceMaterial> Keys
        {
            get
            {
                return ((SimulationSource)Network).Surfaces;
            }
        }

        public int Count
        {
            get
            {
                return count;
            }
            private set
            {
                count = value;
            }
        }

        /// <summary>
        /// Holds the read lock throughout. When the surface is not in Network.Surfaces, it returns
        /// a candidate with null nodes and weights and contained set to false. Otherwise it sizes
        /// both arrays to the position count, lets Network.Insert fill them, and pairs each result
        /// with the input path in a PathAttenuation.
        /// </summary>
        public PathCandidate Insert(SurfaceMaterial key, IEnumerable<IPosition> positions, Spectrum spectrum, IPathRef atmosphere)
        {
            ReadWriteLock.EnterReadLock();
            try
            {
                var path = SoundPath.FromSpectrum(spectrum);
                var contained = ((SimulationSource)Network).Surfaces.Contains(key);
                IList<PathNode> nodes = null;
                double[] weights = null;
                if (contained)
                {
                    // Positions is enumerated twice, by Count and by ToArray, so it must yield the
                    // same items each time or the arrays will not match.
                    var positionCount = positions.Count();
                    var results = new SoundPath[positionCount];
                    weights = new double[positionCount];
                    Network.Insert(key, positions.ToArray(), path, atmosphere, true, results, weights);
                    nodes = results.Select(result => new PathAttenuation(path, result)).ToList<PathNode>();
                }
                return new PathCandidate(nodes, weights, contained);
            }
            finally
            {
                ReadWriteLock.ExitReadLock();
            }
        }

        public object Payload
        {
            get
            {
                return this;
            }
        }

        public event UpdateHandler Updated;

        public virtual void Refresh()
        {
        }

        /// <summary>
        /// Stores the arc parameters and an orientation copy only when store is true; the base
        /// version always returns an empty list.
        /// </summary>
        public virtual List<GraphicsPath> GetOutlines(double angle, double radius, bool store)
        {
            if (store)
            {
                ArcAngle = angle;
                ArcRadius = radius;
                OrientationSnapshot = Mode.Horizontal.Clone();
            }
            return new List<GraphicsPath>();
        }

        /// <summary>
        /// Unlike GetOutlines, this always stores; the orientation is cloned so later edits to the
        /// caller's angle object do not alter the snapshot.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double angle, double radius, Angle2 orientation)
        {
            ArcAngle = angle;
            ArcRadius = radius;
            OrientationSnapshot = orientation.Clone();
            return new List<System.Drawing.Drawing2D.GraphicsPath>();
        }

        /// <summary>
        /// Publishes the segments wrapped in a SourcePartitioner; with no Updated subscriber
        /// nothing happens.
        /// </summary>
        public void SetSegments(List<IProjectElement> segments)
        {
            if (Updated != null)
            {
                Updated(this, new SourcePartitioner(segments));
            }
        }

        /// <summary>
        /// Builds a 1×1 square centred on the origin. Because Matrix operations prepend by default,
        /// points are rotated about the origin first and then translated, e.g. at position (10, 5)
        /// with angle 0 the square spans (9.5, 4.5) to (10.5, 5.5).
        /// </summary>
        public override GraphicsPath GetPath()
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddRectangle(new System.Drawing.RectangleF(-0.5f, -0.5f, 1, 1));
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Translate((float)Settings.X, (float)Settings.Y);
            matrix.Rotate((float)Fill.Degrees);
            path.Transform(matrix);
            return path;
        }

        public virtual void Begin2()
        {
        }

        public virtual void End2()
        {
        }

        /// <summary>
        /// Handle events are unhooked only when the handles were created, and Owner2 and LayoutInfo
        /// are created together in GetChildren; each processing object is disposed only when it is
        /// non-null.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (Action action in disposeActions)
            {
                action();
            }

            if (Owner2 != null)
            {
                Owner2.Dragging -= OnDragged;
                Owner2.DragEnded -= ApplyEdit;

                LayoutInfo.Dragging -= OnDragged;
                LayoutInfo.DragEnded -= ApplyEdit;
            }

            if (Solver != null)
            {
                Solver.Dispose();
            }

            if (Monitor != null)
            {
                Monitor.Dispose();
            }

            if (Adapter != null)
            {
                Adapter.Dispose();
            }

        }

        /// <summary>
        /// A null state becomes an empty string; otherwise the state is written to an in-memory
        /// archive and its bytes are Base64-encoded.
        /// </summary>
        public static string SerializeToBase64(FilterState state)
        {
            if (state == null)
            {
                return "";
            }
            MemoryArchive archive = new MemoryArchive();
            state.Write(archive);

            return Convert.ToBase64String(archive.GetBytes());
        }

        /// <summary>
        /// Reverses SerializeToBase64; Convert.FromBase64String throws FormatException when the
        /// text is not valid Base64.
        /// </summary>
        public static FilterState DeserializeFromBase64(string text)
        {
            MemoryArchive archive = new MemoryArchive();
            archive.SetBytes(Convert.FromBase64String(text));
            FilterState state = new FilterState();
            state.Read(archive);
            return state;
        }

        /// <summary>
        /// Fits Comparison&lt;IWorkspaceItem&gt; for sorting: items are ordered by
        /// culture-sensitive label comparison, and equal labels are ordered by the string form of
        /// their Id.
        /// </summary>
        public static int CompareByLabel(IWorkspaceItem first, IWorkspaceItem second)
        {
            int result = String.Compare(first.Label, second.Label);
            if (result == 0)
            {
                result = String.Compare(first.Id.ToString(), second.Id.ToString());
            }
            return result;
        }

        /// <summary>
        /// Creates the handles first when missing, because UpdateHandles dereferences them. It
        /// places the source at start and aims it toward end. The snap offset is measured on the
        /// segment from the position to the freshly moved rotation handle, then added to the angle
        /// before a full update.
        /// </summary>
        public override void Drag(PointF start, PointF end, PointSnapper snapper, bool constrained)
        {
            if (LayoutInfo == null)
            {
                GetChildren();
            }

            Settings.X = start.X;
            Settings.Y = start.Y;

            double deltaX = end.X - start.X;
            double deltaY = end.Y - start.Y;

            Mode.Horizontal.Radians = Angle2.FromDelta(deltaX, deltaY);

            UpdateHandles();
            Mode.Horizontal.Degrees += PointSnapper.GetOffset(snapper, new Segment[] { new Segment(new System.Drawing.PointF((float)settings.X, (float)settings.Y), new PointF((float)((DragHandle)LayoutInfo).X, (float)((DragHandle)LayoutInfo).Y)) }, SizeMode.Small).Degrees;

            Update(null, ChangeFlags.AllChanges, BRASATRA.Focus.Model.ProjectChangedStage.DrawingObject);
        }

        /// <summary>
        /// Begin, End, Select and Deselect each run the base behaviour first and then issue a Label
        /// update from the GUI stage.
        /// </summary>
        public override void Begin()
        {
            base.Begin();
            Update(null, ChangeFlags.Label, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        public override void End()
        {
            base.End();
            Update(null, ChangeFlags.Label, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        public override void Select()
        {
            base.Select();
            Update(null, ChangeFlags.Label, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        public override void Deselect()
        {
            base.Deselect();
            Update(null, ChangeFlags.Label, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Copies the other item's Z position, a clone of its vertical orientation and its height
        /// limit into this item, and always returns true.
        /// </summary>
        public virtual bool Contains(IWorkspaceItem other)
        {
            Settings.Z = other.Settings.Z;
            Mode.Vertical = other.Mode.Vertical.Clone();
            other.Grid.CopyTo(Grid);
            return true;
        }

        /// <summary>
        /// Tests against the 1×1 marker from GetPath only, so just points within half a unit of the
        /// position, after rotation, hit.
        /// </summary>
        public bool HitTest(PointF point)
        {
            return GetPath().IsVisible(point);
        }

        /// <summary>
        /// Handles are created once, when Owner2 is null, and the rotation handle is created with
        /// it, so later calls reuse both. Each call repositions them through UpdateHandles and
        /// returns them in the same order: position handle, then rotation handle.
        /// </summary>
        public override List<DragHandle> GetChildren()
        {
            List<DragHandle> handles = new List<DragHandle>();
            if (Owner2 == null)
            {
                Owner2 = new DragHandle(0, 0, DisplayMode.Point, this, false);
                Owner2.Dragging += OnDragged;
                Owner2.DragEnded += ApplyEdit;
                Owner2.isActive = false;

                LayoutInfo = new RotationHandle(this, false);
                LayoutInfo.isActive = false;
                LayoutInfo.Dragging += OnDragged;
                LayoutInfo.DragEnded += ApplyEdit;
            }

            UpdateHandles();

            handles.Add(Owner2);
            handles.Add(LayoutInfo);

            return handles;
        }

        /// <summary>
        /// Draws a ray 10000 units from the position along the aim direction and clips it to the
        /// given area.
        /// </summary>
        public virtual IEnumerable<GraphicsPath> GetPathsIn(RectangleF area)
        {
            List<GraphicsPath> paths = new List<GraphicsPath>();

            System.Drawing.Drawing2D.GraphicsPath ray = new System.Drawing.Drawing2D.GraphicsPath(new[] { new System.Drawing.PointF((float)Settings.X, (float)Settings.Y), new System.Drawing.PointF((float)(Settings.X + Mode.Horizontal.DirectionX * 10000), (float)(Settings.Y + Mode.Horizontal.DirectionY * 10000)) }, new[] { (byte)System.Drawing.Drawing2D.PathPointType.Line, (byte)System.Drawing.Drawing2D.PathPointType.Line });
            paths.Add(GeometryMath.ClipPathEnds(ray, area, true));

            return paths;
        }

        public void NotifyProjectChanged(object source, ChangeFlags flags, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            Update(source, flags, stage);
        }

        /// <summary>
        /// Any flag other than Layout or Selection refreshes segments through Show and drops the
        /// cached paths. Hide sends segment changes back in as a Layout-only update, which skips
        /// this branch, so that recursion stops after one level.
        /// </summary>
        public virtual void Update(object source, ChangeFlags flags, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            if ((flags & ~(ChangeFlags.Layout | ChangeFlags.Selection)) != 0)
            {
                Show();
                CachedPaths = null;
            }

            if (Updated2 != null)
            {
                Updated2(this, new ProjectChangeArgs(source, flags, stage));
            }

            // The integer-flag overload runs once more when any flag besides Style is set, once
            // more for a flags-zero MouseMove, and always once at the end. For example, Style
            // alone gives one call, Label|Style gives two, and flags zero with MouseMove gives
            // two.
            if ((flags | ChangeFlags.Style) != ChangeFlags.Style)
            {
                Update(source, (int)flags, stage);
            }

            if (flags == 0 && stage == BRASATRA.Focus.Model.ProjectChangedStage.MouseMove)
            {
                Update(source, (int)flags, stage);
            }
            Update(source, (int)flags, stage);
        }

        public override string ToString()
        {
            return Label;
        }

        /// <summary>
        /// Show simply delegates to Hide, so both recompute segments.
        /// </summary>
        public virtual void Show()
        {
            Hide();
        }

        /// <summary>
        /// Segments are always republished through SetSegments, but the Layout update fires only
        /// when the new list differs from the previous one, which is then kept for the next
        /// comparison.
        /// </summary>
        public virtual void Hide()
        {
            List<IProjectElement> segments = Segments;
            SetSegments(segments);
            if (!IProjectElement.AreEqual(segments, lastSegments))
            {
                Update(this, ChangeFlags.Layout, BRASATRA.Focus.Model.ProjectChangedStage.None);
            }
            lastSegments = segments;
        }

        /// <summary>
        /// Reads the label with the current Label as the default, then position, orientation and
        /// height limit from sub-keys; these key names must match those Unassign writes.
        /// </summary>
        public override void Assign(SourceTarget store, string key)
        {
            base.Assign(store, key);
            Label = ArchiveValues.Read(store, key, "Label", Label);
            Settings.Load(store, key + ".Position");
            Mode.Load(store, key + ".Orientation");
            Grid.LoadFrom(store, key + ".HeightLimit");
        }

        /// <summary>
        /// Also writes the system definition database id, so Info and its Data must be non-null.
        /// </summary>
        public override void Unassign(SourceTarget store, string key)
        {
            base.Unassign(store, key);
            store.Write(key + ".Label", Label);
            store.Write(key + ".SystemDefinitionDatabaseId", Info.Data.DatabaseId);
            Settings.Save(store, key + ".Position");
            Mode.Save(store, key + ".Orientation");
            Grid.SaveTo(store, key + ".HeightLimit");
        }

        /// <summary>
        /// Angle is a sweep in radians centred on the aim direction. Below π it yields a triangle
        /// from the position to two points at radius on either side of the aim; from π upward it
        /// yields a sector with a true arc.
        /// </summary>
        protected virtual List<GraphicsPath> CreateArcPaths(double angle, double radius)
        {
            float sweep = (float)angle;
            List<System.Drawing.Drawing2D.GraphicsPath> paths = new List<System.Drawing.Drawing2D.GraphicsPath>();
            double direction = Mode.Horizontal.Radians;
            if (angle < Math.PI)
            {
                System.Drawing.PointF first = new System.Drawing.PointF(
                    (float)(Settings.X + radius * (float)Math.Cos(direction + angle / 2)),
                    (float)(Settings.Y + radius * (float)Math.Sin(direction + angle / 2)));
                System.Drawing.PointF second = new System.Drawing.PointF(
                    (float)(Settings.X + radius * (float)Math.Cos(direction - angle / 2)),
                    (float)(Settings.Y + radius * (float)Math.Sin(direction - angle / 2)));
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(new[] { new System.Drawing.PointF((float)Settings.X, (float)Settings.Y), first, second }, new[] { (byte)System.Drawing.Drawing2D.PathPointType.Line, (byte)System.Drawing.Drawing2D.PathPointType.Line, (byte)System.Drawing.Drawing2D.PathPointType.Line });
                paths.Add(path);
            }
            else
            {
                float centerX = (float)Settings.X;
                float centerY = (float)Settings.Y;
                System.Drawing.PointF center = new System.Drawing.PointF(centerX, centerY);
                System.Drawing.PointF first = new System.Drawing.PointF(centerX + (float)radius * (float)Math.Cos(direction + angle / 2),
                    (float)(centerY + radius * (float)Math.Sin(direction + angle / 2)));
                System.Drawing.PointF second = new System.Drawing.PointF(centerX + (float)radius * (float)Math.Cos(direction - angle / 2),
                    (float)(centerY + radius * (float)Math.Sin(direction - angle / 2)));
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddLine(center, first);
                
                RectangleF arcBounds = new RectangleF(centerX - (float)radius, centerY - (float)radius, 2 * (float)radius, 2 * (float)radius);
                // GDI+ arcs use degrees. For example, angle π gives a 180-degree sweep, and with
                // aim 0 the start is 360 + 0 − 90 = 270, so the arc runs from 270 through 0 to 90,
                // centred on the aim.
                float sweepDegrees = (float)((sweep / (2 * Math.PI)) * 360);
                float startDegrees = (float)(360 + (((direction / (2 * Math.PI)) * 360) - (sweepDegrees / 2)));
                float arcSweep = sweepDegrees;
                path.AddArc(arcBounds, startDegrees, arcSweep);
                path.AddLine(second, center);

                paths.Add(path);
            }
            return paths;
        }

        /// <summary>
        /// Requires the handles from GetChildren. The rotation handle sits 10000 units along the
        /// aim direction from the position.
        /// </summary>
        /// <summary>Moves the handles to the current aim (UpdateHandles).</summary>
        protected void RefreshOrientation()
        {
            UpdateHandles();
        }

        /// <summary>
        /// Needs both handles from GetChildren. The rotation handle's centre is set to the position
        /// so it turns about the source.
        /// </summary>
        protected void UpdateHandles()
        {
            Owner2.X = Settings.X;
            Owner2.Y = Settings.Y;
            
            LayoutInfo.CenterX = Settings.X;
            LayoutInfo.CenterY = Settings.Y;
            LayoutInfo.X = Settings.X + Mode.Horizontal.DirectionX * 10000;
            LayoutInfo.Y = Settings.Y + Mode.Horizontal.DirectionY * 10000;
        }

        /// <summary>
        /// A finished drag is forwarded with the FinishedDragging stage, which lets ApplyDrag drop
        /// the Style flag.
        /// </summary>
        protected override void ApplyEdit(object sender, double x, double y, bool constrained, PointSnapper snapper)
        {
            OnDragged(sender, x, y, constrained, snapper, BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging);
        }

        /// <summary>
        /// Senders that are not DragHandles, and disabled handles, are ignored.
        /// </summary>
        protected virtual void OnDragged(object sender, double x, double y, bool constrained, PointSnapper snapper, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            DragHandle handle = sender as DragHandle;
            if (handle == null)
            {
                return;
            }

            if (handle.IsEnabled)
            {
                ApplyDrag(sender, x, y, constrained, snapper, stage);
            }

        }

        /// <summary>
        /// During a drag, Style is added to the flags; on the final FinishedDragging call it is
        /// not. The position handle moves the source and reports Size. The rotation handle sets the
        /// aim, moves the handles, applies the snap offset, reports Label and raises
        /// PropertyChanged for "HorAngle".
        /// </summary>
        protected virtual void ApplyDrag(object sender, double x, double y, bool constrained, PointSnapper snapper, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            ChangeFlags dragFlags = stage == BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging ? 0 : ChangeFlags.Style;
            if (sender == Owner2)
            {
                Settings.X = x;
                Settings.Y = y;

                Update(Owner2.GetTarget(), ChangeFlags.Size | dragFlags, stage);
            }
            else if (sender == LayoutInfo)
            {
                Mode.Horizontal.Radians = Angle2.FromDelta(x - Settings.X, y - Settings.Y);
                UpdateHandles();
                Mode.Horizontal.Degrees += PointSnapper.GetOffset(snapper, new Segment[] { new Segment(new PointF((float)settings.X, (float)settings.Y), new PointF((float)((DragHandle)LayoutInfo).X, (float)((DragHandle)LayoutInfo).Y)) }, SizeMode.Small).Degrees;
                Update(LayoutInfo.GetTarget(), ChangeFlags.Label | dragFlags, stage);

                RaisePropertyChanged("HorAngle");
            }

        }

        /// <summary>
        /// Enumerable.Max throws InvalidOperationException when GetItems yields nothing.
        /// </summary>
        public double GetLength()
        {
            double length = GetItems().Max(item => item.Distance);
            return length;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the check and the call cannot cause a null dereference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The filter is created at most once, under SyncRoot. PropertyChanged for "Network" is
        /// raised on every call, outside the lock, even when the filter already existed.
        /// </summary>
        protected void EnsureFilter(Spectrum spectrum)
        {
            lock (SyncRoot)
            {
                if (Filter == null)
                {
                    Filter = new SoundSourceNetwork(Network, spectrum);

                }
            }
            RaisePropertyChanged("Network");
        }

        /// <summary>
        /// Network and Filter must both be IMatrixContainers, and Filter must be non-null. The
        /// Base64 palette state written under ".Filter" is what Rename falls back to when the
        /// processor entry cannot be loaded.
        /// </summary>
        public void SaveNetworkState(SourceTarget store, string key)
        {
            KeyPrefix prefix = new KeyPrefix(key);
            FileStore.Save((IMatrixContainer)Network, store.Root, prefix + ProcessorKeySuffix, store.Writer);
            FileStore.Save((IMatrixContainer)Filter, store.Root, prefix + NetworkKeySuffix, store.Writer);
            store.Write(key + ".Filter", SerializeToBase64(Filter.Palette.GetState()));
        }

        /// <summary>
        /// If loading the processor throws, only the palette state is restored into the existing
        /// Filter, which must therefore already exist, and everything else is left unchanged. On
        /// success the filter, monitor, adapter and solver are all replaced.
        /// </summary>
        public virtual void Rename(SourceTarget store, string key)
        {
            KeyPrefix prefix = new KeyPrefix(key);
            try
            {
                Network = (SoundSourceProcessor)FileStore.Load(store.Root, prefix + ProcessorKeySuffix, store.Reader);
            }
            catch
            {
                //if an exception occurs the preset does not exist in the project - we build it from the old filter data then
                FilterState state = DeserializeFromBase64(store.Read(key + ".Filter", ""));
                Filter.Palette.SetState(state);
                return;
            }
            if (Filter != null)
            {
                ((IDisposable)Filter).Dispose();
            }
            Filter = (SoundSourceNetwork)FileStore.Load(store.Root, prefix + NetworkKeySuffix, store.Reader);
            Filter.Load(Appearance);
            if (Monitor != null)
            {
                Monitor.Session.StateChanged -= OnMonitorStateChanged;
                Monitor.Dispose();
            }
            if (Adapter != null)
            {
                Adapter.Dispose();
            }
            // The solver must be rebuilt before the new monitor is created, because the monitor
            // takes Solver.Input.
            RebuildSolver();
            Monitor = new StereoConvolver(Filter, Range, Solver.Input, this);
            Adapter = new Convolver(ParentContext, Filter);
            Monitor.Session.StateChanged += OnMonitorStateChanged;
        }

        /// <summary>
        /// The old solver is stopped before it is disposed; the new chain is built from the current
        /// Filter, Bounds and Range, so these must be set first.
        /// </summary>
        protected void RebuildSolver()
        {
            if (Solver != null)
            {
                Solver.Stop();
                Solver.Dispose();
            }
            Solver = ModelFactory.CreateChain(Filter, Bounds, Range, ConvolutionChain.ChainMode.Default, true, this, defaultChannel);
        }

        /// <summary>
        /// Only the Completed state copies the session's result size into Width2 and Height2 and
        /// raises Completed.
        /// </summary>
        protected void OnMonitorStateChanged(object sender, System.EventArgs e)
        {
            if (Monitor.Session.State == DataObjectState.Completed)
            {
                SetSize(Monitor.Session.ResultWidth, Monitor.Session.ResultHeight);
            }
        }

        private void SetSize(double width, double height)
        {
            width2 = width;
            height2 = height;
            OnCompleted(this, new System.EventArgs());
        }

        private void OnCompleted(object sender, System.EventArgs e)
        {
            EventHandler handler = Completed;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// The action is not run now; it is deferred until Dispose.
        /// </summary>
        public void Run(Action action)
        {
            disposeActions.Add(action);
        }

        public ISourceModel Controller
        {
            get
            {
                return controller;
            }
            set
            {
                controller = value;
            }
        }

        /// <summary>
        /// Subscribed to Updated2 in the protected constructor, so Count records how many times
        /// Update has raised Updated2 on this instance.
        /// </summary>
        private void OnUpdated(object sender, ProjectChangeArgs args)
        {
            EventHelper.Raise(Added);
            Count++;
        }
    }
}
