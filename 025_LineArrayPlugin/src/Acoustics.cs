/*
 * Declares the contracts the line-array plugin's parts talk through: a workspace of items and
 * sources, document sessions holding layers, channels and weights, channel models for a rigging's
 * elements, and the types for filter building, background workers and on-screen sections. The file
 * holds only interfaces, enums and delegates, so every behaviour lives in their implementers. The
 * signatures chain: an IQuery turns an IOptionSet into an IGroupSource2, an IBuilder2 turns that
 * into an IResultSet2, and IOptimizer2, IFilter2 and IEvaluator each take an IResultSet2.
 * IProducer2, IControllerFactory, IWorkerProvider, IHandleFactory3 and IWorkerFactoryProvider
 * yield each interface-typed argument that IWorkerLauncher.Start and IProcessFactory.Create take.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;

namespace LineArrayPlugin
{
    /// <summary>
    /// An interface can only extend interfaces, so ObjectBase is one as well. Several members come
    /// twice under a second name (vgoc beside Move, vgod beside HitTest, the dyd properties, the
    /// igw events). An implementer has to supply every name, because the interface ties none of
    /// them to another.
    /// </summary>
    internal interface IWorkspace : ObjectBase
    {
        /// <summary>
        /// Has a setter, so any holder of an IWorkspace can lock or unlock it, not only the
        /// implementer; dydg is a separate settable bool.
        /// </summary>
        bool IsLocked { get; set; }
        /// <summary>
        /// Elements and Groups hand out List objects rather than read-only views, so a caller can
        /// change them directly unless the implementer returns copies.
        /// </summary>
        List<IWorkspaceItem> Elements { get; }
        List<IdentityGroup> Groups { get; }
        bool CanUndo { get; }
        LimitRange Selection { get; }
        /// <summary>The project's default height limit (the same as Selection).</summary>
        LimitRange HeightLimits { get; }
        LimitRange HeightLimit { get; }
        bool IsDirty { get; }
        /// <summary>
        /// Resized and igwg share NodeRemovedHandler, so one handler method can subscribe to both.
        /// </summary>
        event NodeChangedHandler SelectionChanged;
        event EventHandler Loaded;
        event NodeRemovedHandler Resized;
        /// <summary>
        /// ItemMoved and Changed share the signature Action&lt;object, ProjectChangeArgs&gt;, while
        /// ItemRemoved passes ChangeArgs, so a handler written for one of the first two does not
        /// fit ItemRemoved.
        /// </summary>
        event Action<object, ProjectChangeArgs> ItemMoved;
        /// <summary>An update of one of the sources (the same as ItemMoved).</summary>
        event Action<object, ProjectChangeArgs> Changed;
        event Action<object, ChangeArgs> ItemRemoved;
        event EventHandler Saved;
        RectangleF GetBounds();
        /// <summary>
        /// The null default for workspace is compiled into each call site that omits it. Calls made
        /// through this interface use this null even when an implementing class declares another
        /// default. vgns takes the same pair with no default.
        /// </summary>
        bool Contains(IWorkspaceItem item, IShapeWorkspace workspace = null);
        void ClearSelection();
        IWorkspaceItem FindById(Guid id);
        void Translate(double x, double y, double z);
        void Refresh();
        /// <summary>The same as Refresh (after the height limits changed).</summary>
        void Rebuild();
        void Connect(IVector first, IVector second, ChainConfig config);
        /// <summary>
        /// The out parameter created has to be assigned on every path before an implementation
        /// returns, so callers of LoadSource, CreateSource and InsertElement always read a value.
        /// </summary>
        IWorkspaceItem LoadSource(SourceTarget target, IArchiveEntry entry, string name, IPlacement placement, out bool created);
        IWorkspaceItem CreateSource(IArchiveEntry entry, IPlacement placement, out bool created);
        IWorkspaceItem InsertElement(IArchiveEntry entry, IPlacement placement, out bool created);
        void RemoveElement(IWorkspaceItem item);
        LimitRange GetOwner(IWorkspaceItem item);
        /// <summary>The height limits that hold for the item (the same as GetOwner).</summary>
        LimitRange GetPlacement(IWorkspaceItem item);
        /// <summary>
        /// Takes a FrameInfo, the same key type that IDocumentSession.Ids lists.
        /// </summary>
        IResultSet GetView(FrameInfo id);
        /// <summary>GetView under the name the layout export calls it by.</summary>
        IResultSet vgog(FrameInfo id);
        void Select(IPlacement placement);
        double GetZoom();
        /// <summary>
        /// The nine Apply overloads differ only by parameter type, so the compiler picks one from
        /// the argument's static type. An object implementing two of these interfaces has to be
        /// cast first, or the call is ambiguous and fails to compile.
        /// </summary>
        void Apply(IInstantiatorTry instantiator);
        void Apply(ITimer timer);
        void Apply(IQueryEngine queryEngine);
        void Apply(IClipFactory clipFactory);
        void Apply(IRecordLookup recordLookup);
        void Apply(IReader reader);
        /// <summary>
        /// IItemCollection2 is covariant in T, so a collection typed by any interface deriving from
        /// ISectionItem also fits this overload.
        /// </summary>
        void Apply(IItemCollection2<ISectionItem> sections);
        void Apply(ISelectionSource selectionSource);
        void Apply(IPluginLookup pluginLookup);
        ISourceModel GetParent(IWorkspaceItem item);
        /// <summary>
        /// A null literal as target matches both Move overloads and fails to compile as ambiguous;
        /// the caller must cast null to IShapeWorkspace or IWorkspaceItem. The vgoc pair behaves
        /// the same.
        /// </summary>
        void Move(IWorkspaceItem item, IShapeWorkspace target);
        void Move(IWorkspaceItem item, IWorkspaceItem target);
        /// <summary>
        /// Takes a LinearArraySource and yields an IShapeWorkspace, the type the second Move
        /// overload accepts as target.
        /// </summary>
        IShapeWorkspace HitTest(LinearArraySource source);
        // The same operations under the names the project change applier calls: vgnz creates a
        // source (CreateSource), vgoa inserts one (InsertElement), vgoc puts an item or a line
        // array's workspace in an item's place (Move), vgod makes a line array's workspace
        // (HitTest) and vgos gives an item's view (GetParent).
        IWorkspaceItem vgnz(IArchiveEntry entry, IPlacement placement, out bool created);
        IWorkspaceItem vgoa(IArchiveEntry entry, IPlacement placement, out bool created);
        void vgoc(IWorkspaceItem item, IWorkspaceItem target);
        void vgoc(IWorkspaceItem item, IShapeWorkspace target);
        IShapeWorkspace vgod(LinearArraySource source);
        ISourceModel vgos(IWorkspaceItem item);
        int Count { get; }
        /// <summary>
        /// Load and Save share the (SourceTarget, string) signature, and SourceTarget is also the
        /// type LoadSource, Rename and Relabel take.
        /// </summary>
        void Load(SourceTarget store, string prefix);
        void Save(SourceTarget store, string prefix);
        /// <summary>
        /// The main window's names of the members above: igwf Loaded (whether there are sources
        /// changed), igwj Saved (a source finished), igwg Resized (a source was refused at the
        /// limit), dydf Count, dydh and dydi Elements, dydg IsLocked, dydj CanUndo, dydl IsDirty,
        /// vgns Contains (adds a source), vgnw Refresh.
        /// </summary>
        event EventHandler igwf;
        event EventHandler igwj;
        event NodeRemovedHandler igwg;
        int dydf { get; }
        List<IWorkspaceItem> dydh { get; }
        List<IWorkspaceItem> dydi { get; }
        bool dydg { get; set; }
        bool dydj { get; }
        bool dydl { get; }
        /// <summary>
        /// Unlike Contains, the workspace argument has no default, so each call passes it
        /// explicitly, null included.
        /// </summary>
        bool vgns(IWorkspaceItem item, IShapeWorkspace workspace);
        void vgnw();
    }

    /// <summary>
    /// Public, so types outside the assembly can implement it; IMenuEntry exposes its options
    /// through this type.
    /// </summary>
    public interface IDisplayable
    {
        string Label { get; }
        string Tooltip { get; }
    }

    /// <summary>
    /// Children yields IMenuEntry rather than ITreeItem, so walking Children leads to menu entries
    /// and does not recurse into further tree items.
    /// </summary>
    internal interface ITreeItem
    {
        string Name { get; }
        string Path { get; }
        IEnumerable<IMenuEntry> Children { get; }
    }

    /// <summary>
    /// Selected has a setter; SelectedChanged passes the newly selected ITreeItem to its handlers.
    /// </summary>
    internal interface IItemSelector
    {
        IEnumerable<ITreeItem> Items { get; }
        ITreeItem Selected { get; set; }
        event Action<ITreeItem> SelectedChanged;
    }

    /// <summary>
    /// Activated carries no arguments, so a handler that serves several entries has to capture the
    /// entry it was attached to.
    /// </summary>
    public interface IMenuEntry
    {
        string Caption { get; }
        IEnumerable<IDisplayable> Options { get; }
        IDisplayable DefaultOption { get; set; }
        event Action Activated;
    }

    /// <summary>
    /// Offers one string through Value and further strings through Read and Write by int index.
    /// </summary>
    internal interface IDataPort
    {
        string Value { get; set; }
        void Write(int index, string value);
        string Read(int index);
    }

    /// <summary>
    /// T has to be a reference type implementing IDataObjectSource, and because of the class
    /// constraint Create may return null.
    /// </summary>
    public interface IFactory3<T> where T : class, IDataObjectSource
    {
        T Create();
    }

    /// <summary>
    /// Extends ILevelled, so an implementer also supplies Level and SetLevel. Source is typed by
    /// the same T that the constraint limits to reference types implementing IDataObjectSource.
    /// </summary>
    public interface IBindable<T> : ILevelled where T : class, IDataObjectSource
    {
        MappingPointCollection<T> Source { get; set; }
    }

    public interface ILevelled
    {
        /// <summary>
        /// Level is read as an IDataObjectSource but set by int through SetLevel; the property
        /// itself has no setter.
        /// </summary>
        IDataObjectSource Level { get; }
        void SetLevel(int level);
    }

    internal interface IContextFactory2
    {
        /// <summary>
        /// Yields an IDocumentSession, which is IDisposable, so the caller ends up holding an
        /// object to dispose.
        /// </summary>
        IDocumentSession CreateContext(IFlowGroup group, Spectrum spectrum);
    }

    /// <summary>
    /// global::IKeyed names the IKeyed of the global namespace. Without the prefix the name would
    /// resolve to LineArrayPlugin.IKeyed, declared further down in this namespace.
    /// </summary>
    internal interface IDocumentSession : IPersistable, global::IKeyed, IContainer2, IMatrixContainer, IDisposable
    {
        IList<PathAttenuation> Layers { get; }
        IList<PathAttenuation> Channels { get; }
        SoundSourceInputMatrix InputMatrix { get; }
        OutputElement Output { get; }
        IEnumerable<double> ryhf();
        MappingPointCollection<MappingPoint> Bindings { get; }
        SourceLevel Palette { get; }
        /// <summary>
        /// Mode sets one FilterMode for the whole session, while SetMode takes an id and sets it
        /// for that one entry.
        /// </summary>
        SoundSourceNetwork2.FilterMode Mode { get; set; }
        IList<IDataObjectSource> Sources { get; }
        IList<IDataObjectSource> Outputs { get; }
        IList<IDataObjectSource> Inputs { get; }
        IList<FrameInfo> Ids { get; }
        SimulationOutput Options { get; }
        SoundSourceInputMatrix Model { get; }
        IFlowGroup Context { get; }
        IEnumerable<Tuple<ulong, string>> Names { get; }
        ulong Version { get; set; }
        MappingPointCollection<FilterEntry> Cache { get; }
        /// <summary>
        /// Handlers receive a SoundSourceNetwork2.ChangeFlags value and no sender.
        /// </summary>
        event Action<SoundSourceNetwork2.ChangeFlags> Changed;
        SimulationSource Snapshot();
        /// <summary>
        /// SetWeights takes an IList&lt;double&gt; and GetWeights returns one; nothing here states
        /// whether the list returned is the one passed in or a new one.
        /// </summary>
        void SetWeights(IList<double> weights);
        IList<double> GetWeights();
        OptimizerSettings GetStatus();
        void SetMode(ulong id, SoundSourceNetwork2.FilterMode mode);
        /// <summary>
        /// Returns a ulong of the same type that SetMode and Delete take as id and that Names pairs
        /// with a string. The records dictionary is keyed by FrameInfo, the element type of Ids.
        /// </summary>
        ulong Import(string name, IDictionary<FrameInfo, PathAttenuation> records, OptimizerSettings settings);
        void Delete(ulong id);
        void Apply(SoundSourceNetwork network);
        void Load(IPathSink sink);
        /// <summary>
        /// GetValue and SetValue address doubles by int index, beside the list-based weights.
        /// </summary>
        double GetValue(int index);
        void SetValue(int index, double value);
    }

    /// <summary>
    /// Both methods take two channel indices as ints.
    /// </summary>
    public interface IChannelMover
    {
        void SwapChannels(int first, int second);
        void ShiftChannels(int from, int to);
    }

    /// <summary>
    /// Flags enum: Left | Right gives 3, which has no named member, so ToString prints "Left,
    /// Right". None and ttew are both 0, so ToString of 0 may show either name, and HasFlag(None)
    /// is true for every value.
    /// </summary>
    [Flags]
    public enum ChannelMask
    {
        None = 0,
        /// <summary>The peak tier of an empty result: none.</summary>
        ttew = None,
        Left = 1,
        Right = 2,
    }

    /// <summary>
    /// Draft, None and Reduced all equal 0, and High and Best equal 3. A switch cannot list two of
    /// these names as separate cases (duplicate case label), equality cannot tell them apart, and
    /// ToString picks one of the names. A field of this type starts at 0.
    /// </summary>
    public enum Quality2
    {
        Draft = 0,
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        // The highest and the free setting under the names the scene's rotation uses.
        Best = High,
        Reduced = Draft,
    }

    internal interface IJobScheduler
    {
        /// <summary>
        /// Returns an IMergeableSession, which the caller can Merge with another session, Clear or
        /// Dispose.
        /// </summary>
        IMergeableSession Schedule(IItemModel item, Action action, IRequest request);
    }

    internal interface IJobQueue
    {
        /// <summary>
        /// The bool immediate travels with the action; the queue returns an ElementList.
        /// </summary>
        ElementList Enqueue(Action action, bool immediate, IRequest request);
    }

    internal interface IPresetCatalog
    {
        /// <summary>
        /// Sections and Profiles are mutable Dictionary objects keyed by string. Their indexer
        /// throws KeyNotFoundException for a missing key, so TryGetValue or ContainsKey is needed
        /// when a key may be absent.
        /// </summary>
        Dictionary<string, IGeometry> Sections { get; }
        Dictionary<string, ILayoutShape> Profiles { get; }
        ISceneInfo Resolve(string section, string profile, string name);
    }

    internal interface IItemModel
    {
        /// <summary>
        /// Shape, Tags, Title, Weight and Id have setters, while Origin, Start, End and Offset can
        /// only be read.
        /// </summary>
        IGeometry Shape { get; set; }
        List<string> Tags { get; set; }
        string Title { get; set; }
        double Weight { get; set; }
        Guid Id { get; set; }
        AxisVectors Origin { get; }
        Vector32 Start { get; }
        Vector32 End { get; }
        Vector32 Offset { get; }
        /// <summary>
        /// Added, Removed, Moved and Renamed are plain Action events, so a handler learns nothing
        /// about the sender unless it captured the model.
        /// </summary>
        event Action Added;
        event Action Removed;
        event Action Moved;
        event Action Renamed;
        /// <summary>
        /// Returns an ArrayElement, the element type of IChannelModel's Items and Elements lists.
        /// </summary>
        ArrayElement Snapshot();
        void Reset();
        /// <summary>
        /// The direction and the distance come as separate arguments.
        /// </summary>
        void Shift(Vector32 direction, double distance);
    }

    /// <summary>
    /// The paths in Paths are GraphicsPath objects, which implement IDisposable. The interface does
    /// not state who owns and disposes them.
    /// </summary>
    internal interface IGeometry
    {
        /// <summary>The box type the element is (its box's name in the definition).</summary>
        string BoxType { get; }
        Mesh Kind { get; }
        /// <summary>The outline mesh (Kind), as the drawing reads it.</summary>
        Mesh Contour { get; }
        Vector32 Origin { get; }
        double Radius { get; }
        string Label { get; }
        /// <summary>The key of the box type in its definition's catalog (its Label).</summary>
        string Key { get; }
        string Name { get; }
        /// <summary>The box's name (Name), as the reports read it.</summary>
        string rxvi { get; }
        /// <summary>The id the catalog finds the box's entry by (its FolderKey).</summary>
        string Id { get; }
        Vector32 Anchor { get; }
        bool IsClosed { get; }
        /// <summary>
        /// Paths and Points are List objects, so holders can change them in place.
        /// </summary>
        List<GraphicsPath> Paths { get; }
        List<Vector32> Points { get; }
        double Angle { get; }
        string FolderKey { get; }
        string rxvc { get; }
        Mesh wfgz { get; }
        Mesh rxvd { get; }
        Location2 rxvj { get; }
        List<Vector32> Segments { get; }
        double SplayAngle { get; }
        /// <summary>The arc a loudspeaker of this type covers, drawn around it (degrees).</summary>
        double ArcAngle { get; }
        /// <summary>The box type's inputs, each with the ways it feeds.</summary>
        List<ElementChannel> Channels { get; }
    }

    internal interface ISceneInfo
    {
        /// <summary>
        /// Nodes is a PriceTier array, the same type IChannelModel.GetNodes returns. GetIndex maps
        /// a double to an int.
        /// </summary>
        PriceTier[] Nodes { get; }
        string Title { get; }
        string Description { get; }
        string Path { get; }
        int GetIndex(double value);
    }

    internal interface ILayoutShape
    {
        Mesh Kind { get; }
        /// <summary>
        /// Width and Height are the only members with setters; all others are read-only.
        /// </summary>
        int Width { get; set; }
        int Height { get; set; }
        Vector32 Origin { get; }
        bool IsVisible { get; }
        string Label { get; }
        /// <summary>The key of the frame in its definition's catalog (its Label).</summary>
        string Key { get; }
        string Tooltip { get; }
        List<Vector32> Points { get; }
        Vector32 Anchor { get; }
        /// <summary>
        /// Paths and Outlines are IEnumerable&lt;GraphicsPath&gt;, unlike IGeometry's List. Each
        /// enumeration may run the producing code again, so a caller that walks them twice may want
        /// to copy them first.
        /// </summary>
        IEnumerable<GraphicsPath> Paths { get; }
        List<Vector32> Nodes { get; }
        double Angle { get; }
        List<Vector32> Contour { get; }
        List<Vector32> tmkx { get; }
        Vector32 tmkv { get; }
        IEnumerable<GraphicsPath> Outlines { get; }
        List<Vector32> AimAngles { get; }
        bool IsValid { get; }
    }

    internal interface IChannelModel
    {
        /// <summary>
        /// Channel has a setter and is an int, like the indices IChannelMover takes.
        /// </summary>
        int Channel { get; set; }
        IList<ArrayElement> Items { get; }
        /// <summary>The rigging's elements, each with its gain (Weight).</summary>
        IList<ArrayElement> Elements { get; }
        /// <summary>Whether the elements' gains follow the reference element's.</summary>
        bool IsCoupled { get; set; }
        /// <summary>The index of the element the coupled gains follow.</summary>
        int ReferenceIndex { get; set; }
        /// <summary>The elements' states (Options) as the layout settings write them.</summary>
        IOptionSet Array { get; }
        /// <summary>Gain and Count as the layout settings read them (Place takes them so).</summary>
        int Width { get; }
        int Height { get; }
        /// <summary>The number of elements.</summary>
        int ElementCount { get; }
        /// <summary>The weight of all elements, in kg.</summary>
        double TotalWeight { get; }
        /// <summary>The label of the first pinpoint the frame hangs from (any suspension but none).</summary>
        string FirstDetail { get; }
        /// <summary>The label of the second pinpoint (the two-point suspension, Medium).</summary>
        string SecondDetail { get; }
        Vector32 Origin { get; }
        List<IMarker2> Markers { get; }
        /// <summary>The splay angle markers (Markers), one an element, as the report reads them.</summary>
        List<IMarker2> Channels { get; }
        /// <summary>
        /// Shape has a setter, so it can be changed directly or through Assign and Configure, which
        /// also take an ILayoutShape.
        /// </summary>
        ILayoutShape Shape { get; set; }
        /// <summary>The frame kind chosen for the rigging (the same as Shape).</summary>
        ILayoutShape SelectedDspMode { get; set; }
        /// <summary>
        /// Whether the cabinets' gains are set by group (the GroupCabinetGainsEnabled setting;
        /// Index is the group size).
        /// </summary>
        bool IsEnabled { get; set; }
        /// <summary>The group gains are on (IsEnabled).</summary>
        bool IsGainEnabled { get; }
        int Index { get; set; }
        IOptionSet Options { get; }
        /// <summary>The rigging's element list (the same as Options).</summary>
        IOptionSet Linearray { get; }
        /// <summary>
        /// Quality is a Quality2, whose 0 carries the names Draft, None and Reduced, so a reader
        /// cannot tell which name was used to set it.
        /// </summary>
        Quality2 Quality { get; set; }
        int Gain { get; set; }
        string Name { get; }
        Action Completed { get; }
        /// <summary>
        /// Count and Gain have setters, while ElementCount is read-only.
        /// </summary>
        int Count { get; set; }
        string Label { get; }
        CredentialTile Configuration { get; set; }
        double Volume { get; }
        /// <summary>
        /// The rigging's suspension: how many pinpoints it hangs from (None, Low = one, Medium =
        /// two; also DisplayMode) and their ids and labels (also Name1/LabelName1, Name2/LabelName2).
        /// </summary>
        Quality2 SuspensionType { get; }
        Quality2 DisplayMode { get; }
        string FirstPinpointId { get; }
        string FirstPinpointLabel { get; }
        string SecondPinpointId { get; }
        string SecondPinpointLabel { get; }
        string Name1 { get; }
        string LabelName1 { get; }
        string Name2 { get; }
        string LabelName2 { get; }
        /// <summary>
        /// Takes an IToolWorkspace and returns a Layout.
        /// </summary>
        Layout FindItem(IToolWorkspace workspace);
        void CopyFrom(IChannelModel other);
        double GetLevel(int index);
        /// <summary>
        /// IndexOf looks up by Angle2 and IndexOfName by string; both return an int.
        /// </summary>
        int IndexOf(Angle2 angle);
        int IndexOfName(string name);
        /// <summary>
        /// includeAll is passed along with the index; the result is a new List typed by
        /// ElementDefinition.
        /// </summary>
        List<ElementDefinition> GetChannels(int index, bool includeAll);
        PriceTier[] GetNodes(int index);
        double GetVolume();
        string GetLabel();
        /// <summary>
        /// IsReady and IsBusy are methods, not properties, so each call asks the implementer again.
        /// </summary>
        bool IsReady();
        bool IsBusy();
        void Rename(SourceTarget target, string name);
        void Relabel(SourceTarget target, string label);
        /// <summary>
        /// SetShape returns a bool the caller can branch on, while the two Assign overloads return
        /// nothing.
        /// </summary>
        bool SetShape(int index, IGeometry geometry);
        /// <summary>
        /// With a List&lt;IGeometry&gt; and no count, overload resolution picks this IEnumerable
        /// overload; the second Assign overload is chosen only when a count is passed.
        /// </summary>
        void Assign(ILayoutShape shape, IEnumerable<IGeometry> geometries);
        void Assign(ILayoutShape shape, int count, IList<IGeometry> geometries);
        /// <summary>The frame, the number of boxes and the boxes, as the filter project writes them (Assign).</summary>
        void Configure(ILayoutShape shape, int count, IList<IGeometry> geometries);
        void Flush();
        /// <summary>
        /// utqm, utqe, utqk and utql have the types of Shape, an int, Items and Markers, but they
        /// are separate members that an implementer must supply.
        /// </summary>
        ILayoutShape utqm { get; }
        int utqe { get; }
        IList<ArrayElement> utqk { get; }
        List<IMarker2> utql { get; }
    }

    /// <summary>
    /// Extends IElementState, so a mergeable session also exposes Gain, Mode and PropertyChanged.
    /// Clear and Dispose are separate members.
    /// </summary>
    internal interface IMergeableSession : IElementState, IDisposable
    {
        void Merge(IMergeableSession other);
        void Clear();
    }

    internal interface IMarker2
    {
        PriceTier Node { get; }
        /// <summary>The splay angle the marker stands at (its Node).</summary>
        PriceTier Angle { get; }
        /// <summary>
        /// Index and Info have setters, unlike Node, Angle, Selected and Setting.
        /// </summary>
        int Index { get; set; }
        ISceneInfo Info { get; set; }
        /// <summary>
        /// The interface leaves open how much of the marker Clone copies.
        /// </summary>
        IMarker2 Clone();
        void Scale(double factor);
        PriceTier Selected { get; }
        /// <summary>The chosen splay angle (Selected), as the report reads it.</summary>
        PriceTier Setting { get; }
        /// <summary>
        /// Select picks by name, while siux takes a double.
        /// </summary>
        void Select(string name);
        void siux(double value);
    }

    internal interface IElementState
    {
        /// <summary>
        /// Gain has a setter on every implementer. CanSetGain is a separate flag that callers can
        /// read before they set Gain.
        /// </summary>
        bool IsActive { get; }
        bool CanSetGain { get; }
        double Gain { get; set; }
        string Name { get; }
        Geometry.ISpeakerConfiguration Mode { get; }
        /// <summary>
        /// PropertyChanged uses a fully qualified ElementProperty type, so no using directive is
        /// needed for it.
        /// </summary>
        event Action<BRASATRA.Focus.Model.SoundSources.Linearray.ElementProperty> PropertyChanged;
    }

    internal interface IOptionSet
    {
        /// <summary>IsOpen and ModeChanged under the names the line-array presenter reads.</summary>
        bool IsMirrored { get; }
        /// <summary>
        /// ChannelsChanged and ModeChanged are both Action&lt;ChannelMask&gt;, so one handler fits
        /// both. The mask passed may combine Left and Right, giving 3.
        /// </summary>
        event Action<ChannelMask> ChannelsChanged;
        /// <summary>
        /// tofk, States and Elements are three separate sequences of IElementState, and Count is a
        /// separate int.
        /// </summary>
        IEnumerable<IElementState> tofk { get; }
        IEnumerable<IElementState> States { get; }
        bool IsOpen { get; }
        int Count { get; }
        IEnumerable<IElementState> Elements { get; }
        event Action<ChannelMask> ModeChanged;
    }

    internal interface IEvaluator
    {
        /// <summary>
        /// Takes an IResultSet2, the type that Build, Optimize and Filter return, and yields an
        /// IFilterEvaluator.
        /// </summary>
        IFilterEvaluator Evaluate(IResultSet2 results);
    }

    internal interface IContextState
    {
        IPlacement Settings { get; }
        IFilterOutput Output { get; }
        IProcessingContext Input { get; }
        OptimizerSettings Status { get; }
    }

    internal interface IStateProvider2
    {
        /// <summary>
        /// The state returned bundles an IPlacement, an IFilterOutput, an IProcessingContext and an
        /// OptimizerSettings.
        /// </summary>
        IContextState GetState();
    }

    internal interface IComputer
    {
        /// <summary>
        /// Compute and ITransform.Transform take the same item and placement; Transform also takes
        /// a SimulationSource, the type IDocumentSession.Snapshot returns.
        /// </summary>
        IFilterChannelGroup Compute(IWorkspaceItem item, IPlacement placement);
    }

    internal interface ITransform
    {
        IFilterChannelGroup Transform(SimulationSource source, IWorkspaceItem item, IPlacement placement);
    }

    internal interface IBuilder2
    {
        /// <summary>
        /// Takes the IGroupSource2 that IQuery.Query yields.
        /// </summary>
        IResultSet2 Build(IGroupSource2 source);
    }

    // Renamed from IOptimizer: the sources' IOptimizer is the plugins' (S4.SoundSources.DllInterfaceTypes).
    internal interface IOptimizer2
    {
        /// <summary>
        /// Input and output share the type IResultSet2, so optimizers can be applied one after
        /// another.
        /// </summary>
        IResultSet2 Optimize(IResultSet2 results);
    }

    internal interface IFilter2
    {
        /// <summary>
        /// Takes a resampler of the type IExporter.Export yields and a Spectrum, and returns a new
        /// IResultSet2.
        /// </summary>
        IResultSet2 Filter(IResultSet2 results, ITransferFunctionResampler resampler, Spectrum spectrum);
    }

    internal interface ICompiler
    {
        /// <summary>
        /// Yields the same IFilterEvaluator type as IEvaluator.Evaluate, but with no input.
        /// </summary>
        IFilterEvaluator Compile();
    }

    internal interface IReader3
    {
        /// <summary>
        /// Read takes no arguments and yields an IPlacement.
        /// </summary>
        IPlacement Read();
    }

    internal interface IGroupSource2
    {
        /// <summary>
        /// Groups is an IList of IEntryGroup, the type IFinder2.Find returns.
        /// </summary>
        IList<IEntryGroup> Groups { get; }
    }

    internal interface IEntryInfo2
    {
        string Name { get; }
        string Description { get; }
        /// <summary>
        /// Entries holds PathNode objects, the same element type as IResultSet2.Results.
        /// </summary>
        IList<PathNode> Entries { get; }
    }

    internal interface ILookup
    {
        /// <summary>
        /// Maps one Geometry.FilterDefinition to an IEntryInfo2; IFinder2 maps a whole
        /// FilterDefinitionSet to an IEntryGroup.
        /// </summary>
        IEntryInfo2 Lookup(Geometry.FilterDefinition definition);
    }

    internal interface IFinder2
    {
        IEntryGroup Find(Geometry.FilterDefinitionSet definitions);
    }

    internal interface IQuery
    {
        IGroupSource2 Query(IOptionSet options);
    }

    internal interface IExporter
    {
        ITransferFunctionResampler Export();
    }

    internal interface IEntryGroup
    {
        IList<IEntryInfo2> Items { get; }
        /// <summary>
        /// Index has a setter; Items is read through an IList.
        /// </summary>
        int Index { get; set; }
    }

    internal interface IProcessor
    {
        /// <summary>
        /// Adds a FrameInfo key to the item and placement pair that IComputer takes, and yields a
        /// single IFilterChannel.
        /// </summary>
        IFilterChannel Process(IWorkspaceItem item, IPlacement placement, FrameInfo id);
    }

    internal interface IResultSet2
    {
        IList<PathNode> Results { get; }
    }

    internal interface ISessionHost : IProcessingContext, IDataSource
    {
        /// <summary>
        /// Extends IProcessingContext, so an ISessionHost fits wherever IContextState.Input's type
        /// is expected.
        /// </summary>
        IList<IDocumentSession> Sessions { get; }
        IPlacement Config { get; }
    }

    /// <summary>
    /// Locked and ybag both equal End, so these three names cannot be told apart by value or used
    /// as separate switch cases. A field of this type starts at Start.
    /// </summary>
    public enum Stage
    {
        Start = 0,
        Middle = 1,
        End = 2,
        // A source held to its plugin's preferred optimization engine.
        Locked = End,
        /// <summary>End as the picture/filter export reads it: a source run by its vendor's engine.</summary>
        ybag = End,
    }

    internal interface IReadinessSource
    {
        /// <summary>
        /// IsEnabled has a setter; Ready is a plain Action with no arguments.
        /// </summary>
        bool IsEnabled { get; set; }
        event Action Ready;
    }

    internal interface IPermissions
    {
        /// <summary>
        /// All three checks take an IWorkspaceItem and return a bool.
        /// </summary>
        bool CanEdit(IWorkspaceItem item);
        bool CanDelete(IWorkspaceItem item);
        bool CanMove(IWorkspaceItem item);
    }

    /// <summary>
    /// LineArrayPlugin's own IKeyed. ISectionItem, declared in this namespace, extends this one,
    /// not the global one.
    /// </summary>
    internal interface IKeyed
    {
        FrameInfo Key { get; }
    }

    public interface IPair
    {
        /// <summary>
        /// Both members are IObjectCollection, each with its own Value and ValueChanged.
        /// </summary>
        IObjectCollection Primary { get; }
        IObjectCollection Secondary { get; }
    }

    /// <summary>
    /// Extends IPointerSource and takes ITouchTarget, which extends IPointerSource too, so an
    /// attachable and its targets share the pointer members.
    /// </summary>
    internal interface IAttachable : IPointerSource
    {
        void Attach(ITouchTarget target);
        void Detach(ITouchTarget target);
    }

    internal interface IHandleFactory3
    {
        /// <summary>
        /// Yields the ITouchTarget that IWorkerLauncher.Start, IProcessFactory.Create and
        /// ITracker.Track take.
        /// </summary>
        ITouchTarget CreateHandle();
    }

    internal interface IPointerSource
    {
        /// <summary>
        /// X and Y are floats. The five events carry no arguments, so a handler reads X and Y from
        /// the source.
        /// </summary>
        float X { get; }
        float Y { get; }
        event Action Pressed;
        event Action Released;
        event Action Moved;
        event Action Entered;
        event Action Exited;
    }

    /// <summary>
    /// ValueChanged passes the new double, while Toggled passes nothing.
    /// </summary>
    internal interface IValueControl
    {
        bool Enabled { get; set; }
        double Value { get; set; }
        event Action<double> ValueChanged;
        event Action Toggled;
    }

    /// <summary>
    /// Min, Max and Step are read-only. Updated carries no values, so a listener rereads all three.
    /// </summary>
    internal interface IRange
    {
        double Min { get; }
        double Max { get; }
        double Step { get; }
        event Action Updated;
    }

    internal interface IMatrixSource
    {
        event Action Refreshed;
        /// <summary>
        /// Rows is a collection of collections of Point2D, so its rows may differ in length.
        /// </summary>
        ICollection<ICollection<Point2D>> Rows { get; }
    }

    public interface ISkin
    {
        FrameInfo Id { get; }
        /// <summary>
        /// Image is a Bitmap, which implements IDisposable. Draw takes a bitmap, two doubles and
        /// three Point2D values in the order of the Image, Width, Height, Primary, Secondary and
        /// Accent properties.
        /// </summary>
        Bitmap Image { get; }
        double Width { get; }
        double Height { get; }
        Point2D Primary { get; }
        Point2D Secondary { get; }
        Point2D Accent { get; }
        void Draw(Bitmap bitmap, double width, double height, Point2D primary, Point2D secondary, Point2D accent);
        event Action Invalidated;
    }

    /// <summary>
    /// Show raises a Shown event, but Hide has no matching event here. Scale is the only property
    /// with a setter.
    /// </summary>
    internal interface IViewport
    {
        IPathContext Position { get; }
        IPosition Size { get; }
        IHeaderItem Owner { get; }
        double Scale { get; set; }
        void Show();
        event Action Shown;
        void Hide();
    }

    internal interface ISkinProvider
    {
        /// <summary>
        /// The out parameter skin has to be assigned even when TryGetSkin returns false, usually to
        /// null.
        /// </summary>
        bool TryGetSkin(object key, out ISkin skin);
        event Action SkinChanged;
    }

    internal interface ITouchTarget : IPointerSource
    {
        /// <summary>
        /// Begin, End and Cancel take no arguments; MoveBy and ScaleBy take a float.
        /// </summary>
        void Begin();
        void End();
        void Cancel();
        void MoveBy(float delta);
        void ScaleBy(float factor);
    }

    /// <summary>
    /// Each of IsHeld, IsActive and IsLocked has its own change event; Left and Right have none.
    /// </summary>
    internal interface IButtonState : IDisposable
    {
        bool IsHeld { get; }
        event Action HeldChanged;
        bool IsActive { get; }
        event Action ActiveChanged;
        bool IsLocked { get; }
        event Action LockChanged;
        double Left { get; }
        double Right { get; }
        event Action Connected;
        event Action Disconnected;
    }

    /// <summary>
    /// Off is 0, so a field of this type starts as Off. IHeaderItem.StateChanged passes a Phase.
    /// </summary>
    public enum Phase
    {
        Off = 0,
        On = 1,
        Auto = 2,
    }

    /// <summary>
    /// Extends IObjectCollection with a settable IsLocked and its LockChanged event.
    /// </summary>
    internal interface ILockable : IObjectCollection
    {
        bool IsLocked { get; set; }
        event Action LockChanged;
    }

    internal interface ICounter
    {
        /// <summary>
        /// Count has a setter; CountChanged passes no value, so a listener rereads Count.
        /// </summary>
        int Count { get; set; }
        event Action CountChanged;
    }

    internal interface IModeSource
    {
        /// <summary>
        /// Mode is a Waveform, read-only here, with a ModeChanged event that passes no value.
        /// </summary>
        Waveform Mode { get; }
        event Action ModeChanged;
    }

    internal interface IParameterSet2
    {
        /// <summary>
        /// Unit's type is written fully qualified. All five properties have setters.
        /// </summary>
        BRASATRA.VirtualDSP.Schema.nssz Unit { get; set; }
        int Index { get; set; }
        double Offset { get; set; }
        bool Enabled { get; set; }
        double Scale { get; set; }
        event Action Started;
        event Action Stopped;
        event Action Paused;
        event Action Resumed;
    }

    /// <summary>
    /// The values run from 0 to 6 without gaps, so Sine is the default of a new field.
    /// </summary>
    internal enum Waveform
    {
        Sine = 0,
        Square = 1,
        Triangle = 2,
        Sawtooth = 3,
        Noise = 4,
        Pulse = 5,
        Custom = 6,
    }

    /// <summary>
    /// The out keyword makes the interface covariant: IItemCollection2&lt;ISectionItem&gt; converts
    /// to IItemCollection2&lt;IPayloadHolder&gt;. Variance applies only to reference type
    /// arguments, so a struct implementing IPayloadHolder gets no such conversion.
    /// </summary>
    internal interface IItemCollection2<out T> where T : IPayloadHolder
    {
        IEnumerable<T> Items { get; }
        event Action<IEnumerable<T>> Added;
        event Action<IEnumerable<T>> Removed;
        Waveform Kind { get; }
        void Refresh();
    }

    /// <summary>
    /// The Text, Selected and Deselected events carry no arguments.
    /// </summary>
    internal interface ILabelItem : IPayloadHolder
    {
        Point2D Foreground { get; }
        Point2D Background { get; }
        string Text { get; }
        event Action TextChanged;
        event Action Selected;
        event Action Deselected;
    }

    /// <summary>
    /// Owner is a DefaultSolver, the same type IItemContainer and ISectionItem expose; Update takes
    /// no arguments.
    /// </summary>
    internal interface IPlacedItem : IPayloadHolder
    {
        FrameInfo Key { get; }
        DefaultSolver Owner { get; }
        IPosition Position { get; }
        bool IsVisible { get; }
        int Index { get; }
        event Action Activated;
        void Update();
    }

    public interface IPayloadHolder
    {
        /// <summary>
        /// Payload is typed object, so callers have to cast it to use it.
        /// </summary>
        object Payload { get; }
    }

    /// <summary>
    /// Idle and None both equal 0, so a new field is Idle. IEditableItem.StateChanged passes a
    /// value of this type.
    /// </summary>
    public enum PlaybackState
    {
        Idle = 0,
        None = Idle,
        Starting = 1,
        Running = 2,
        Stopping = 3,
        Stopped = 4,
    }

    public interface IEditableItem : IPayloadHolder
    {
        FrameInfo Key { get; }
        /// <summary>
        /// The three colours and Style have setters, while Opacity is read-only.
        /// </summary>
        Point2D Background { get; set; }
        Point2D Foreground { get; set; }
        Point2D Border { get; set; }
        double Opacity { get; }
        Alignment3 Style { get; set; }
        ICollection<EdgeLoop> Shapes { get; }
        string Text { get; set; }
        event Action<string> TextChanged;
        event Action<PlaybackState> StateChanged;
        void Update();
    }

    /// <summary>
    /// ItemsAdded and ItemsRemoved pass batches as IEnumerable&lt;IEditableItem&gt;. Measure takes
    /// one child together with a width and a height.
    /// </summary>
    internal interface IItemContainer : IPayloadHolder
    {
        FrameInfo Key { get; }
        DefaultSolver Owner { get; }
        ICollection<IEditableItem> Children { get; }
        double Scale { get; }
        IPosition Position { get; }
        ProjectionTransform Size { get; }
        ICollection<EdgeLoop> Shapes { get; }
        string Text { get; set; }
        IValueControl Input { get; }
        event Action<IEnumerable<IEditableItem>> ItemsAdded;
        event Action<IEnumerable<IEditableItem>> ItemsRemoved;
        event Action Selected;
        event Action Deselected;
        event Action<string> TextChanged;
        void Update();
        double Measure(IEditableItem item, double width, double height);
    }

    internal interface IHeaderItem : IPayloadHolder
    {
        /// <summary>
        /// Body is an IRowItem whose Parent returns an IHeaderItem, so headers and rows reference
        /// each other.
        /// </summary>
        IPathContext Anchor { get; }
        ICollection<ISurface> Handles { get; }
        IPosition Start { get; }
        IPosition End { get; }
        bool IsOpen { get; }
        event Action<Phase> StateChanged;
        IRowItem Body { get; }
        string Text { get; }
        string Caption { get; }
        event Action Opened;
    }

    internal interface IRowItem
    {
        IPathContext Anchor { get; }
        IPosition Offset { get; }
        IEnumerable<Tuple<string, double>> Values { get; }
        /// <summary>
        /// Index is the only settable member.
        /// </summary>
        int Index { get; set; }
        double Weight { get; }
        string Name { get; }
        event Action Changed;
        IHeaderItem Parent { get; }
        void Reset();
    }

    /// <summary>
    /// Extends IKeyed from LineArrayPlugin, so Key is a FrameInfo.
    /// </summary>
    internal interface ISectionItem : IPayloadHolder, IKeyed
    {
        DefaultSolver Owner { get; }
        IEnumerable<IHeaderItem> Headers { get; }
        IEnumerable<IRowItem> Rows { get; }
        IEnumerable<IViewport> Views { get; }
        IPosition Start { get; }
        IPosition End { get; }
        string Text { get; set; }
        string Title { get; }
        IHeaderItem Header { get; }
        /// <summary>
        /// Headers, rows and views each have paired Added and Removed events that pass batches.
        /// </summary>
        event Action<IEnumerable<IHeaderItem>> HeadersAdded;
        event Action<IEnumerable<IHeaderItem>> HeadersRemoved;
        event Action<IEnumerable<IRowItem>> RowsAdded;
        event Action<IEnumerable<IRowItem>> RowsRemoved;
        event Action<IEnumerable<IViewport>> ViewsAdded;
        event Action<IEnumerable<IViewport>> ViewsRemoved;
        event Action<string> TextChanged;
        void Rebuild();
        IPathSettings Layout { get; }
    }

    internal interface IExtentSource
    {
        /// <summary>
        /// Extent is a ProjectionTransform, the same type as IItemContainer.Size.
        /// </summary>
        ProjectionTransform Extent { get; }
        event Action Resized;
    }

    internal interface ILengthSource
    {
        /// <summary>
        /// LengthChanged passes no value, so a listener rereads Length.
        /// </summary>
        double Length { get; }
        event Action LengthChanged;
    }

    public interface IObjectCollection
    {
        /// <summary>
        /// Holds one object in Value while offering Add, Remove and Clear; ValueChanged passes an
        /// object.
        /// </summary>
        object Value { get; }
        void Add(object item);
        void Remove(object item);
        void Clear();
        event Action<object> ValueChanged;
    }

    internal interface IOpenHandle : IDisposable
    {
        event Action Opened;
        event Action Closed;
    }

    internal interface IOpener2
    {
        /// <summary>
        /// Returns an IOpenHandle, which is IDisposable, so the caller holds something to dispose.
        /// </summary>
        IOpenHandle Open(IWorkspaceItem item);
    }

    internal interface ILoader
    {
        /// <summary>
        /// Takes a path string and yields an IShapeModel.
        /// </summary>
        IShapeModel Load(string path);
    }

    internal interface IFinder22
    {
        /// <summary>
        /// Maps a workspace item to its ISectionItem, while ILocator maps one to an ISourceModel.
        /// </summary>
        ISectionItem Find(IWorkspaceItem item);
    }

    internal interface IParser
    {
        /// <summary>
        /// Takes an IDocumentEditor and yields an ISpatialSource.
        /// </summary>
        ISpatialSource Parse(IDocumentEditor editor);
    }

    internal interface IBounds
    {
        /// <summary>
        /// Every member is read-only; the three flags and the two sizes come from the implementer.
        /// </summary>
        bool IsEnabled { get; }
        bool IsVisible { get; }
        bool IsLocked { get; }
        double Width { get; }
        double Height { get; }
    }

    internal interface IMeasurer2
    {
        /// <summary>
        /// Yields IBounds for a section, while IPreparer yields an IButtonState for one.
        /// </summary>
        IBounds Measure(ISectionItem section);
    }

    internal interface IPreparer
    {
        /// <summary>
        /// IButtonState is IDisposable, so the caller that prepares a section holds what it must
        /// dispose.
        /// </summary>
        IButtonState Prepare(ISectionItem section);
    }

    internal enum Severity3
    {
        /// <summary>
        /// Normal is 0, so it is the default of a new field.
        /// </summary>
        Normal = 0,
        Warning = 1,
        Error = 2,
    }

    /// <summary>
    /// IHeaderItem already brings in IPayloadHolder, so an implementer supplies Payload once, along
    /// with Activate.
    /// </summary>
    internal interface IActivatable3 : IHeaderItem, IPayloadHolder
    {
        void Activate();
    }

    internal interface IToggleViewport : IViewport
    {
        /// <summary>
        /// Adds Reset and a Toggled event that passes a bool to the viewport members.
        /// </summary>
        void Reset();
        event Action<bool> Toggled;
    }

    internal interface IAmountColor
    {
        /// <summary>
        /// Both members have setters.
        /// </summary>
        double Amount { get; set; }
        Point2D Color { get; set; }
    }

    internal interface IAmountFactory
    {
        /// <summary>
        /// Create takes color first and amount second, the reverse of the property order in
        /// IAmountColor.
        /// </summary>
        IAmountColor Create(Point2D color, double amount);
    }

    internal interface ISectionSource
    {
        /// <summary>
        /// SectionsChanged passes the sections as an IEnumerable of ISectionItem.
        /// </summary>
        bool IsReady { get; }
        IEnumerable<ISectionItem> Sections { get; }
        event Action<IEnumerable<ISectionItem>> SectionsChanged;
    }

    internal interface IRenderer
    {
        /// <summary>
        /// Yields an AudienceZoneBase for an IItemContainer.
        /// </summary>
        AudienceZoneBase Render(IItemContainer container);
    }

    internal interface IBinder2
    {
        /// <summary>
        /// Combines an amount colour with an activatable header and yields an IToggleViewport.
        /// </summary>
        IToggleViewport Bind(IAmountColor color, IActivatable3 header);
    }

    internal interface IRowSource
    {
        /// <summary>
        /// Added and Removed pass batches of SourceAssignment, the same element type Items yields.
        /// </summary>
        event Action<IEnumerable<SourceAssignment>> Added;
        event Action<IEnumerable<SourceAssignment>> Removed;
        IEnumerable<SourceAssignment> Items { get; }
    }

    internal interface IConnector3
    {
        /// <summary>
        /// The IMouseHandles type is written fully qualified.
        /// </summary>
        IRowSource Connect(S4.SoundSources.DllInterfaceTypes.IMouseHandles handles);
    }

    internal interface ILocator
    {
        /// <summary>
        /// Returns ISourceModel, the same type IWorkspace.GetParent and vgos return.
        /// </summary>
        ISourceModel Locate(IWorkspaceItem item);
    }

    internal interface IViewResolver
    {
        /// <summary>
        /// Yields one IViewport for a section.
        /// </summary>
        IViewport Resolve(ISectionItem section);
    }

    internal interface IRegistry
    {
        event ElementChangedHandler Changed;
        event Action Ready;
        /// <summary>
        /// Register takes an entry, while Unregister takes none.
        /// </summary>
        void Register(RegistryEntry entry);
        void Unregister();
    }

    internal interface IPlacement
    {
        /// <summary>
        /// Start and End each come with their own Spectrum offset; Frame and Curve are single
        /// values.
        /// </summary>
        IPathRef Frame { get; }
        IOptions Start { get; }
        Spectrum StartOffset { get; }
        IOptions End { get; }
        Spectrum EndOffset { get; }
        SoundPath Curve { get; }
    }

    internal interface IValueStore
    {
        /// <summary>
        /// Values are read and written as an IList&lt;double&gt; for a given IKeyedCollection.
        /// </summary>
        void SetValues(IKeyedCollection collection, IList<double> values);
        IList<double> GetValues(IKeyedCollection collection);
    }

    /// <summary>
    /// Flags enum with Bottom 0x8 = 8 and Center 0x10 = 16. Horizontal = 1 | 2 = 3, Sides and
    /// Default = 1 | 2 | 4 = 7, Edges = 15, and All and Everything = 1 + 2 + 4 + 8 + 16 = 31.
    /// Because these names share values, a switch cannot list two of them as separate cases.
    /// </summary>
    [Flags]
    public enum Alignment4
    {
        None = 0,
        /// <summary>The peak tier of an empty result: none.</summary>
        ttew = None,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 0x8,
        Center = 0x10,
        /// <summary>The tier of a single evaluated point (the cursor's): the finest.</summary>
        ttex = Center,
        All = 31,
        Horizontal = Left | Right,
        Sides = Left | Right | Top,
        /// <summary>
        /// The default mapping resolution, between Edges and Horizontal: the same value as Sides.
        /// </summary>
        Default = Sides,
        Edges = Left | Right | Top | Bottom,
        Everything = Left | Right | Top | Bottom | Center
    }

    internal interface IWindowHost2
    {
        /// <summary>
        /// Settings has a setter, while pwvy is read-only.
        /// </summary>
        RenderContext Settings { get; set; }
        /// <summary>The render context (Settings).</summary>
        RenderContext pwvy { get; }
        void Apply(IEnumerable<IWorkspaceItem> items);
        /// <summary>
        /// Form is written fully qualified, since the file has no using directive for
        /// System.Windows.Forms.
        /// </summary>
        System.Windows.Forms.Form Window { get; set; }
    }

    internal interface IScopedSession : IDisposable
    {
        /// <summary>
        /// Begin takes a position and End takes none; the session is also IDisposable.
        /// </summary>
        void Begin(IPosition position);
        void End();
    }

    internal interface ICalculatorHost
    {
        /// <summary>
        /// Calculator has the type CurveFunction, and Changed uses ValueChangedHandler2, both
        /// declared below.
        /// </summary>
        CurveFunction Calculator { get; set; }
        event ValueChangedHandler2 Changed;
        void Attach(CalculationSource source);
        void Detach();
    }

    /// <summary>
    /// Passes the sender and a BitmapCache; ICalculatorHost.Changed uses this type.
    /// </summary>
    internal delegate void ValueChangedHandler2(object sender, BitmapCache cache);
    /// <summary>
    /// IRegistry.Changed uses this type.
    /// </summary>
    internal delegate void ElementChangedHandler(object sender, ElementChangedArgs args);
    /// <summary>
    /// Maps one IDeviceInfo to a double; ICalculatorHost.Calculator holds one.
    /// </summary>
    internal delegate double CurveFunction(IDeviceInfo device);
    /// <summary>
    /// Like CurveFunction, but also takes the IWorkspaceItem.
    /// </summary>
    internal delegate double WeightFunction(IDeviceInfo device, IWorkspaceItem item);
    /// <summary>
    /// Returns an array of doubles for a device and an Acoustics.PathKind.
    /// </summary>
    internal delegate double[] ArrayFunction(IDeviceInfo device, Acoustics.PathKind kind);
    /// <summary>
    /// Both out parameters have to be assigned by every target method before it returns. Because of
    /// them, this delegate cannot be replaced by an Action or Func type.
    /// </summary>
    internal delegate void SplitHandler(out double first, out double second);

    internal interface ISourceItem : IDataSource
    {
        /// <summary>
        /// Source is the IKeyedCollection that IItemFactory.Create takes.
        /// </summary>
        IKeyedCollection Source { get; }
    }

    internal interface IItemFactory
    {
        ISourceItem Create(IKeyedCollection collection);
    }

    internal interface IBoundsSource : IDataSource
    {
        /// <summary>
        /// Bounds is an IPathRef, the same type as IPlacement.Frame.
        /// </summary>
        IPathRef Bounds { get; }
    }

    internal interface IWorkerHandle : IDisposable
    {
        /// <summary>
        /// Priority is a System.Threading.ThreadPriority.
        /// </summary>
        ThreadPriority Priority { get; }
    }

    internal interface IWorkerLauncher
    {
        /// <summary>
        /// The first two parameters, enabled and data, come in the reverse order of
        /// IProcessFactory.Create. Since their types differ, swapping them fails to compile rather
        /// than passing the wrong value.
        /// </summary>
        IWorkerHandle Start(IEnabledSource enabled, IChannelData data, IItemWorker worker, ITouchTarget target, IWorkerFactory factory, bool background, ThreadPriority priority);
    }

    internal interface IChangeSource
    {
        /// <summary>
        /// Changed uses StateChangedHandler, so each handler receives an ILayoutInfo.
        /// </summary>
        event StateChangedHandler Changed;
        event Action Ready;
        void Add(MappingLevelsData data);
        void Clear();
    }

    internal interface IWorkerFactory
    {
        /// <summary>
        /// Takes a reference IPathRef and an offset Spectrum, as IPlacement pairs its own values.
        /// </summary>
        CalculationResult Prepare(IKeyedCollection collection, IList<IDeviceInfo> devices, Spectrum spectrum, IList<SoundPath> paths, IList<double> weights, IPathRef reference, Spectrum offset);
    }

    internal interface IWorkerFactoryProvider
    {
        IWorkerFactory CreateFactory();
    }

    internal interface IProcessSession : IDataObjectLink, IDisposable
    {
        /// <summary>
        /// Process takes the data for one item, and Cancel takes the same item.
        /// </summary>
        void Process(ISourceItem item, SpectraAndDelays data);
        void Cancel(ISourceItem item);
    }

    internal interface IProcessFactory
    {
        /// <summary>
        /// Takes the same arguments as IWorkerLauncher.Start, with data and enabled in the opposite
        /// order.
        /// </summary>
        IProcessSession Create(IChannelData data, IEnabledSource enabled, IItemWorker worker, ITouchTarget target, IWorkerFactory factory, bool background, ThreadPriority priority);
    }

    internal interface IValidator2
    {
        IPathSink Target { get; }
        /// <summary>
        /// Validate returns a bool; Apply takes a List of FilterPatch and Update takes the paths.
        /// </summary>
        bool Validate();
        void Apply(List<FilterPatch> patches);
        void Update(IList<SoundPath> paths);
    }

    internal interface IBuildFactory
    {
        /// <summary>
        /// Builds an IChannelData from an IGroupSet; IProducer2 creates one with no input.
        /// </summary>
        IChannelData Build(IGroupSet groups);
    }

    internal interface IItemWorker : IDataSource
    {
        /// <summary>
        /// SetItems replaces the items through a method, while Items is read-only.
        /// </summary>
        void SetItems(IList<IDeviceInfo> items);
        IList<IDeviceInfo> Items { get; }
        /// <summary>A calculation starts: the results held are no longer valid.</summary>
        void ResetResults();
        /// <summary>The items set are the results so far: tells the readers.</summary>
        void NotifyUpdated();
        /// <summary>A calculation ended without result: the results held are dropped.</summary>
        void ResetAlwaysOnResults();
        /// <summary>
        /// Started and Finished pass no arguments.
        /// </summary>
        event Action Started;
        event Action Finished;
    }

    internal interface IWorkerProvider
    {
        IItemWorker CreateWorker();
    }

    internal interface ILayoutInfo
    {
        /// <summary>
        /// Start is read-only, while End and Anchor have setters. Anchor is a Flags value, so it
        /// may hold a combination such as Sides (7).
        /// </summary>
        EnergyHistogram Start { get; }
        EnergyHistogram End { get; set; }
        Alignment4 Anchor { get; set; }
        MappingLevelsData Layout { get; }
    }

    internal interface IProducer2
    {
        /// <summary>
        /// Creates an IChannelData without input.
        /// </summary>
        IChannelData Create();
    }

    internal interface IEntryTracker : IDisposable
    {
        /// <summary>
        /// Entries pairs each IPlacedItem with an IDeviceInfo.
        /// </summary>
        IEnumerable<Tuple<IPlacedItem, IDeviceInfo>> Entries { get; }
        event Action Changed;
    }

    public interface IValueSource2 : IDataSource
    {
        /// <summary>
        /// Value is a Spectrum.
        /// </summary>
        Spectrum Value { get; }
    }

    internal interface ITracker
    {
        /// <summary>
        /// Returns an IDisposable for the caller to dispose.
        /// </summary>
        IDisposable Track(ITouchTarget target);
    }

    internal interface IControllerFactory
    {
        /// <summary>
        /// Creates the IEnabledSource that the worker launch methods take.
        /// </summary>
        IEnabledSource Create();
    }

    internal interface IEnabledSource : IDataSource
    {
        /// <summary>
        /// IsEnabled is read-only.
        /// </summary>
        bool IsEnabled { get; }
    }

    public interface IThresholdSource : IDataSource
    {
        bool IsActive { get; }
        /// <summary>
        /// Threshold is a double read beside the IsActive flag.
        /// </summary>
        double Threshold { get; }
    }

    internal interface IBinderHandle
    {
        /// <summary>
        /// Returns an IDisposable for the caller to dispose.
        /// </summary>
        IDisposable Bind(IAttachable target);
    }

    /// <summary>
    /// IChangeSource.Changed uses this type, passing the sender and an ILayoutInfo.
    /// </summary>
    internal delegate void StateChangedHandler(object sender, ILayoutInfo info);
}
