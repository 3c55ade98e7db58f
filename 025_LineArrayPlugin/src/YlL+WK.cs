/*
 * Declares contracts for batches, subscriptions, wires, ports, channels, layouts and editing, with
 * no implementations. Many come in pairs where a factory, builder, provider or lookup hands out an
 * object of a sibling interface, such as IHandleFactory with IHandle, IOperationFactory with
 * IOperation, or IChannelFactory with IChannelList. Several returned objects are IDisposable, so
 * the caller that receives them owns their release. ILayoutState and ILayoutWriter mirror each
 * other, one reading a layout's fields and the other setting them, and IBatchWriter takes both.
 * LayoutMode, LayoutItem and BoundingBox stand for ArrayType, BoxReference and DefaultSolver.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    // A layout's kind of array and its boxes, as FilterProjectView/FilterProjectWriter give them.
    using LayoutMode = ArrayType;
    using LayoutItem = BoxReference;
    using BoundingBox = LineArrayPlugin.DefaultSolver;

    /// <summary>
    /// ITransformer, IRequestHandler, IProducer, IGenerator, IMapper, IResolver and IRunner all
    /// return an IBatch, each from a different input; this one maps an existing batch to a batch.
    /// </summary>
    internal interface ITransformer
    {
        IBatch Transform(IBatch batch);
    }

    internal interface IRequestHandler
    {
        IBatch Handle(ExternalSoundSource source);
    }

    /// <summary>
    /// IProducer and IGenerator take no arguments, so the content of the batch they return can only
    /// come from the implementer's own state.
    /// </summary>
    internal interface IProducer
    {
        IBatch Produce();
    }

    internal interface IGenerator
    {
        IBatch Generate();
    }

    internal interface IMapper
    {
        /// <summary>
        /// Needs both the LinearArraySource and the ISectionItem; neither has a default.
        /// </summary>
        IBatch MapTo(
            LinearArraySource source,
            ISectionItem section);
    }

    internal interface IResolver
    {
        IBatch Resolve(IToolWorkspace workspace);
    }

    /// <summary>
    /// Joins an IsActive flag and a Changed event with IDisposable, so whoever receives one from
    /// the interfaces below owns its disposal.
    /// </summary>
    internal interface ISubscription : System.IDisposable
    {
        bool IsActive
        {
            get;
        }

        event System.Action Changed;
    }

    internal interface IMerger
    {
        /// <summary>
        /// The input is a plain IEnumerable of subscriptions, so it carries no count; the result is
        /// a single ISubscription.
        /// </summary>
        ISubscription Merge(IEnumerable<ISubscription> subscriptions);
    }

    /// <summary>
    /// IEntryFactory and IEntryBuilder share one shape, a FilterBank in and an ISubscription out.
    /// </summary>
    internal interface IEntryFactory
    {
        ISubscription CreateEntry(FilterBank filterBank);
    }

    internal interface IEntryBuilder
    {
        ISubscription BuildEntry(FilterBank filterBank);
    }

    /// <summary>
    /// IEntryLookup, ICollector and IReader also return an ISubscription, from a FilterItem, an
    /// ISourceEntry and an ISectionItem in turn.
    /// </summary>
    internal interface IEntryLookup
    {
        ISubscription FindEntry(FilterItem filter);
    }

    internal interface ICollector
    {
        ISubscription Collect(ISourceEntry entry);
    }

    internal interface IReader
    {
        ISubscription Read(ISectionItem section);
    }

    internal interface IRunner
    {
        /// <summary>
        /// Takes the same ISourceEntry as ICollector.Collect but returns a batch rather than a
        /// subscription.
        /// </summary>
        IBatch Run(ISourceEntry entry);
    }

    /// <summary>
    /// ItemsChanged announces that the ValidationIssue values in Items changed, so the sequence is
    /// not fixed over the batch's life; as an IDisposable, a batch is released by the caller that
    /// received it.
    /// </summary>
    public interface IBatch
      : System.IDisposable
    {
        System.Collections.Generic.IEnumerable<ValidationIssue> Items
        {
            get;
        }

        event System.Action ItemsChanged;
    }

    internal interface ISubmitter
    {
        /// <summary>
        /// ISubmitter, IValueReader and IFinalizerFactory all take an IDocumentContext; only
        /// IValueReader and IFinalizerFactory return something.
        /// </summary>
        void Submit(IDocumentContext context);
    }

    internal interface IPublisher
    {
        /// <summary>
        /// IPublisher and IDispatcher have the same shape, a sequence of ProjectFile values in and
        /// nothing out.
        /// </summary>
        void Publish(System.Collections.Generic.IEnumerable<ProjectFile> files);
    }

    internal interface IDispatcher
    {
        void Dispatch(System.Collections.Generic.IEnumerable<ProjectFile> files);
    }

    internal interface IRecorder
    {
        void Record(IWorkspaceItem item);

        /// <summary>Record under the name the main window calls it by.</summary>
        void jrgo(IWorkspaceItem item);
    }

    /// <summary>
    /// Takes an ICollection, so unlike with an IEnumerable the recorder can read Count before
    /// walking the items.
    /// </summary>
    internal interface IBatchRecorder
    {
        void RecordAll(System.Collections.Generic.ICollection<IWorkspaceItem> items);
    }

    /// <summary>
    /// A mutable value type of eight public bool fields; its default value has every flag false,
    /// and each assignment copies all eight.
    /// </summary>
    public struct ChannelFlags
    {
        public bool Enabled;

        public bool Visible;

        public bool Locked;

        public bool Muted;

        public bool Solo;

        public bool Armed;

        public bool Linked;

        public bool Pinned;
    }

    internal interface IImageFactory
    {
        /// <summary>
        /// System.Drawing.Bitmap is IDisposable, so the caller that receives one owns its disposal.
        /// </summary>
        System.Drawing.Bitmap CreateBitmap(
            int width,
            int height);
    }

    /// <summary>
    /// IFileLoader, ISourceLoader, IKeyLookup, ILookupByName and IFieldLookup all return an
    /// IItemView, from a path, an IBinaryPayload, a key, a name and an IArchiveEntry in turn.
    /// </summary>
    internal interface IFileLoader
    {
        IItemView LoadFile(string path);
    }

    internal interface ISourceLoader
    {
        IItemView LoadSource(IBinaryPayload payload);
    }

    internal interface IRefreshable2
    {
        void Refresh();

        /// <summary>Refresh under the name the main window calls it by.</summary>
        void xvtr();
    }

    internal interface IRefresher
    {
        /// <summary>
        /// Builds one IRefreshable2 over a whole sequence of views rather than one per view.
        /// </summary>
        IRefreshable2 CreateRefresh(System.Collections.Generic.IEnumerable<IItemView> views);
    }

    internal interface IBinder<T>
    {
        /// <summary>
        /// Links the two generic interfaces below: an IValueChannel&lt;T&gt; in, an
        /// IStepper&lt;T&gt; of the same T out.
        /// </summary>
        IStepper<T> Bind(IValueChannel<T> channel);
    }

    internal interface IKeyLookup
    {
        IItemView Lookup(string key);
    }

    /// <summary>
    /// Commit and Dispose are its only two members, so committing and closing a session are
    /// separate calls.
    /// </summary>
    public interface ISession
      : System.IDisposable
    {
        void Commit();
    }

    internal interface ISessionProvider
    {
        ISession OpenSession();
    }

    internal interface IHandle
      : System.IDisposable
    {
        /// <summary>
        /// Target is typed object, so the caller casts it to what it expects.
        /// </summary>
        object Target
        {
            get;
        }
    }

    internal interface IHandleFactory
    {
        /// <summary>
        /// Opens an IHandle over an IBatch; both the handle and the batch are IDisposable.
        /// </summary>
        IHandle OpenHandle(IBatch batch);
    }

    internal interface IValueHolder
    {
        object Value
        {
            get;
        }
    }

    internal interface IValueReader
    {
        /// <summary>
        /// Reads from an IDocumentContext into an IValueHolder whose Value is an untyped object.
        /// </summary>
        IValueHolder ReadValue(IDocumentContext context);
    }

    internal interface IStateProvider
    {
        ActiveSourceMoveWindowController GetState();
    }

    internal interface IOperation
      : System.IDisposable
    {
        /// <summary>
        /// Execute returns an object while Finished is a separate event, so the result and the end
        /// of the operation come through different members.
        /// </summary>
        event System.Action Finished;

        object Execute();
    }

    internal interface IOperationFactory
    {
        IOperation CreateOperation();
    }

    internal interface IQueryEngine
    {
        /// <summary>
        /// Returns a disposable IResultSet, which exposes IAudioClip values through Source, irrw
        /// and Clip and an untyped result through GetResult.
        /// </summary>
        IResultSet Query(IAudioClip clip);
    }

    internal interface ILookupByName
    {
        IItemView FindByName(string name);
    }

    internal interface IFinalizer
    {
        void Finish();
    }

    internal interface IFinalizerFactory
    {
        /// <summary>
        /// A finalizer is made from an IDocumentContext, and its Finish takes nothing more.
        /// </summary>
        IFinalizer CreateFinalizer(IDocumentContext context);
    }

    internal interface IRowFactory
    {
        /// <summary>
        /// Needs five inputs together, page size state, page number state, selector, query and the
        /// scroll control, none of them optional.
        /// </summary>
        PageItemNavigator CreateRow(
            Support.ItemsOnPageState itemsOnPage,
            Support.PageNumberState pageNumber,
            Support.ItemSelector selector,
            Support.PageQuery query,
            sui.ScrollSelectionControl scrollControl);
    }

    internal interface IPointFactory
    {
        /// <summary>
        /// IPointFactory and IPointBuilder both return an IWire for a section at a row and column;
        /// the factory takes a ParentPosition, the builder an IExtentSource.
        /// </summary>
        IWire CreatePoint(
            ISectionItem section,
            ParentPosition position,
            int row,
            int column);
    }

    internal interface IPointBuilder
    {
        IWire BuildPoint(
            ISectionItem section,
            IExtentSource extent,
            int row,
            int column);
    }

    internal interface IResultSet
      : System.IDisposable
    {
        IAudioClip Source
        {
            get;
        }

        /// <summary>Source under the name the layout export reads it by.</summary>
        IAudioClip irrw
        {
            get;
        }

        /// <summary>The sub-array shown (Source).</summary>
        IAudioClip Clip
        {
            get;
        }

        /// <summary>
        /// GetResult returns object, so the caller casts it to the type the implementer produced.
        /// </summary>
        object GetResult();
    }

    /// <summary>
    /// An interface can only extend interfaces, so ElementVisuBase and ElementVisu are interfaces
    /// too; IConnector, IWire and IWireEnd extend the same three.
    /// </summary>
    internal interface IAttachableNode
      : ElementVisuBase,
        ElementVisu,
        System.IDisposable
    {
        /// <summary>
        /// Link and Unlink take the ElementVisuBase base type, so any visual of that type can be
        /// passed.
        /// </summary>
        void Link(ElementVisuBase node);

        void Unlink(ElementVisuBase node);
    }

    /// <summary>
    /// Current and Previous are both settable, and ValueChanged hands a T to its handlers.
    /// </summary>
    internal interface IValueChannel<T>
    {
        T Current
        {
            get;
            set;
        }

        T Previous
        {
            get;
            set;
        }

        event System.Action<T> ValueChanged;
    }

    /// <summary>
    /// T appears in no member, so it only ties a stepper to the channel type that IBinder&lt;T&gt;
    /// bound it from.
    /// </summary>
    internal interface IStepper<T>
    {
        void StepForward();

        void StepBack();
    }

    internal interface IEndpointProvider
    {
        IExtentSource Endpoint
        {
            get;
        }
    }

    internal interface IPointSink
    {
        void Accept(ImageVisuShape shape);
    }

    /// <summary>
    /// IsFixed and Offset are settable and no change event is declared.
    /// </summary>
    public interface IMovable
    {
        bool IsFixed
        {
            get;
            set;
        }

        double Offset
        {
            get;
            set;
        }
    }

    internal interface IFieldLookup
    {
        IItemView FindField(IArchiveEntry entry);
    }

    /// <summary>
    /// Groups eight read-only parts, a DatabaseService header and seven Support objects for
    /// selection, filtering, paging and local server state; being IDisposable, it is released by
    /// the caller of IDataSetBuilder.Build.
    /// </summary>
    internal interface IDataSet
      : System.IDisposable
    {
        DatabaseService Header
        {
            get;
        }

        Support.Selection Rows
        {
            get;
        }

        Support.FlagFilter Columns
        {
            get;
        }

        Support.ManufacturerFilter Cells
        {
            get;
        }

        Support.SearchTermBoxFilter Ranges
        {
            get;
        }

        Support.Pagination Notes
        {
            get;
        }

        Support.LocalServerState Flags
        {
            get;
        }

        Support.ItemsOnPageState Groups
        {
            get;
        }
    }

    internal interface IDataSetBuilder
    {
        /// <summary>
        /// filterOptions and project default to null, so Build(true) is a valid call and the
        /// builder then receives null rather than an empty sequence or a project.
        /// </summary>
        IDataSet Build(
            bool includeLocal,
            System.Collections.Generic.IEnumerable<Support.ItemFilterOption> filterOptions = null,
            ProjectFile project = null);
    }

    internal interface IContent
    {
        object GetContent();
    }

    internal interface IContentProvider
    {
        /// <summary>
        /// Fetch takes an IDocumentSession and returns an IContent whose GetContent result is an
        /// untyped object.
        /// </summary>
        IContent Fetch(IDocumentSession session);
    }

    internal interface IReadyState
    {
        bool IsReady
        {
            get;
        }

        event System.Action ReadyChanged;
    }

    /// <summary>
    /// The factory itself is IDisposable, so its owner releases it once it has taken its snapshots
    /// of ProjectFile values.
    /// </summary>
    internal interface ISnapshotFactory
      : System.IDisposable
    {
        IArchiveEntry Snapshot(ProjectFile project);
    }

    /// <summary>
    /// Forward is 0, so a default Direction is Forward.
    /// </summary>
    internal enum Direction
    {
        Forward,

        Backward
    }

    /// <summary>
    /// Capture returns an object but Restore takes no argument, so Restore cannot be handed the
    /// captured value and works from what the handler keeps; IRevertible has the same shape with
    /// Snapshot and Revert.
    /// </summary>
    internal interface IStateHandler
    {
        object Capture();

        void Restore();
    }

    internal interface IRevertible
    {
        object Snapshot();

        void Revert();
    }

    public interface IRangeSetter
    {
        /// <summary>
        /// SetRange and SetLevel take the same start and end pair of ints.
        /// </summary>
        void SetRange(
            int start,
            int end);

        void SetLevel(
            int start,
            int end);
    }

    /// <summary>
    /// Width, Height, Depth and Padding are read-only ints with no change events.
    /// </summary>
    public interface IDimensions
    {
        int Width
        {
            get;
        }

        int Height
        {
            get;
        }

        int Depth
        {
            get;
        }

        int Padding
        {
            get;
        }
    }

    /// <summary>
    /// Signal is an untyped object, beside a typed Input and Output.
    /// </summary>
    internal interface ISignalHolder
    {
        object Signal
        {
            get;
        }

        IChartContainer Input
        {
            get;
        }

        ElementVisu Output
        {
            get;
        }
    }

    /// <summary>
    /// Adds a read-only ISectionItem to the three interfaces it extends.
    /// </summary>
    internal interface IConnector
      : ElementVisuBase,
        ElementVisu,
        System.IDisposable
    {
        ISectionItem Node
        {
            get;
        }
    }

    internal interface IConnectorFactory
    {
        /// <summary>
        /// Returns the base ElementVisuBase type rather than IConnector, so a caller that needs
        /// Node has to cast.
        /// </summary>
        ElementVisuBase CreateConnector(ISectionItem section);
    }

    internal interface IPortFactory
    {
        /// <summary>
        /// Takes sections as an IItemCollection2&lt;ISectionItem&gt; together with an extent, and
        /// returns an ElementVisu.
        /// </summary>
        ElementVisu CreatePort(
            IItemCollection2<ISectionItem> sections,
            IExtentSource extent);
    }

    internal interface IRelationFactory
    {
        /// <summary>
        /// All three arguments, entry, workspace and placement, are needed to make the
        /// IWorkspaceItem.
        /// </summary>
        IWorkspaceItem CreateRelation(
            IEntry entry,
            IWorkspace workspace,
            IPlacement placement);
    }

    internal interface IPartSource
    {
        IEnumerable<SupportUi.IPluginInfo> GetParts(ProjectFile project);
    }

    /// <summary>
    /// Apply takes nothing and returns nothing, and the applier is IDisposable; IApplierProvider
    /// hands one out.
    /// </summary>
    internal interface IApplier
      : System.IDisposable
    {
        void Apply();
    }

    internal interface IApplierProvider
    {
        IApplier GetApplier();
    }

    internal interface IEntryCollector
      : System.IDisposable
    {
        /// <summary>
        /// Returns an OptionalValue&lt;IEntry&gt;, so the result comes wrapped rather than as a
        /// bare IEntry.
        /// </summary>
        OptionalValue<IEntry> CollectEntries();
    }

    internal interface IEntryFormatter
    {
        CreateSoundSourceController CreateFormatter();
    }

    /// <summary>
    /// Key is a ProjectFile and IsValid a read-only flag; neither has a change event.
    /// </summary>
    internal interface IEntry
    {
        ProjectFile Key
        {
            get;
        }

        bool IsValid
        {
            get;
        }
    }

    internal interface IStateQuery
    {
        IItemProvider2 QueryState(ILockable item);
    }

    internal interface IRunnerFactory
    {
        IMarker CreateRunner(IPointerSource source);
    }

    internal interface ITimestamped
    {
        /// <summary>
        /// A System.DateTime carries its Kind but no offset, so timestamps are comparable only when
        /// they share the same Kind.
        /// </summary>
        System.DateTime Timestamp
        {
            get;
        }
    }

    /// <summary>
    /// IEventSource2 and IMonitor both yield PointPath sequences beside a parameterless event; only
    /// IMonitor is IDisposable, and IChildFactory creates it.
    /// </summary>
    internal interface IEventSource2
    {
        IEnumerable<PointPath> GetItems();

        event System.Action Updated;
    }

    internal interface IChildFactory
    {
        IMonitor CreateChild(IEditableItem item);
    }

    /// <summary>
    /// IToggle2, IToggleA and IToggleB each hold a single settable bool under different names, so
    /// they are distinct types that one class can implement together.
    /// </summary>
    internal interface IToggle2
    {
        bool IsOn
        {
            get;
            set;
        }
    }

    public interface ISlider
    {
        CursorKind Position
        {
            get;
            set;
        }

        event System.Action PositionChanged;
    }

    internal interface IMarker
    {
        /// <summary>
        /// IMarker and ITagged share one shape, a read-only Tag of type object; IRunnerFactory
        /// returns the former.
        /// </summary>
        object Tag
        {
            get;
        }
    }

    internal interface IMonitor
      : System.IDisposable
    {
        event System.Action Triggered;

        System.Collections.Generic.IEnumerable<PointPath> GetEvents();
    }

    internal interface IMeasureProvider
    {
        Visu GetMeasure();
    }

    internal interface IHolder
      : System.IDisposable
    {
        /// <summary>
        /// Content is untyped and the holder is IDisposable.
        /// </summary>
        object Content
        {
            get;
        }
    }

    internal interface IPayload
    {
        object Payload
        {
            get;
        }

        /// <summary>The payload under the name the main window reads it by.</summary>
        object ofpj
        {
            get;
        }
    }

    /// <summary>
    /// Twenty-four read-only ints, Index01 to Index24, one property each rather than a list, so the
    /// count is fixed by the interface.
    /// </summary>
    internal interface IChannelIndices
    {
        int Index01
        {
            get;
        }

        int Index02
        {
            get;
        }

        int Index03
        {
            get;
        }

        int Index04
        {
            get;
        }

        int Index05
        {
            get;
        }

        int Index06
        {
            get;
        }

        int Index07
        {
            get;
        }

        int Index08
        {
            get;
        }

        int Index09
        {
            get;
        }

        int Index10
        {
            get;
        }

        int Index11
        {
            get;
        }

        int Index12
        {
            get;
        }

        int Index13
        {
            get;
        }

        int Index14
        {
            get;
        }

        int Index15
        {
            get;
        }

        int Index16
        {
            get;
        }

        int Index17
        {
            get;
        }

        int Index18
        {
            get;
        }

        int Index19
        {
            get;
        }

        int Index20
        {
            get;
        }

        int Index21
        {
            get;
        }

        int Index22
        {
            get;
        }

        int Index23
        {
            get;
        }

        int Index24
        {
            get;
        }
    }

    internal interface IRecordSource
    {
        /// <summary>
        /// Refreshed passes no arguments, so the Range2 values are only reachable through
        /// GetRecords.
        /// </summary>
        event System.Action Refreshed;

        IEnumerable<Range2> GetRecords();
    }

    internal interface IAcquirable
    {
        /// <summary>
        /// Acquire is the only method; Acquired and Released are events, with no Release call
        /// declared on this interface.
        /// </summary>
        void Acquire();

        event System.Action Acquired;

        event System.Action Released;
    }

    internal interface IAcquirableFactory
    {
        IAcquirable CreateAcquirable(ISkin skin);
    }

    internal interface IWireFactory
    {
        /// <summary>
        /// IWireFactory also takes an index and a ParentPosition; IWireBuilder makes a wire from
        /// header and extent alone.
        /// </summary>
        ElementVisuBase CreateWire(
            IHeaderItem header,
            IExtentSource extent,
            int index,
            ParentPosition position);
    }

    internal interface IWireBuilder
    {
        ElementVisuBase BuildWire(
            IHeaderItem header,
            IExtentSource extent);
    }

    internal interface IWire
      : ElementVisuBase,
        ElementVisu,
        System.IDisposable
    {
        /// <summary>
        /// Connect and Disconnect take no arguments, so what a wire joins is not given to these
        /// calls.
        /// </summary>
        void Connect();

        void Disconnect();
    }

    internal interface IWireEnd
      : ElementVisuBase,
        ElementVisu,
        System.IDisposable
    {
        /// <summary>
        /// End is a read-only IRowItem; IWireSource returns sequences of this type.
        /// </summary>
        IRowItem End
        {
            get;
        }
    }

    internal interface IWireSource
    {
        /// <summary>
        /// Takes a section, a ParentPosition and an index and returns any number of wire ends.
        /// </summary>
        System.Collections.Generic.IEnumerable<IWireEnd> GetWires(
            ISectionItem section,
            ParentPosition position,
            int index);
    }

    internal interface IPositionHolder
    {
        Rectangle2 Position
        {
            get;
        }
    }

    internal interface IPoint2D
    {
        /// <summary>
        /// X and Y are settable and each has its own event; there is no combined change event.
        /// </summary>
        double X
        {
            get;
            set;
        }

        double Y
        {
            get;
            set;
        }
        event System.Action XChanged;
        event System.Action YChanged;
    }

    /// <summary>
    /// T is contravariant, so a writer of a base type can stand in for a writer of a derived type,
    /// e.g. an IWireWriter&lt;object&gt; where an IWireWriter&lt;string&gt; is wanted.
    /// </summary>
    internal interface IWireWriter<in T>
    {
        ElementVisuBase Write(T item);
    }

    internal interface IWireLister
    {
        /// <summary>
        /// Takes a header plus a start and a count, and returns ElementVisuBase values rather than
        /// IWire.
        /// </summary>
        IEnumerable<ElementVisuBase> ListWires(
            IHeaderItem header,
            int start,
            int count);
    }

    internal interface IJointFactory
    {
        ElementVisu CreateJoint(IPlacedItem item);
    }

    internal interface IMeasurementSet
    {
        /// <summary>
        /// Min, Values and Max are read-only, and the one Changed event covers all three.
        /// </summary>
        double Min
        {
            get;
        }

        System.Collections.Generic.IEnumerable<double> Values
        {
            get;
        }

        double Max
        {
            get;
        }

        event System.Action Changed;
    }

    internal interface IScanner
    {
        void Start();

        void Stop();
    }

    /// <summary>
    /// Six settable properties, two doubles and four ints, each with its own change event.
    /// </summary>
    internal interface IBoxSettings
    {
        double Width
        {
            get;
            set;
        }

        double Height
        {
            get;
            set;
        }

        int RowCount
        {
            get;
            set;
        }

        int ColumnCount
        {
            get;
            set;
        }

        int SegmentCount
        {
            get;
            set;
        }

        int LayerCount
        {
            get;
            set;
        }
        event System.Action WidthChanged;
        event System.Action HeightChanged;
        event System.Action RowsChanged;
        event System.Action ColumnsChanged;
        event System.Action SegmentsChanged;
        event System.Action LayersChanged;
    }

    internal interface IOffsetSettings
    {
        /// <summary>
        /// OffsetX and OffsetY are settable, each with its own event.
        /// </summary>
        double OffsetX
        {
            get;
            set;
        }

        double OffsetY
        {
            get;
            set;
        }
        event System.Action OffsetXChanged;
        event System.Action OffsetYChanged;
    }

    internal interface IRangeReadOnly
    {
        /// <summary>
        /// MinX and MaxX cannot be set through this interface, yet each has a change event, so they
        /// change by other means.
        /// </summary>
        double MinX
        {
            get;
        }

        double MaxX
        {
            get;
        }
        event System.Action MinChanged;
        event System.Action MaxChanged;
    }

    internal interface IPresetProvider
    {
        PointGridLayer GetPreset();
    }

    /// <summary>
    /// Metric is 0, so a default UnitSystem2 is Metric.
    /// </summary>
    internal enum UnitSystem2
    {
        Metric,

        Imperial
    }

    internal interface ISnapshotProvider
    {
        AxisLayer CreateSnapshot();
    }

    /// <summary>
    /// IWire already extends ElementVisuBase, ElementVisu and IDisposable, so listing them again
    /// adds no members; Length is the only new one, and it is settable.
    /// </summary>
    internal interface IWireWithLength
      : IWire,
        ElementVisuBase,
        ElementVisu,
        System.IDisposable
    {
        double Length
        {
            get;
            set;
        }
    }

    internal interface IWireLengthFactory
    {
        IWireWithLength CreateWireWithLength(int index, double length);
    }

    internal interface IWireFromSource
    {
        ElementVisuBase CreateWire(Point2D point);
    }

    /// <summary>
    /// Adds settable StartPoint and EndPoint to IWire; IWireLookup returns this type by int index.
    /// </summary>
    internal interface IDualEndWire
      : IWire,
        ElementVisuBase,
        ElementVisu,
        System.IDisposable
    {
        Point2D StartPoint
        {
            get;
            set;
        }

        Point2D EndPoint
        {
            get;
            set;
        }
    }

    internal interface IWireCreator
    {
        /// <summary>
        /// IWireCreator and IWireCreatorFrom differ only in the leading IValueControl argument,
        /// which IWireCreatorFrom leaves out; both take an IChannelIndices with its twenty-four
        /// indices.
        /// </summary>
        ElementVisuBase CreateWire(
            IValueControl control,
            IEditableItem item,
            IDockPanel panel,
            IChannelIndices indices);
    }

    internal interface IWireCreatorFrom
    {
        ElementVisuBase CreateWireFrom(
            IEditableItem item,
            IDockPanel panel,
            IChannelIndices indices);
    }

    internal interface IWireLookup
    {
        IDualEndWire FindWire(int index);
    }

    internal interface IEndpointFactory
    {
        /// <summary>
        /// IEndpointFactory takes only an IValueControl, IEndpointMaker that control plus an
        /// IEditableItem.
        /// </summary>
        IWire CreateEndpoint(IValueControl control);
    }

    internal interface IEndpointBuilder
    {
        /// <summary>
        /// IEndpointBuilder, IEndpointResolver and IEndpointReader share one shape, an
        /// IItemContainer in and an IWire out.
        /// </summary>
        IWire BuildEndpoint(IItemContainer container);
    }

    internal interface IEndpointResolver
    {
        IWire ResolveEndpoint(IItemContainer container);
    }

    internal interface IEndpointReader
    {
        IWire ReadEndpoint(IItemContainer container);
    }

    internal interface IEndpointMaker
    {
        IWire MakeEndpoint(
            IValueControl control,
            IEditableItem item);
    }

    internal interface IEndpointSource
    {
        /// <summary>
        /// BoundingBox is the alias for DefaultSolver, so the bounds argument is a DefaultSolver.
        /// </summary>
        IWire GetEndpoint(
            IEditableItem item,
            BoundingBox bounds);
    }

    /// <summary>
    /// T appears in no member, so it only lets one class implement this interface separately for
    /// several types, each with its own IsEnabled.
    /// </summary>
    internal interface IEnabledState<T>
    {
        bool IsEnabled
        {
            get;
            set;
        }
    }

    internal interface IAccumulator<T>
    {
        IHandlerBase Accumulate(T item);
    }

    public interface IPointTransform
    {
        Point2D Transform(Point2D point);
    }

    internal interface IBranch
      : IHandlerBase,
        IItemMirror,
        System.IDisposable
    {
        /// <summary>
        /// Extend and Retract both take an ITool, and a branch is also an IHandlerBase and an
        /// IItemMirror.
        /// </summary>
        void Extend(ITool tool);

        void Retract(ITool tool);
    }

    internal interface IBranchFactory
    {
        IBranch CreateBranch(
            IPathContext context,
            int index);
    }

    internal interface IBranchBuilder
    {
        /// <summary>
        /// IBranchBuilder and IBranchBuilderFrom both return an IDragTool from a ParentPosition and
        /// an extent, starting from a viewport or a row in turn.
        /// </summary>
        IDragTool BuildBranch(
            IViewport viewport,
            ParentPosition position,
            IExtentSource extent);
    }

    internal interface IBranchBuilderFrom
    {
        IDragTool BuildBranchFrom(
            IRowItem row,
            ParentPosition position,
            IExtentSource extent);
    }

    internal interface IPortProvider
    {
        IUpdatablePort GetPort(IItemContainer container);
    }

    internal interface IPortFinder
    {
        IHandlerBase FindPort(ISectionItem section);
    }

    /// <summary>
    /// IUpdatablePort and IRefreshablePort have the same members but are distinct types, so one
    /// cannot be passed where the other is expected.
    /// </summary>
    internal interface IUpdatablePort
      : ITool
    {
        event System.Action Updated;
    }

    internal interface IRefreshablePort
      : ITool
    {
        event System.Action Updated;
    }

    internal interface IPortConnector
    {
        IRefreshablePort ConnectPort(
            IPlacedItem item,
            ElementOptions options);
    }

    internal interface IBoundsProvider
    {
        Visu GetBounds();

        ChildrenHost GetLimits();
    }

    internal interface IPortLinker
    {
        IItemMirror LinkPorts(
            IPlacedItem item,
            ElementOptions options);
    }

    internal interface IPortLookup
    {
        IHandlerBase LookupPort(ISectionItem section);
    }

    internal interface IPathProvider
    {
        /// <summary>
        /// Three methods return the primary, secondary and tertiary ITool for an item.
        /// </summary>
        ITool GetPrimaryPath(IEditableItem item);

        ITool GetSecondaryPath(IEditableItem item);

        ITool GetTertiaryPath(IEditableItem item);
    }

    internal interface IPathFactory
    {
        IItemMirror CreatePath(IContentItem item);
    }

    internal interface IPathFactoryFor
    {
        ITool CreatePathFor(IContentItem item);
    }

    internal interface IPathResolver
    {
        IItemMirror ResolvePath(IItemContainer container);
    }

    internal interface IPathFinder
    {
        IHandlerBase FindPath(IItemContainer container);
    }

    /// <summary>
    /// Each edge and the center has its own state type, so the five values cannot be swapped by
    /// plain assignment.
    /// </summary>
    internal interface IRectangleEdges
    {
        LoadingState Left
        {
            get;
            set;
        }

        ChooseNodesState Right
        {
            get;
            set;
        }

        CreateItemState Top
        {
            get;
            set;
        }

        SelectExistingState Bottom
        {
            get;
            set;
        }

        InitialState Center
        {
            get;
            set;
        }
    }

    internal interface IToggleA
    {
        bool IsChecked
        {
            get;
            set;
        }
    }

    internal interface IToggleB
    {
        bool IsSelected
        {
            get;
            set;
        }
    }

    internal interface IHydrator
    {
        /// <summary>
        /// Hydrate needs an IObjectCollection beside the connection; ISnapshotReader takes the
        /// connection alone.
        /// </summary>
        IDragTool Hydrate(
            IConnection connection,
            IObjectCollection objects);
    }

    internal interface ISnapshotReader
    {
        IEditHandleShape ReadSnapshot(IConnection connection);
    }

    /// <summary>
    /// Extends IChannelData, which already extends IDataSource, so listing IDataSource again adds
    /// nothing; Channel is the only new member.
    /// </summary>
    internal interface IChannelList
      : IChannelData,
        IDataSource
    {
        IPosition Channel
        {
            get;
            set;
        }
    }

    internal interface IChannelFactory
    {
        /// <summary>
        /// Both overloads default alignment to Alignment4.Default; a call with no arguments binds
        /// to the second overload and a call with only an IPosition to the first.
        /// </summary>
        IChannelList CreateChannel(
            IPosition position,
            Alignment4 alignment = Alignment4.Default);

        IChannelList CreateChannel(Alignment4 alignment = Alignment4.Default);
    }

    internal interface IGroupSource
    {
        /// <summary>
        /// IGroupSource and IGroupSet both expose IDeviceInfo values with a parameterless event,
        /// under different member names.
        /// </summary>
        event System.Action Changed;

        IEnumerable<IDeviceInfo> Items
        {
            get;
        }
    }

    internal interface IGroupProvider
    {
        IGroupSource GetGroup(IEditableItem item);
    }

    internal interface IGroupSet
    {
        event System.Action Updated;

        IEnumerable<IDeviceInfo> Members
        {
            get;
        }
    }

    internal interface IChannelMerger
    {
        /// <summary>
        /// Takes a reader and data and returns an IDataObjectLink; IChannelReader and IChannelData
        /// both extend IDataSource.
        /// </summary>
        IDataObjectLink MergeChannels(
            IChannelReader reader,
            IChannelData data);
    }

    internal interface IChannelSource
    {
        IChannelData GetChannels();
    }

    internal interface IChannelHolder
      : IDataSource
    {
        /// <summary>
        /// IMeasurement here is the disposable measurement interface with Unit, Value, Levels and
        /// GridSpacing.
        /// </summary>
        IMeasurement Measurement
        {
            get;
        }
    }

    internal interface IChannelData
      : IDataSource
    {
        /// <summary>
        /// Items is a settable IList, so callers can replace the whole list or edit the current one
        /// in place.
        /// </summary>
        IList<IDeviceInfo> Items
        {
            get;
            set;
        }

        Rectangle2 Position
        {
            get;
            set;
        }

        /// <summary>The points are about to be rebuilt: they are no longer valid.</summary>
        void BeginUpdate();

        /// <summary>Drops the points, without telling the readers.</summary>
        void Clear();

        /// <summary>The points are rebuilt: tells the readers.</summary>
        void NotifyChanged();
    }

    /// <summary>
    /// Source is an IRectangle, the type IOrigin, IBasePlane and IProvidedItem also expose;
    /// ReadItems takes Point2D values and yields ProjectedPoint values.
    /// </summary>
    internal interface IChannelReader
      : IDataSource,
        System.IDisposable
    {
        IRectangle Source
        {
            get;
        }

        IEnumerable<ProjectedPoint> ReadItems(
            IEnumerable<Point2D> points);
    }

    internal interface IChannelWriter
    {
        /// <summary>
        /// Uses the BoundingBox alias for DefaultSolver; IChannelWriterFactory needs only that
        /// bounds argument.
        /// </summary>
        IProjectionBinding WriteChannel(
            IExtentSource extent,
            BoundingBox bounds,
            IPosition position);
    }

    internal interface IChannelWriterFactory
    {
        IProjectionBinding CreateWriter(BoundingBox bounds);
    }

    internal interface IEnvelope
    {
        /// <summary>
        /// Attack, Decay and Release are read-only doubles covered by one Changed event.
        /// </summary>
        event System.Action Changed;

        double Attack
        {
            get;
        }

        double Decay
        {
            get;
        }

        double Release
        {
            get;
        }
    }

    internal interface IFader
    {
        double Level
        {
            get;
            set;
        }
        event System.Action LevelChanged;
    }

    /// <summary>
    /// A node is itself an IProvidedItem, and Link takes another IProvidedItem.
    /// </summary>
    internal interface IChannelNode
      : IProvidedItem,
        System.IDisposable
    {
        void Link(IProvidedItem item);
    }

    internal interface IOrigin
    {
        IRectangle Source
        {
            get;
        }
    }

    public interface IStepControl
    {
        void StepUp();

        void StepDown();
    }

    /// <summary>
    /// Insert, Replace and Remove take a Point2D; Cut, Copy, Paste and Clear take no argument.
    /// </summary>
    internal interface IEditCommands
    {
        void Cut();

        void Copy();

        void Paste();

        void Insert(Point2D point);

        void Replace(Point2D point);

        void Clear();

        void Remove(Point2D point);
    }

    /// <summary>
    /// Extends IBasePlane, which is declared after it, as C# allows, and adds a SetBounds taking
    /// four doubles.
    /// </summary>
    internal interface IPlaneBounds
      : IBasePlane
    {
        void SetBounds(
            double left,
            double top,
            double right,
            double bottom);
    }

    internal interface IBasePlane
    {
        IRectangle Plane
        {
            get;
        }
    }

    /// <summary>
    /// IProvider&lt;T&gt; and IProviderFactory both return an IProvidedItem, one from a typed T and
    /// one from an untyped object.
    /// </summary>
    internal interface IProvider<T>
    {
        IProvidedItem Provide(T item);
    }

    internal interface IProviderFactory
    {
        IProvidedItem CreateProvider(object source);
    }

    /// <summary>
    /// Value is a ProjectionTransform and Source an IRectangle, both read-only and covered by one
    /// Updated event; the item is IDisposable.
    /// </summary>
    internal interface IProvidedItem
      : System.IDisposable
    {
        ProjectionTransform Value
        {
            get;
        }

        IRectangle Source
        {
            get;
        }

        event System.Action Updated;
    }

    /// <summary>
    /// Key is a string and Value an untyped object, both read-only.
    /// </summary>
    internal interface IKeyValue
    {
        object Value
        {
            get;
        }

        string Key
        {
            get;
        }
    }

    internal interface IKeyValueSource
    {
        OptionalValue<IKeyValue> GetKeyValues(object owner);
    }

    /// <summary>
    /// A writer is itself an IKeyValueSource, and Add and Remove take other IKeyValueSource
    /// instances.
    /// </summary>
    internal interface IKeyValueWriter
      : IKeyValueSource
    {
        void Add(IKeyValueSource source);

        void Remove(IKeyValueSource source);
    }

    internal interface ITagged
    {
        object Tag
        {
            get;
        }
    }

    internal interface ITagProvider
    {
        ITagged GetTag(IObjectCollection objects);
    }

    internal interface ISourceRef
      : System.IDisposable
    {
        Geometry.SourceReference Source
        {
            get;
        }
    }

    internal interface ISourceRefProvider
    {
        ISourceRef GetSourceRef(IItemContainer container);
    }

    public interface IActivatable
    {
        void Activate();
    }

    internal interface IActivator
    {
        IActivatable GetActivatable(IItemContainer container);
    }

    /// <summary>
    /// Undo and Redo are both on the transaction, which is IDisposable; IEditTransactionFactory
    /// opens one from an IEditableItem through BeginEdit.
    /// </summary>
    internal interface IEditTransaction
      : System.IDisposable
    {
        Geometry.IAreaView Result
        {
            get;
        }

        IEditableItem Target
        {
            get;
        }

        void Undo();

        void Redo();
    }

    internal interface IEditTransactionFactory
    {
        IEditTransaction BeginEdit(IEditableItem item);
    }

    internal interface IResource
      : System.IDisposable
    {
        /// <summary>
        /// Handle is untyped; IResourceFactory opens a resource from an IItemSelector.
        /// </summary>
        object Handle
        {
            get;
        }
    }

    internal interface IResourceFactory
    {
        IResource OpenResource(IItemSelector selector);
    }

    public interface IFinder
    {
        IFilterSelectionPresenter Find(IMenuEntry entry);
    }

    internal interface IBatchWriter
    {
        /// <summary>
        /// Takes one ILayoutState, any number of ILayoutWriter targets, the option flags and an
        /// applyAll switch.
        /// </summary>
        void WriteBatch(
            ILayoutState state,
            IEnumerable<ILayoutWriter> writers,
            IOptionsFlags options,
            bool applyAll);
    }

    /// <summary>
    /// Six settable bools; IOptionsFlags extends this set with eight more, fourteen in all.
    /// </summary>
    internal interface IFlagSet
    {
        bool IsSoloed
        {
            get;
            set;
        }

        bool IsMuted
        {
            get;
            set;
        }

        bool IsArmed
        {
            get;
            set;
        }

        bool IsLocked
        {
            get;
            set;
        }

        bool IsPinned
        {
            get;
            set;
        }

        bool IsHidden
        {
            get;
            set;
        }
    }

    internal interface IOptionsProvider
    {
        IOptionsFlags GetOptions();
    }

    internal interface IOptionsSource
    {
        /// <summary>
        /// Mode is a Quality2 and Width and Height are ints, all read-only; ILayoutState reads this
        /// type and ILayoutWriter sets it.
        /// </summary>
        Quality2 Mode
        {
            get;
        }

        int Width
        {
            get;
        }

        int Height
        {
            get;
        }
    }

    internal interface IOptionsFlags
      : IFlagSet
    {
        bool IsSnapEnabled
        {
            get;
            set;
        }

        bool IsGridVisible
        {
            get;
            set;
        }

        bool IsLabelShown
        {
            get;
            set;
        }

        bool IsLinked
        {
            get;
            set;
        }

        bool IsMirrored
        {
            get;
            set;
        }

        bool IsInverted
        {
            get;
            set;
        }

        bool IsSmoothed
        {
            get;
            set;
        }

        bool IsAnimated
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Sixteen read-only members; every one except Weights reaches ILayoutWriter as a setter or as
    /// an argument of ApplyItems, ApplyValues or ApplyStyle.
    /// </summary>
    internal interface ILayoutState
    {
        double Top
        {
            get;
        }

        double Bottom
        {
            get;
        }

        double Left
        {
            get;
        }

        double Right
        {
            get;
        }

        double Scale
        {
            get;
        }

        LimitRange Anchor
        {
            get;
        }

        /// <summary>
        /// LayoutMode and LayoutItem are the aliases for ArrayType and BoxReference.
        /// </summary>
        LayoutMode Mode
        {
            get;
        }

        int Count
        {
            get;
        }

        IList<LayoutItem> Items
        {
            get;
        }

        IList<double> Values
        {
            get;
        }

        bool IsLocked
        {
            get;
        }

        int Index
        {
            get;
        }

        IList<double> Weights
        {
            get;
        }

        IList<FilterCurveGroup> Entries
        {
            get;
        }

        SoundSourceNetwork Style
        {
            get;
        }

        IOptionsSource Options
        {
            get;
        }
    }

    /// <summary>
    /// Its properties are set-only, so a writer receives values but exposes none to read back.
    /// </summary>
    internal interface ILayoutWriter
    {
        double Top
        {
            set;
        }

        double Bottom
        {
            set;
        }

        double Left
        {
            set;
        }

        double Right
        {
            set;
        }

        double Scale
        {
            set;
        }

        LimitRange Anchor
        {
            set;
        }

        IList<double> Values
        {
            set;
        }

        IList<FilterCurveGroup> Entries
        {
            set;
        }

        IOptionsSource Options
        {
            set;
        }

        /// <summary>
        /// mode, count and items arrive in one call rather than as three setters, so a writer gets
        /// them together.
        /// </summary>
        void ApplyItems(
            LayoutMode mode,
            int count,
            IList<LayoutItem> items);

        /// <summary>
        /// values can arrive both through the Values setter and through ApplyValues, which adds the
        /// lock flag and an index.
        /// </summary>
        void ApplyValues(
            IList<double> values,
            bool isLocked,
            int index);

        void ApplyStyle(SoundSourceNetwork style);

        void ResetStyle(SoundSourceNetwork style);
    }

    internal interface IRangeValue
    {
        double Min
        {
            get;
        }

        double Max
        {
            get;
        }
    }

    internal interface IRangeProvider
    {
        /// <summary>
        /// Takes a LevelView; IRangeBuilder takes an IRangeValue with a listener and an extent and
        /// returns an IItemMirror.
        /// </summary>
        IRangeValue GetRange(LevelView view);
    }

    internal interface IRangeBuilder
    {
        IItemMirror BuildRange(
            IDrawingListener listener,
            IExtentSource extent,
            IRangeValue range);
    }

    /// <summary>
    /// Seven read-only string and bool properties plus a System.Drawing.Image Icon; Refresh is its
    /// only method.
    /// </summary>
    internal interface IItemView
    {
        bool IsReadOnly
        {
            get;
        }

        bool IsVisible
        {
            get;
        }

        string Title
        {
            get;
        }

        string Description
        {
            get;
        }

        string Caption
        {
            get;
        }

        string Hint
        {
            get;
        }

        string Footer
        {
            get;
        }

        System.Drawing.Image Icon
        {
            get;
        }

        void Refresh();
    }

    internal interface IPanelState
    {
        void Open();

        void Close();
    }

    internal interface IItemProvider2
    {
        System.Collections.Generic.IEnumerable<object> GetItems();
    }

    internal interface IValueProvider2
    {
        object GetValue();
    }

    internal interface IValueHandle
      : System.IDisposable
    {
        /// <summary>
        /// Acquire returns an untyped object from a disposable handle.
        /// </summary>
        object Acquire();
    }

    internal interface IObjectProvider
    {
        object GetObject();
    }
}
