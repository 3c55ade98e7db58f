/*
 * Declares the plugin's internal contracts. These are delegates for progress, message, value and
 * point-change callbacks; constant tables for build information and layout sizes; and enumerations
 * for display modes, load and save stages, views, permissions, extended flags, Windows versions
 * and connection states. There are also many single-purpose interfaces for project information,
 * drawing, bitmaps, tables, validation, imports, reports, convolution chains and line array
 * elements. None of it holds behavior: each interface only names the members an implementation
 * provides and its callers use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace LineArrayPlugin
{
    using Bounds = BRASATRA.VirtualDSP.Schema.nssz;
    #region Export declarations

    /// <summary>
    /// Reports in one call whether the work is still running, how far it is, and the elapsed and
    /// remaining time.
    /// </summary>
    internal delegate void ProgressHandler(bool isRunning, double progress, double elapsed, double remaining);
    internal delegate void MessageHandler(bool isRunning, string message);
    #endregion

    #region Reference declarations

    /// <summary>
    /// Every value is a string, even the numeric parts, so comparing them compares text: "8" sorts
    /// after "10".
    /// </summary>
    internal static class BuildInfo
    {
        internal const string Version = "3.1.260.3184";
        internal const string VersionSuffix = "";
        internal const string Year = "2024";
        internal const string Month = "8";
        internal const string BuildNumber = "1";
    }

    public enum DisplayMode
    {
        Default = 0,
        Compact = 1,
        Detailed = 2,
        Full = 3,
        // The kinds of the zones' edit handles.
        Position,
        /// <summary>
        /// Values continue from Full = 3: Position is 4, Handle 5, Point 6, and the last four 7 to
        /// 10.
        /// </summary>
        Handle,
        Point,
        rwkg,
        rwkh,
        rwki,
        rwkj
    }

    /// <summary>
    /// Passes the new value with the one it replaced, plus an isFinal flag, so a handler needs no
    /// copy of its own to compare against.
    /// </summary>
    internal delegate void ValueChangedHandler(object sender, bool isFinal, double value, double previousValue);
    /// <summary>
    /// Besides the point, it says whether the point was snapped, by which PointSnapper, and at
    /// which ProjectChangedStage. AudienceChangedHandler carries the same values without the stage.
    /// </summary>
    internal delegate void ProjectChangedHandler(object sender, double x, double y, bool isSnapped, PointSnapper snapper, BRASATRA.Focus.Model.ProjectChangedStage stage);
    internal delegate void AudienceChangedHandler(object sender, double x, double y, bool isSnapped, PointSnapper snapper);

    public interface IProjectNode
    {
        DatabaseService Owner { get; }
        void Activate();
        void Deactivate();
    }

    public interface INamed
    {
        string Name { get; set; }
    }

    public interface IChangeReceiver
    {
        void ReceiveChange(ChangeKind kind);
    }

    public enum ChangeKind
    {
        /// <summary>
        /// Numbering starts at 1, so default(ChangeKind) (0) is none of the named kinds.
        /// </summary>
        Added = 1,
        Removed = 2,
        Modified = 3,
        Moved = 4,
        Renamed = 5,
        Selected = 6,
        Reordered = 7,
        Reset = 8,
        // The options pages a view asks for (MainWindow.OpenOptions): the frequency chart's, the
        // time-of-arrival chart's, the level view's axes and the top view's.
        Activate = 9,
        ActiveChart = 10,
        AxisSystem = 11,
        nkit = 12
    }

    internal interface IStartable
    {
        void Start();
    }

    public interface IObjectFactory
    {
        Theme Create(string name);
    }

    internal interface IValidator
    {
        bool Validate(string value, ExtendedFlags flags);
    }

    internal interface IHasShape
    {
        IPositionHolder Shape { get; }
    }

    internal interface IDrawingListener
    {
        void ShowPointWithValue(Point3D point, double value);
        void ShowPoint2DWithValue(Point2D point, double value);
        void ShowPoint(Point3D point);
        void ShowPoint2D(Point2D point);
        void ClearText();
    }

    /// <summary>
    /// A value type: assigning or passing a TextEntry copies all three fields. A default one has
    /// null Key and Text and an Index of 0.
    /// </summary>
    internal struct TextEntry
    {
        public string Key;
        public string Text;
        public int Index;
    }

    internal static class LayoutLimits
    {
        /// <summary>
        /// LargeSize, MediumSize and SmallSize halve in turn: 4096, 2048, 1024.
        /// </summary>
        internal const int LargeSize = 4096;
        internal const int SmallCount = 8;
        internal const int RowHeight = 40;
        internal const int PanelWidth = 264;
        internal const int HeaderHeight = 48;
        internal const int ButtonWidth = 56;
        internal const int MediumSize = 2048;
        internal const int IconWidth = 56;
        internal const int SmallSize = 1024;
        internal const int FooterHeight = 48;
        internal const int LabelWidth = 152;
    }

    public enum LoadStage
    {
        None = 0,
        Opening = 1,
        Reading = 2,
        Parsing = 3,
        Finishing = 4,
        /// <summary>
        /// Failed is 256, far above Finishing = 4, so ordering by value puts it after every normal
        /// stage.
        /// </summary>
        Failed = 256
    }

    public enum SaveStage
    {
        /// <summary>
        /// Started is 0, so a default SaveStage reads as Started.
        /// </summary>
        Started = 0,
        Saving = 1,
        Finished = 2
    }

    internal enum ViewMode
    {
        /// <summary>
        /// Top is 0, so a default ViewMode is Top.
        /// </summary>
        Top = 0,
        Front = 1,
        Side = 2,
        Perspective = 3,
        Free = 4
    }

    [Flags]
    internal enum Permissions
    {
        /// <summary>
        /// No member uses bit 1: Read is 2, so Read | Write is 6 and Read | Write | Export is 14.
        /// </summary>
        None = 0,
        Read = 2,
        Write = 4,
        Export = 8,
        Admin = 16,
        /// <summary>What a view paints (TopViewDockContent.PaintView): the level map and the background pictures.</summary>
        wapo = 32,
        /// <summary>What a view paints: the audience zones, the receivers and the section lines.</summary>
        wapp = 64
    }

    [Flags]
    public enum ExtendedFlags : ulong
    {
        None = 0ul,
        Bit0 = 1ul,
        Bit1 = 2ul,
        Bit2 = 4ul,
        Bit3 = 8ul,
        Bit4 = 16ul,
        Bit32 = 4294967296ul,
        Bit33 = 8589934592ul,
        Bit34 = 17179869184ul,
        Bit35 = 34359738368ul,
        Bit36 = 68719476736ul,
        Bit37 = 137438953472ul,
        Bit38 = 274877906944ul,
        Bit39 = 549755813888ul,
        Bit48 = 281474976710656ul,
        Bit49 = 562949953421312ul,
        Bit50 = 1125899906842624ul,
        Bit51 = 2251799813685248ul,
        Bit52 = 4503599627370496ul,
        Bit53 = 9007199254740992ul,
        Bit54 = 18014398509481984ul,
        Bit55 = 36028797018963968ul,
        /// <summary>
        /// The flags the built-in licence profiles (LicenseBlock.CreateProfileN) carry. Which bits
        /// they were is not known, so it names none: a profile grants nothing.
        /// </summary>
        vldf = None
    }

    internal interface IImageSource
    {
        bool HasImage();
        Bitmap GetImage();
        Bitmap CaptureImage(int width, int height);
    }

    internal interface IElementSink
    {
        void SetItems(List<IWorkspaceItem> items);
        void SetElements(IEnumerable<IElement2> elements);
        /// <summary>The project's sources (the same as SetItems).</summary>
        void SetViews(List<IWorkspaceItem> items);
        /// <summary>The source the project has current now (null for none).</summary>
        void SetCurrent(IWorkspaceItem item);
    }

    public enum WindowsVersion
    {
        // Versions before XP rank below it, and an unknown system (Other) below Windows 7.
        Windows95 = -8,
        Windows98 = -7,
        Windows98SecondEdition = -6,
        WindowsMe = -5,
        WindowsNT351 = -4,
        WindowsNT40 = -3,
        Windows2000 = -2,
        Other = 0,
        WindowsXp = 1,
        /// <summary>
        /// The same value as WindowsXp (1), so either spelling compares equal.
        /// </summary>
        WindowsXP = WindowsXp,
        WindowsVista = 2,
        Windows7 = 3,
        Windows8 = 4,
        Windows81 = 5,
        Windows10 = 6,
        Windows11 = 7,
        /// <summary>
        /// Server releases take 8 to 11, above Windows11 = 7, so ordering by value ranks every
        /// server after every desktop version.
        /// </summary>
        Server2008 = 8,
        Server2012 = 9,
        Server2016 = 10,
        Server2019 = 11
    }

    internal interface IEventSource
    {
        IShapeModel Key { get; }
        event Action Refreshed;
        void Load(Dictionary<IShapeModel, List<ValidationIssue>> issues);
    }

    internal interface IEventSourceProvider
    {
        IEventSource GetEventSource();

        /// <summary>A new view of the project's messages (the same kind GetEventSource gives).</summary>
        IEventSource CreateSource();
    }

    /// <summary>
    /// Disconnected is 0, so a default ConnectionState reads as disconnected. Standalone is an
    /// edition that works without a connection (TalnoLiaProfile).
    /// </summary>
    public enum ConnectionState
    {
        Disconnected = 0,
        Connected = 1,
        Standalone = 2
    }

    /// <summary>
    /// Nearly all members are read-only properties; Open, Close and Reset are the only methods.
    /// </summary>
    public interface IProjectInfo
    {
        bool IsReadOnly { get; }
        string Title { get; }
        string Description { get; }
        string Author { get; }
        Icon Icon { get; }
        IList<FileFilter> PrimaryFilters { get; }
        IList<FileFilter> SecondaryFilters { get; }
        IList<string> Tags { get; }
        string Category { get; }
        ChannelMode.CredentialFlag Units { get; }
        bool IsVisible { get; }
        ConnectionState State { get; }
        bool IsEnabled { get; }
        IEnumerable<string> Aliases { get; }
        /// <summary>
        /// A backslash-separated registry key path (Software\...), not a web address.
        /// </summary>
        string Website { get; }
        /// <summary>
        /// The edition's registry key path (as Website), under which ProjectPaths finds the user
        /// data folder.
        /// </summary>
        string wbcd { get; }
        string Email { get; }
        string Phone { get; }
        string Address { get; }
        string City { get; }
        string Region { get; }
        string Country { get; }
        string PostalCode { get; }
        string Notes { get; }
        string Version { get; }
        string Copyright { get; }
        string License { get; }
        [Obsolete("This is very ugly")]
        int LegacyIndex { get; }
        Font Font { get; }
        int Order { get; }
        void Open();
        void Close();
        void Reset();
    }

    internal interface IElementResolver
    {
        SpectraAndDelays Convert(IKeyedCollection collection);
    }

    internal interface IValueProvider
    {
        double GetHalfDistance(IAudioClip clip);
    }

    internal interface IHitTester
    {
        /// <summary>
        /// Try pattern: the result tells whether a hit was found, and the hit comes back through
        /// the out parameter. C# makes an implementation assign hit on every return, including
        /// false.
        /// </summary>
        bool TryFindHit(IItemCollection2<IItemContainer> items, Point2D point, double tolerance, out HitPoint hit);
    }

    internal interface IMeshBuilder
    {
        OutputElement GetSourceElement(ISectionItem item);
    }

    internal interface IConnectionChecker
    {
        bool HasMultipleConnections(IItemSelector selector);
        bool HasAnyConnectionTarget(IItemSelector selector);
    }

    internal interface ITryParser
    {
        /// <summary>
        /// Same Try pattern as IHitTester: item is assigned on every return, and the bool says
        /// whether it is usable.
        /// </summary>
        bool TryFindSelected(out ISectionItem item);
    }

    internal interface ITryLookup
    {
        bool IsBoxElement(ISectionItem item);
    }

    internal interface IVectorSource
    {
        BoundingBox2 GetBounds();

        /// <summary>The bounds (as GetBounds).</summary>
        BoundingBox2 Compute();
    }

    internal interface IVectorProvider
    {
        IVectorSource CreateBoundsCalculator();
    }

    internal interface IRefreshable
    {
        void SyncLogo();
    }

    internal interface IVisibilityHandler
    {
        void ApplyChange(ProjectFile file, bool isVisible);
    }

    internal interface IGeometryCalculator
    {
        IEditableItem CreateDimension(Point2D start, Point2D end, IItemContainer container);
    }

    internal interface IMessageSink
    {
        void RefreshMatching(object sender, ISkin skin);
        void RefreshSelected(object sender);
        void ReportIdle();
    }

    internal interface IPlacementWriter
    {
        void AddLabel(Point3D position, Point2D offset, IEditableItem item);
    }

    internal interface IDataReader
    {
        void ClearAssignment(IPlacedItem item);
        void AssignItem(IPlacedItem item, IEditableItem target);
    }

    public interface IPointTransformer
    {
        LevelSpectrum Multiply(LevelSpectrum spectrum, ExecutionContext context);
    }

    internal interface INameResolver
    {
        IArchiveEntry Resolve(string name);
    }

    internal interface INameStore
    {
        string GetName(IArchiveEntry entry);
        void SetName(IArchiveEntry entry, string name);
    }

    internal interface IRecordLookup
    {
        ProjectFile Lookup(IArchiveEntry entry);

        /// <summary>The database item of the definition (as Lookup).</summary>
        ProjectFile Convert(IArchiveEntry entry);
    }

    public interface IUnitInfo
    {
        string Symbol { get; }
        long Factor { get; }
    }

    internal interface IBitmapCombiner
    {
        Bitmap Combine(Bitmap first, Bitmap second, Alignment2 alignment);
    }

    internal interface IBitmapSink
    {
        void AddWatermark(Bitmap bitmap);
    }

    internal interface IToggle
    {
        void CopyToClipboard();
        void SaveToFile();
    }

    internal interface IBitmapFactory
    {
        Bitmap CreateBitmap(int size, Color color);
        Bitmap CreateBitmap(Color color);
        Bitmap CreateBitmapAt(int width, int height, Color color);
    }

    internal interface IBitmapSource
    {
        Bitmap Render();
    }

    internal interface IFormatter
    {
        string Format(Point3D point, double value);
        string Format(Point2D point, double value);
        string Format(Point3D point);
        string Format(Point2D point);
    }

    internal enum Alignment2
    {
        /// <summary>
        /// Horizontal is 0, so a default Alignment2 is horizontal.
        /// </summary>
        Horizontal = 0,
        Vertical = 1,
        /// <summary>Beside, on the right: Horizontal.</summary>
        Right = Horizontal
    }

    internal interface ITableWriter
    {
        void WriteFirCabinets(IList<ChannelTarget> targets, IEnumerable<double> values, string path, string name);
        int GetTapCount(string name, Bounds bounds);
        Bounds GetSchemaSettings(string name);
    }

    /// <summary>
    /// Being IDisposable, a context from IContextFactory.CreateConvolver can be held in a using
    /// block that disposes it when the block ends.
    /// </summary>
    internal interface IDisposableContext : IDisposable
    {
        WeightList Context { get; }
    }

    internal interface IContextFactory
    {
        IDisposableContext CreateConvolver(ChainConfig config, IDocumentSession session);
    }

    /// <summary>
    /// Also IDisposable, so a stage from ISessionFactory.CreateStage can be held in a using block.
    /// </summary>
    internal interface IDisposableSession : IDisposable
    {
        ISoundPressureOutput Session { get; }

        /// <summary>The same output as Session.</summary>
        ISoundPressureOutput State { get; }
    }

    internal interface ISessionFactory
    {
        IDisposableSession CreateStage(IDocumentSession session, ChannelInfo2 input, ChannelInfo2 output, IWorkspaceItem item);
    }

    /// <summary>
    /// Exposes four ChannelInfo2 buffers and controls to pause, resume, group updates between
    /// BeginUpdate and EndUpdate, and stop.
    /// </summary>
    internal interface IExecution : IDisposable
    {
        ChannelInfo2 Input { get; }
        ChannelInfo2 Output { get; }
        ChannelInfo2 Kernel { get; }
        ChannelInfo2 lnqn { get; }
        void Pause();
        /// <summary>The same as Pause, as the sources call it around an edit.</summary>
        void Suspend();
        void Resume();
        void BeginUpdate();
        void EndUpdate();
        void Stop();
    }

    internal interface IExecutionFactory
    {
        /// <summary>
        /// Its seven parameters follow the order of the ConvolutionChain call in
        /// ArrayResultExporter, which passes the item as null and the flag as false.
        /// </summary>
        IExecution CreateChain(IDocumentSession session, ChannelInfo2 input, ChannelInfo2 filter, ConvolutionChain.ChainMode mode, bool isContinuous, IWorkspaceItem item, ChannelInfo2 output);
    }

    internal interface IStringLookup
    {
        int togi(AcousticModel model);
        string togj(AcousticModel model, int index);
        string togk(AcousticModel model, int index);
        bool togl(AcousticModel model, ChannelMode.CredentialFlag flag, string first, string second);
        bool togm(AcousticModel model);
        bool togn(AcousticModel model);
    }

    internal interface IFlagCheck
    {
        bool Validate(AcousticModel model);
    }

    internal interface IHemCheck
    {
        bool IsLicensed(ProjectFile file);
    }

    internal interface IRejectCheck
    {
        bool IsNotGll10(IWorkflowContext context);
    }

    internal interface IItemProvider
    {
        IEnumerable<IItemView> Import(DataStore store);
    }

    internal interface IItemFilter
    {
        /// <summary>
        /// ids defaults to null, so callers may leave it out.
        /// </summary>
        IEnumerable<IItemView> GetSystemDefinitions(DataStore store, IEnumerable<int> ids = null);
    }

    internal interface IKeyMatcher
    {
        bool IsCompatibleMetadata(string key, Severity2 severity);
    }

    public static class FocusConstants
    {
        /// <summary>
        /// As a public const, its text is copied into each assembly that uses it when that assembly
        /// is built, so a changed value reaches only code built again.
        /// </summary>
        public const string CompatibilityKey = "FocusCompatibilityV3_1_13";
    }

    internal interface INameCheck
    {
        bool DllExists(string name);
    }

    internal interface IItemFinder
    {
        IBinaryPayload LoadFileData(string path);
    }

    internal interface IItemSearcher
    {
        OptionalValue<IBinaryPayload> GetItem(DataStore store, int id);
    }

    internal interface IStringSource
    {
        string ItemName { get; }
        AppHost.MetadataEntry CreateMetadataItem(AcousticModel model);
    }

    internal interface IResettable
    {
        void ShowMessage();
    }

    internal interface IGroupMerger
    {
        string CompatibilityKey { get; }
        IEnumerable<string> RequiredMetadataKeys { get; }
        AppHost.MetadataEntry CreateCompatibilityEntry(IEnumerable<AppHost.MetadataEntry> items);
    }

    internal interface IPrepare
    {
        void RunImport();
    }

    internal interface IRecordWriter
    {
        ProjectFile BuildImportItem(IBinaryPayload payload);
    }

    internal interface IIdentified
    {
        string CustomizationName { get; }
        AppHost.MetadataEntry CheckLicense(AcousticModel model);
    }

    internal interface IBinaryPayload
    {
        byte[] Bytes { get; }
        string FileName { get; }
        string Hash { get; }
    }

    internal interface IReducer
    {
        AppHost.MetadataEntry GetSoundSourceTypeItem(AcousticModel model);
    }

    internal interface IStringEnumerator
    {
        IEnumerable<string> GetSoundSourceTypes(AcousticModel model);
    }

    public interface IFinishable
    {
        void RunAll();
    }

    internal interface IFilterInfo
    {
        IEnumerable<string> Dependencies { get; }
        string FlagName { get; }
        bool ComputeFlag(ProjectFile file);
    }

    internal interface IPayloadConverter
    {
        IPersistable Create(byte[] data);
    }

    internal interface IFactory
    {
        ReportDocument CreateDocument();
    }

    /// <summary>
    /// Adds Write to the report cell contract; ICellFactory creates one for a given row and column
    /// of a TableModel.
    /// </summary>
    internal interface ICellWriter : S4.Plugin.Report.ICell
    {
        void Write();
    }

    internal interface ICellFactory
    {
        ICellWriter CreateCell(int row, int column, TableModel table);
    }

    internal interface ITableBuilder
    {
        ReportSection CreateReport(IBatch batch);
    }

    public interface ITableProvider
    {
        ReportSection CreateReport(FilterCache cache, IVisibilityState visibility);
    }

    /// <summary>
    /// Adds Configure and GetTable to the report table contract; ITableFactory creates one with a
    /// given number of rows and columns.
    /// </summary>
    internal interface ITableWriterCell : S4.Plugin.Report.ITable
    {
        void Configure();
        TableModel GetTable();
    }

    internal interface ITableFactory
    {
        ITableWriterCell CreateTable(int rows, int columns);
    }

    /// <summary>
    /// A read-only view made of thirteen getters and no methods.
    /// </summary>
    internal interface IEntryInfo
    {
        string Name { get; }
        string Label { get; }
        Point3D Point { get; }
        double Value { get; }
        List<Point3D> Points { get; }
        double Weight { get; }
        string Unit { get; }
        string Group { get; }
        string Tag { get; }
        IEnumerable<string> Names { get; }
        IEnumerable<string> Labels { get; }
        IEnumerable<int> Indices { get; }
        IItemSelector Owner { get; }
    }

    internal interface IElementRenderer
    {
        void UpdateAngles(IEnumerable<S4.Plugin.LineArrayElements.IElementWithAngle> elements, IToolWorkspace workspace);
    }

    /// <summary>
    /// Enumerable over S4.Plugin.LineArrayMechanics.IElement, so foreach works on it directly. Add
    /// returns an IHeaderItem, and Changed is a parameterless Action event.
    /// </summary>
    internal interface IElementCollection : IEnumerable<S4.Plugin.LineArrayMechanics.IElement>
    {
        event Action Changed;
        IHeaderItem Add(S4.Plugin.LineArrayMechanics.IElement element);
        int IndexOf2(S4.Plugin.LineArrayMechanics.IElement element);
    }

    #endregion
}
