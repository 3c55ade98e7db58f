/*
 * Declares the enums and interface contracts used for views, editors, connections, sessions and
 * projects, with no implementation behind any of them. Most views are paired with a provider
 * interface whose single method hands out that component. Views take state through setters, many
 * of them write-only, and report user actions through events, so data goes in by assignment and
 * comes out by event. Rows and selections are identified by ulong keys, the same type as
 * SystemRecord.Key and IEntry.Key.
 */
using FocusCore;
using mcb;
using oja;
using S3.UserInterface.Controls.ListElements;
using S3.UserInterface.Controls;
using S3.UserInterface.Controls.Panes;
using BRASATRA.Focus.GUI.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace FocusCore
{
    /// <summary>
    /// The members take the implicit values None 0, Modified 1 and Locked 2, which are distinct
    /// bits. So Modified | Locked gives 3, and HasFlag(Locked) on 3 is true while HasFlag(Modified)
    /// on 2 is false.
    /// </summary>
    [Flags]
    public enum ProjectFlags
    {
        None,
        Modified,
        Locked
    }
    /// <summary>
    /// By declared order None is 0, Single 1 and Multiple 2, so None is the value of an unassigned
    /// field of this type.
    /// </summary>
    public enum SelectionMode
    {
        None,
        Single,
        Multiple
    }
    /// <summary>
    /// Entries reach ISystemSelectionView.Items inside IEntryGroup instances. The ulong Key has the
    /// same type the view reports back through SelectedKeys.
    /// </summary>
    public interface IEntry
    {
        string Label
        {
            get;
        }
        ulong Key
        {
            get;
        }
    }
    /// <summary>
    /// FilterTerms, Items, ShowEmptyMessage and IsReadOnly are write-only, so the owner must keep
    /// its own copy of what it assigned. Paging, SelectedKeys, busy, sort, expanded and change
    /// state can be read back.
    /// </summary>
    public interface ISystemSelectionView
    {
        List<string> FilterTerms
        {
            set;
        }
        int PageIndex
        {
            get;
            set;
        }
        int PageCount
        {
            get;
            set;
        }
        /// <summary>
        /// Assigning a new list is the only member here that gives the view entries; RefreshItems
        /// takes no arguments.
        /// </summary>
        IList<IEntryGroup> Items
        {
            set;
        }
        IList<ulong> SelectedKeys
        {
            get;
            set;
        }
        bool IsBusy
        {
            get;
            set;
        }
        bool ShowEmptyMessage
        {
            set;
        }
        /// <summary>
        /// It is typed as SelectionMode, so it accepts only None, Single or Multiple.
        /// </summary>
        SelectionMode SortMode
        {
            get;
            set;
        }
        bool IsReadOnly
        {
            set;
        }
        bool IsExpanded
        {
            get;
            set;
        }
        bool HasChanges
        {
            get;
            set;
        }
        /// <summary>
        /// Neither event carries data. A handler that needs the chosen items must read
        /// SelectedKeys, the only readable selection member.
        /// </summary>
        event Action SelectionCancelled
        ;
        event Action SelectionConfirmed
        ;
        void RefreshItems();
        void ClearSelection();
    }
    /// <summary>
    /// Read-only. Instances reach IMeasurementPanel.LoadItems in bulk, and the panel has its own
    /// settable Count and Unit of the same types.
    /// </summary>
    public interface IMeasuredItem
    {
        int Count
        {
            get;
        }
        mxgj Unit
        {
            get;
        }
        double Width
        {
            get;
        }
        double Height
        {
            get;
        }
    }
    /// <summary>
    /// GetContent returns object while SetContent takes ejyr, so a value read out must be cast
    /// before it can be passed back in.
    /// </summary>
    public interface IContentPanel
    {
        object GetContent();
        void SetContent(ejyr content);
        bool IsLoaded
        {
            get;
            set;
        }
        bool IsDirty
        {
            get;
            set;
        }
        bool IsVisible
        {
            get;
            set;
        }
        event Action Saved
        ;
        event Action Closed
        ;
    }
    /// <summary>
    /// Only the generic Schedule is declared to return a value, the T from func. Post and the void
    /// Schedule return nothing, so they give a caller no result.
    /// </summary>
    public interface IDispatcher
    {
        void Post(Action action);
        void Schedule(Action action);
        T Schedule<T>(Func<T> func);
        object Resolve(object value);
    }
    /// <summary>
    /// Status text arrives through StatusChanged, while Completed and Failed carry no data. Payload
    /// is read-only, so any result is read from the notifier itself rather than received with an
    /// event.
    /// </summary>
    public interface IProgressNotifier
    {
        event Action<string> StatusChanged;
        event Action Completed;
        event Action Failed;
        void Cancel();
        object Payload
        {
            get;
        }
    }
    /// <summary>
    /// One notifier is created for a whole sequence of SystemDefinitionItem values, not one per
    /// item.
    /// </summary>
    public interface IProgressFactory
    {
        IProgressNotifier CreateTracker(IEnumerable<SystemDefinitionItem> items);
    }
    /// <summary>
    /// Changed carries no data, so a listener calls GetItems again to see the contents, which come
    /// back as object and need casting.
    /// </summary>
    public interface IItemSource
    {
        event Action Changed;
        void Refresh();
        void Reset();
        IEnumerable<object> GetItems();
    }
    /// <summary>
    /// IsSearchActive is settable independently of ApplyFilter. GetResults returns untyped objects,
    /// and SearchChanged carries no data.
    /// </summary>
    public interface ISearchPanel
    {
        bool IsSearchActive
        {
            get;
            set;
        }
        event Action SearchChanged
        ;
        void ApplyFilter(string filter);
        IEnumerable<object> GetResults();
    }
    public interface IDialogHost
    {
        void ShowMessage(string message);
        void ShowDetails(object details);
        void Dismiss();
        void Clear();
    }
    /// <summary>
    /// Entries can be replaced wholesale through its setter, while Source is read-only.
    /// </summary>
    public interface IEntryCollection
    {
        IEnumerable<SystemEntry> Entries
        {
            get;
            set;
        }
        object Source
        {
            get;
        }
    }
    /// <summary>
    /// Steps are plain ints and no range is declared. PageChanged reports no step, so a handler
    /// reads Current to see where navigation is.
    /// </summary>
    public interface IPageNavigator
    {
        object Current
        {
            get;
        }
        event Action PageChanged
        ;
        void ShowStep(int step);
        void HideStep(int step);
        void Advance(int step);
        void Rewind(int step);
    }
    /// <summary>
    /// Extends IDisposable, so whoever obtains a canvas, for example through IGraphCanvasProvider,
    /// is responsible for disposing it. Every interaction event is a parameterless Action, so
    /// handlers read ZoomLevel, Offset or Snapshot for details.
    /// </summary>
    public interface IGraphCanvas : IDisposable
    {
        object Snapshot();
        double ZoomLevel
        {
            get;
            set;
        }
        double Offset
        {
            get;
            set;
        }
        event Action Clicked
        ;
        event Action DoubleClicked
        ;
        event Action Hovered
        ;
        event Action Dragged
        ;
        event Action Dropped
        ;
        event Action Resized
        ;
        event Action Scrolled
        ;
        event Action Zoomed
        ;
        event Action Focused
        ;
        event Action Blurred
        ;
        event Action Closed
        ;
    }
    public interface IDetailsProvider
    {
        IDetailsView OpenDetails();
    }
    public interface IEditorProvider
    {
        IDetailEditor GetEditor();
    }
    /// <summary>
    /// Off is 0, On 1 and Auto 2, so Off is the default value.
    /// </summary>
    public enum SwitchMode
    {
        Off,
        On,
        Auto,
    }
    /// <summary>
    /// The values rise from Lowest 0 to Highest 3, so comparing two priorities with &lt; or &gt;
    /// follows the declared order; for example, Low &lt; High is true.
    /// </summary>
    public enum Priority
    {
        Lowest,
        Low,
        High,
        Highest
    }
    /// <summary>
    /// Every property is write-only, so the editor takes values but never reports them back through
    /// these members. Activity surfaces only through the parameterless events, and Apply pushes in
    /// a single untyped value.
    /// </summary>
    public interface IItemEditor
    {
        string Title
        {
            set;
        }
        Priority Priority
        {
            set;
        }
        double Weight
        {
            set;
        }
        SwitchMode Mode
        {
            set;
        }
        event Action Saved;
        event Action Changed;
        event Action Validated;
        event Action Closed;
        void Apply(object value);
    }
    /// <summary>
    /// Adds Snapshot, the only member of this type that hands state back out.
    /// </summary>
    public interface IAdvancedItemEditor : IItemEditor
    {
        object Snapshot();
    }
    /// <summary>
    /// Adds Load, which takes an untyped value just as Apply does. It also adds a readable Caption
    /// whose CaptionChanged event, unlike the inherited events, carries a string.
    /// </summary>
    public interface IDetailEditor : IItemEditor
    {
        void Load(object value);
        string Caption
        {
            get;
            set;
        }
        event Action<string> CaptionChanged
        ;
    }
    public interface IDetailEditorProvider
    {
        IDetailEditor OpenEditor();
    }
    /// <summary>
    /// Seek takes a pair of double positions together with a pair of TimeSpan values, so callers
    /// supply both kinds in one call.
    /// </summary>
    public interface IPlaybackControl
    {
        void Play();
        void Pause();
        void Seek(double start, double end, TimeSpan startTime, TimeSpan endTime);
    }
    public interface IPlaybackProvider
    {
        IPlaybackControl GetPlayback();
    }
    /// <summary>
    /// PageSize and PageNumber are settable ints, and no base or range is declared for them.
    /// </summary>
    public interface IPagedList
    {
        int PageSize
        {
            get;
            set;
        }
        int PageNumber
        {
            get;
            set;
        }
        void NextPage();
        void PreviousPage();
    }
    public interface IPagerProvider
    {
        IPagedList GetPager();
    }
    public interface IModelBinder
    {
        void BindModel(object model);
        void UnbindModel(object model);
        void SetBusy(bool busy);
    }
    /// <summary>
    /// Clone returns object, so the caller must cast the copy. The other methods each take an
    /// untyped document.
    /// </summary>
    public interface IDocumentHandler
    {
        void Open(object document);
        void Save(object document);
        void Export(object document);
        void Import(object document);
        object Clone();
    }
    /// <summary>
    /// ValueChanged carries a double and FlagChanged a bool. SetValues passes many doubles in one
    /// call, while SetValue passes one.
    /// </summary>
    public interface IValueTracker
    {
        void SetValue(double value);
        event Action<double> ValueChanged
        ;
        event Action<bool> FlagChanged
        ;
        void SetEnabled(bool enabled);
        void SetValues(IEnumerable<double> values);
    }
    public interface IViewFactory
    {
        IPageView CreateView();
    }
    /// <summary>
    /// This is the element type that ISystemSelectionView.Items takes. It pairs a read-only name
    /// with a read-only sequence of IEntry.
    /// </summary>
    public interface IEntryGroup
    {
        string GroupName
        {
            get;
        }
        IEnumerable<IEntry> Entries
        {
            get;
        }
    }
    public enum Availability
    {
        Unavailable,
        Available
    }
    public enum DetailLevel
    {
        Low,
        Medium,
        High
    }
    public enum Orientation
    {
        Horizontal,
        Vertical
    }
    /// <summary>
    /// Primary is 0, so it is default(Category) and the value an unassigned field holds;
    /// SystemEntry stores one of these.
    /// </summary>
    public enum Category
    {
        Primary,
        Secondary,
        Tertiary,
        Quaternary,
        Quinary
    }
    public interface IValueStore
    {
        void Store(object value);
        object Fetch();
        void Rename(string name);
    }
    /// <summary>
    /// GetEditor returns the same IDetailEditor type that IEditorProvider and IDetailEditorProvider
    /// hand out. Resolve takes a Type but returns object, so its result must be cast.
    /// </summary>
    public interface IObjectRegistry
    {
        IDetailEditor GetEditor();
        object Resolve(Type type);
        IValueStore OpenStore(string name, string path);
    }
    public interface IWorkspace
    {
        void Attach(object item);
        void Detach(object item);
        void Open();
        void Close();
        object GetState();
        event Action Activated
        ;
        bool IsActive
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Rows are write-only (ulong, string) pairs, and the selection is one readable and settable
    /// ulong key. ItemSelected, ItemOpened and ItemRemoved report the affected key rather than the
    /// row.
    /// </summary>
    public interface IDetailsView
    {
        IList<Tuple<ulong, string>> Entries
        {
            set;
        }
        ulong SelectedKey
        {
            get;
            set;
        }
        DetailLevel Level
        {
            get;
            set;
        }
        bool IsExpanded
        {
            get;
            set;
        }
        object GetHeader();
        event Action<ulong> ItemSelected
        ;
        event Action<ulong> ItemOpened
        ;
        event Action<DetailLevel> LevelChanged
        ;
        event Action Refreshed
        ;
        event Action<ulong> ItemRemoved
        ;
        event Action Cleared
        ;
        event Action<string> LabelChanged
        ;
    }
    /// <summary>
    /// Each Is flag can be both read and set. Request events exist for save, undo, redo and clear,
    /// but command methods exist for save, undo, redo, cut, copy and paste, so the two sets do not
    /// line up one to one.
    /// </summary>
    public interface IEditToolbar
    {
        bool IsSaveEnabled
        {
            get;
            set;
        }
        bool IsUndoEnabled
        {
            get;
            set;
        }
        bool IsRedoEnabled
        {
            get;
            set;
        }
        bool IsCutEnabled
        {
            get;
            set;
        }
        bool IsCopyEnabled
        {
            get;
            set;
        }
        bool IsPasteEnabled
        {
            get;
            set;
        }
        bool IsDeleteEnabled
        {
            get;
            set;
        }
        bool IsSelectAllEnabled
        {
            get;
            set;
        }
        bool IsZoomEnabled
        {
            get;
            set;
        }
        bool IsGridVisible
        {
            get;
            set;
        }
        bool IsRulerVisible
        {
            get;
            set;
        }
        bool IsToolsVisible
        {
            get;
            set;
        }
        bool IsStatusVisible
        {
            get;
            set;
        }
        void Save();
        void Undo();
        void Redo();
        void Cut();
        void Copy();
        void Paste();
         event Action SaveRequested
        ;
         event Action UndoRequested
        ;
         event Action RedoRequested
        ;
         event Action ClearRequested
        ;
    }
    /// <summary>
    /// Selection can be driven per row with SelectRow and a SystemRecord, per key with Select or
    /// SetChecked, or in bulk with SelectMany. IsBusy, IsLocked, FocusKey, Dimensions and the six
    /// columns are all write-only.
    /// </summary>
    public interface IGridView
    {
        bool IsBusy
        {
            set;
        }
        void SelectRow(SystemRecord record, bool selected);
        void Select(ulong key);
        void ClearSelection();
        void SelectMany(IEnumerable<ulong> keys);
        bool IsLocked
        {
            set;
        }
        ulong FocusKey
        {
            set;
        }
        void SetChecked(ulong key, bool isChecked);
        Tuple<int, int> Dimensions
        {
            set;
        }
        rgmm Column1
        {
            set;
        }
        rgmm Column2
        {
            set;
        }
        rgmm Column3
        {
            set;
        }
        rgmm Column4
        {
            set;
        }
        rgmm Column5
        {
            set;
        }
        rgmm Column6
        {
            set;
        }
        /// <summary>
        /// Both row events report a ulong key, the same type that Select and SystemRecord.Key use.
        /// </summary>
        event Action<ulong> RowActivated
        ;
        event Action<ulong> RowSelected
        ;
    }
    public interface ITreeView
    {
        IEnumerable<object> GetChildren();
        bool IsExpanded
        {
            get;
            set;
        }
        bool IsSelectable
        {
            get;
            set;
        }
        bool IsVisible
        {
            get;
            set;
        }
        event Action NodeExpanded
        ;
        event Action NodeCollapsed
        ;
    }
    /// <summary>
    /// Snapshot returns object and Apply takes object, so a captured state has the type Apply
    /// accepts. IsLocked is write-only.
    /// </summary>
    public interface IStateHolder
    {
        void Apply(object state);
        object Snapshot();
        bool IsLocked
        {
            set;
        }
    }
    /// <summary>
    /// PageChanged carries an int and Refreshed carries nothing. Titles is write-only, and Build
    /// returns its result as object.
    /// </summary>
    public interface IPageView
    {
        IEnumerable<string> Titles
        {
            set;
        }
        int PageCount
        {
            get;
            set;
        }
        event Action<int> PageChanged
        ;
        event Action Refreshed
        ;
        brix Navigator
        {
            get;
        }
        object Build();
    }
    /// <summary>
    /// Title can be changed through its setter or through SetTitle, and Scale through its setter or
    /// through SetScale. TitleChanged carries a string, and LoadItems takes IMeasuredItem values
    /// whose Count and Unit match this panel's member types.
    /// </summary>
    public interface IMeasurementPanel
    {
        event Action<string> TitleChanged
        ;
        void SetTitle(string title);
        string Title
        {
            get;
            set;
        }
        int Count
        {
            get;
            set;
        }
        mxgj Unit
        {
            get;
            set;
        }
        double Scale
        {
            get;
            set;
        }
        Orientation Orientation
        {
            get;
            set;
        }
        int Columns
        {
            get;
            set;
        }
        double MinValue
        {
            get;
            set;
        }
        double MaxValue
        {
            get;
            set;
        }
        double Step
        {
            get;
            set;
        }
        void SetScale(double scale);
        void LoadItems(IEnumerable<IMeasuredItem> items);
        void Reset();
        void SetVisible(bool visible);
        void SetContext(object context);
    }
    public interface IDrawingSurface
    {
        void Begin();
        void End();
        void SetZoom(double zoom);
        int Depth
        {
            get;
        }
        void DrawRect(double x, double y, double width, double height);
        void Render(object content);
        object Capture();
    }
    public interface IBatchLoader
    {
        void LoadObjects(IEnumerable<object> objects);
        void LoadIndices(IEnumerable<int> indices);
        object Current();
    }
    public interface IDataSource
    {
        IEnumerable<object> GetAll();
        event Action Opened
        ;
        event Action Updated
        ;
        event Action ClosedSource
        ;
    }
    /// <summary>
    /// Draw takes the same mxgi kind that Origin, Target and Anchor expose, along with a bitmap, a
    /// scale and a size as doubles.
    /// </summary>
    public interface IImageRenderer
    {
        mxgi Origin
        {
            get;
        }
        mxgi Target
        {
            get;
        }
        bool IsReady
        {
            get;
        }
        Bitmap Snapshot
        {
            get;
        }
        double Width
        {
            get;
        }
        double Height
        {
            get;
        }
        mxgi Anchor
        {
            get;
        }
        void Draw(Bitmap bitmap, double scale, double width, double height, mxgi origin, mxgi target, mxgi anchor);
    }
    /// <summary>
    /// Disconnected is 0 and therefore the default state.
    /// </summary>
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
    }
    /// <summary>
    /// Extends IDisposable, so the holder of a connection is responsible for disposing it. State is
    /// exposed twice: as IObservable&lt;bool&gt; streams for connected, ready, busy, error, closed
    /// and valid, and as events such as StateChanged, which carries a ConnectionState. Every
    /// numeric setting, buffer size included, is a double.
    /// </summary>
    public interface IConnection : IDisposable
    {
        void Connect(string address);
        void SetTimeout(double timeout);
        void SetRetryDelay(double delay);
        void SetPollRate(double rate);
        void SetBufferSize(double size);
        void SetState(ConnectionState state);
        void Send(string message);
        void Receive(string message);
        void Open();
        void Close();
        void Reset();
        void Flush();
        IObservable<bool> ConnectedChanges
        {
            get;
        }
        IObservable<bool> ReadyChanges
        {
            get;
        }
        IObservable<bool> BusyChanges
        {
            get;
        }
        IObservable<bool> ErrorChanges
        {
            get;
        }
        IObservable<bool> ClosedChanges
        {
            get;
        }
        IObservable<bool> ValidChanges
        {
            get;
        }
         event Action<ConnectionState> StateChanged
        ;
         event Action<string> MessageReceived
        ;
         event Action Opened
        ;
         event Action<double> LatencyChanged
        ;
         event Action<double> ThroughputChanged
        ;
         event Action<double> ProgressChanged
        ;
         event Action<double> TimeoutChanged
        ;
    }
    /// <summary>
    /// Each added setting (speed, gain, offset and scale) has a setter method, an
    /// IObservable&lt;bool&gt; stream and an Action&lt;double&gt; event.
    /// </summary>
    public interface IAdvancedConnection : IConnection, IDisposable
    {
        IObservable<bool> SpeedChanges
        {
            get;
        }
        IObservable<bool> GainChanges
        {
            get;
        }
        IObservable<bool> OffsetChanges
        {
            get;
        }
        IObservable<bool> ScaleChanges
        {
            get;
        }
        void SetSpeed(double speed);
        void SetGain(double gain);
        void SetOffset(double offset);
        void SetScale(double scale);
         event Action<double> SpeedChanged
        ;
         event Action<double> GainChanged
        ;
         event Action<double> OffsetChanged
        ;
         event Action<double> ScaleChanged
        ;
    }
    /// <summary>
    /// Rate and limit each have a setter and an Action&lt;double&gt; event, but unlike
    /// IAdvancedConnection they have no observable stream.
    /// </summary>
    public interface IRateConnection : IConnection, IDisposable
    {
        void SetRate(double rate);
        void SetLimit(double limit);
         event Action<double> RateChanged
        ;
         event Action<double> LimitChanged
        ;
    }
    public interface IAdvancedConnectionProvider
    {
        IAdvancedConnection GetAdvancedConnection();
    }
    public interface IRateConnectionProvider
    {
        IRateConnection GetRateConnection();
    }
    /// <summary>
    /// Extends IDisposable. Connections can be added one at a time or in bulk but removed only one
    /// at a time. Progressed carries a double, the same type that SetProgress takes.
    /// </summary>
    public interface ISessionManager : IDisposable
    {
        event Action Started
        ;
        event Action Stopped
        ;
        event Action Paused
        ;
        event Action Resumed
        ;
        event Action<double> Progressed
        ;
        void Start();
        void Stop();
        void AddConnection(IConnection connection);
        void RemoveConnection(IConnection connection);
        void AddConnections(IEnumerable<IConnection> connections);
        void Pause();
        void Resume();
        void SetProgress(double progress);
    }
    public interface ISessionManagerProvider
    {
        ISessionManager GetSessionManager();
    }
    /// <summary>
    /// Send takes many strings, Post one string and Deliver an untyped object. Receive returns
    /// object, so callers cast what they read.
    /// </summary>
    public interface IMessageChannel
    {
        event Action<string> MessageSent
        ;
        void Send(IEnumerable<string> messages);
        void Post(string message);
        void Deliver(object message);
        void Flush();
        void Clear();
        object Receive();
    }
    public interface IMessageChannelProvider
    {
        IMessageChannel GetChannel();
    }
    /// <summary>
    /// X and Y are settable doubles. Moved, Resized and Rotated carry no data, so handlers must
    /// read the values they need back from this control.
    /// </summary>
    public interface IPositionControl
    {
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
        bool IsLocked
        {
            get;
            set;
        }
        event Action Moved
        ;
        event Action Resized
        ;
        event Action Rotated
        ;
        void Reset();
        void Commit();
    }
    public interface IPositionControlProvider
    {
        IPositionControl GetPositionControl();
    }
    public interface INameList
    {
        string Name
        {
            get;
            set;
        }
        int Count
        {
            get;
            set;
        }
        event Action Changed
        ;
        void SetItems(IEnumerable<string> items);
        object GetSelection();
    }
    public interface INameListProvider
    {
        INameList GetNameList();
    }
    public interface IHandleProvider
    {
        IHandle GetHandle();
    }
    public interface IHandle
    {
        object Resolve();
    }
    public interface IFlowProvider
    {
        IFlow GetFlow();
    }
    public interface IScalable
    {
        double Scale
        {
            get;
            set;
        }
        event Action Resized
        ;
    }
    /// <summary>
    /// Value is a double while Total is an int. Show and Hide each take an untyped item.
    /// </summary>
    public interface ICounterPanel
    {
        double Value
        {
            get;
            set;
        }
        int Total
        {
            get;
            set;
        }
        event Action Opened
        ;
        event Action Closed
        ;
        event Action Changed
        ;
        event Action ResetRequested
        ;
        void Refresh();
        void Show(object item);
        void Hide(object item);
        void Clear();
    }
    /// <summary>
    /// Advance and Rewind take untyped step objects, unlike IPageNavigator, whose steps are ints.
    /// </summary>
    public interface IFlow
    {
        void Start();
        void Advance(object step);
        void Rewind(object step);
        void Stop();
        event Action Entered
        ;
        event Action Exited
        ;
    }
    public interface IToggleable
    {
        bool IsOn
        {
            get;
            set;
        }
         event Action Toggled
        ;
    }
    /// <summary>
    /// Like the other provider interfaces, each has one parameterless getter and no lifetime
    /// member, so nothing here says whether repeated calls return the same instance.
    /// </summary>
    public interface IAdvancedItemEditorProvider
    {
        IAdvancedItemEditor GetAdvancedEditor();
    }
    public interface IPreviewProvider
    {
        sui.jjnx GetPreview();
    }
    public interface IWorkspaceProvider
    {
        IWorkspace GetWorkspace();
    }
    public interface IEntryCollectionProvider
    {
        IEntryCollection GetEntries();
    }
    public interface IPageNavigatorProvider
    {
        IPageNavigator GetNavigator();
    }
    public interface ISelectSystemDefinitionViewProvider
    {
        ISelectSystemDefinitionView GetSelectSystemDefinitionView();
    }
    public interface ISystemSelectionViewProvider
    {
        ISystemSelectionView GetSystemSelectionView();
    }
    public interface ISearchPanelProvider
    {
        ISearchPanel GetSearchPanel();
    }
    public interface IManageSystemDefinitionsViewProvider
    {
        IManageSystemDefinitionsView GetManageSystemDefinitionsView();
    }
    public interface IGraphCanvasProvider
    {
        IGraphCanvas GetGraphCanvas();
    }
    public interface IEditToolbarProvider
    {
        IEditToolbar GetEditToolbar();
    }
    public interface IChangeSystemViewProvider
    {
        IChangeSystemView GetChangeSystemView();
    }
    public interface IMeasurementPanelProvider
    {
        IMeasurementPanel GetMeasurementPanel();
    }
    /// <summary>
    /// Load takes a whole IProject, while Register pairs an int id with a name.
    /// </summary>
    public interface IProjectLoader
    {
        void Load(IProject project);
        void Register(int id, string name);
        object Snapshot();
    }
    public interface IProjectNode
    {
        string Title
        {
            get;
        }
        string Description
        {
            get;
        }
        IList<nsvd> Sections
        {
            get;
        }
    }
    /// <summary>
    /// Extends IDisposable, so whoever holds a document is responsible for disposing it. FilePath
    /// is read-only while Name can be set.
    /// </summary>
    public interface IProjectDocument : IDisposable
    {
        string FilePath
        {
            get;
        }
        IList<IProjectNode> Nodes
        {
            get;
        }
        string Name
        {
            get;
            set;
        }
        event Action Saved
        ;
    }
    /// <summary>
    /// StatusChanged carries ProjectFlags, so one event can report Modified and Locked together as
    /// the value 3.
    /// </summary>
    public interface IProject
    {
        IList<IProjectItem> Items
        {
            get;
        }
        string ProjectName
        {
            get;
            set;
        }
        IList<IProjectDocument> Documents
        {
            get;
        }
        event Action<ProjectFlags> StatusChanged
        ;
    }
    /// <summary>
    /// Key here is a string, unlike the ulong keys used for entries, records and grid rows.
    /// </summary>
    public interface IProjectItem
    {
        string Key
        {
            get;
        }
        string Label
        {
            get;
        }
    }
}
