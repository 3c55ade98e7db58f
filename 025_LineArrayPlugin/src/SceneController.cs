/*
 * Presents one workspace item as a sectioned view. It keeps header items for array geometries,
 * array elements and connected source assignments, splay-angle rows for elements, and viewports,
 * and raises add and remove events as the document collections and the row source change. A
 * DefaultSolver holds position and orientation: pose-record changes are pushed into it with its
 * handlers detached, while solver changes are written back to the item and recorded in
 * _pendingChange. A 20 ms Windows Forms timer then sends at most one _item.Update per tick for
 * that pending change. The constructor registers the instance as _item.Controller only after every
 * subscription and the first solver sync are done.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.Model;
using S4.SoundSources.DllInterfaceTypes;

namespace LineArrayPlugin
{
	internal class SceneController : IDocumentView, ISectionItem, IPayloadHolder, IKeyed, IDisposable
	{
		/// <summary>
		/// Flushes _pendingChange on each tick; it is set to null by Dispose.
		/// </summary>
		private System.Windows.Forms.Timer _refreshTimer;
		private DefaultSolver _solver;
		private string _lastLabel;
		private readonly IWorkspaceItem _item;
		private readonly ObservableCollection<ArrayElement> _elements;
		private readonly Dictionary<ArrayElement, IHeaderItem> _elementHeaders;
		/// <summary>
		/// Warning after a position change, Error after an orientation change, Normal once flushed;
		/// an orientation change before the next tick overwrites a position Warning, so that tick
		/// sends only the Label|Group update.
		/// </summary>
		private Severity3 _pendingChange;
		/// <summary>
		/// The element equal to _item.Context when it was added; it gets a view in _header but no
		/// splay row.
		/// </summary>
		private ArrayElement _currentElement;
		private IHeaderItem _header;
		private readonly ObservableCollection<PoseRecord> _poses;
		/// <summary>
		/// Ordered by KeyComparer; this order decides which row each view receives as Body in
		/// RelinkBodies.
		/// </summary>
		private readonly SortedDictionary<ArrayElement, AcousticComponentViewModel> _componentViews;
		/// <summary>
		/// True when the item has mouse handles or is a LinearArraySource; then no splay rows are
		/// built and _header stays null.
		/// </summary>
		private readonly bool _suppressSplayRows;
		/// <summary>
		/// Absent for the context element and for every element while _suppressSplayRows is true.
		/// </summary>
		private readonly Dictionary<ArrayElement, IRowItem> _splayRows;
		/// <summary>
		/// Its ItemsAdded and ItemsRemoved are passed on unchanged as RowsAdded and RowsRemoved.
		/// </summary>
		private readonly ConnectorGroup<IRowItem, HashSet<IRowItem>> _rows;
		/// <summary>
		/// Holds geometry placeholders, element views and source-assignment headers together in one
		/// set.
		/// </summary>
		private readonly HashSet<IHeaderItem> _headers;
		private readonly IRowSource _rowSource;
		/// <summary>
		/// Filled only from the row source, so it stays empty when the item has no mouse handles.
		/// </summary>
		private readonly HashSet<IViewport> _views;
		/// <summary>
		/// Backing delegates for the events declared below.
		/// </summary>
		private Action<IEnumerable<IHeaderItem>> _headersAdded;
		private Action<IEnumerable<IHeaderItem>> _headersRemoved;
		private Action<IEnumerable<IRowItem>> _rowsAdded;
		private Action<IEnumerable<IRowItem>> _rowsRemoved;
		private Action<string> _textChanged;
		private Action<IEnumerable<IViewport>> _viewsAdded;
		private Action<IEnumerable<IViewport>> _viewsRemoved;

		public SceneController(IWorkspaceItem item, IConnector3 connector)
		{
			_elementHeaders = new Dictionary<ArrayElement, IHeaderItem>();
			_componentViews = new SortedDictionary<ArrayElement, AcousticComponentViewModel>(new KeyComparer());
			_splayRows = new Dictionary<ArrayElement, IRowItem>();
			_rows = new ConnectorGroup<IRowItem, HashSet<IRowItem>>();
			_headers = new HashSet<IHeaderItem>();
			_solver = new DefaultSolver();
			_views = new HashSet<IViewport>();
			
			_rows.ItemsAdded += OnRowsAdded;
			_rows.ItemsRemoved += OnRowsRemoved;
			
			// A non-null mouse both suppresses splay rows and, further down, connects the row
			// source.
			IMouseHandles mouse = item.Mouse;
			if (mouse != null)
			{
				_suppressSplayRows = true;
			}
			if (item is LinearArraySource)
			{
				_suppressSplayRows = true;
			}
			_item = item;
			_lastLabel = item.Label;
			// Geometry placeholders are added only here; no HeadersAdded event is raised for them.
			foreach (ArrayGeometry geometry in _item.Host.Document.GetCollection<ArrayGeometry>().GetItems())
			{
				_headers.Add(new AcousticPlaceholderViewModel(geometry as AcousticComponent));
			}
			_poses = _item.Host.Document.GetCollection<PoseRecord>();
			_elements = _item.Host.Document.GetCollection<ArrayElement>();
			
			// Existing elements are added before subscribing to ItemsAdded, so none is processed
			// twice; no outside handler can be attached yet, so the HeadersAdded raised here
			// reaches nobody.
			AddElements(_elements.GetItems());
			_elements.GetItems();
			_elements.ItemsAdded += OnElementsAdded;
			_elements.ItemsRemoved += OnElementsRemoved;
			_poses.ItemsChanged += OnPosesChanged;
			
			_poses.GetItems();
			if (mouse != null)
			{
				_rowSource = connector.Connect(mouse);
				_headers.UnionWith(_rowSource.Items.Select<SourceAssignment, IHeaderItem>(link => link.Header));
				_views.UnionWith(_rowSource.Items.Select<SourceAssignment, IToggleViewport>(link => link.Source));
				_rowSource.Added += OnSourcesAdded;
				_rowSource.Removed += OnSourcesRemoved;
			}
			
			// Handlers are attached before UpdateSolver, which detaches and reattaches them, so
			// the initial sync from the first pose record does not write back to the item.
			AttachPositionHandler();
			AttachOrientationHandler();
			SubscribeItemUpdates();
			UpdateSolver(true, true);
			
			// Interval is in milliseconds, which caps item updates from solver changes at about 50
			// per second.
			_refreshTimer = new Timer()
			{
				Interval = 20
			};
			_refreshTimer.Tick += OnRefreshTimerTick;
			_refreshTimer.Start();
			// Set last, once every subscription and the first solver sync are in place.
			_item.Controller = this;
		}
    
		public DefaultSolver tvyx => Owner;

		public DefaultSolver Owner
		{
			get
			{
				return _solver;
			}
		}

		public IEnumerable<IHeaderItem> Headers
		{
			get
			{
				return _headers;
			}
		}

		public object Payload
		{
			get
			{
				return _item.Payload;
			}
		}

		/// <summary>
		/// Adds and removes use a compare-exchange loop that retries until no other thread has
		/// replaced the delegate between the read and the swap; the other events below work the
		/// same way.
		/// </summary>
		public event Action<IEnumerable<IHeaderItem>> HeadersAdded
		{
			add
			{
				Action<IEnumerable<IHeaderItem>> action = _headersAdded;
				Action<IEnumerable<IHeaderItem>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IHeaderItem>> value2 = (Action<IEnumerable<IHeaderItem>>)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _headersAdded, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<IEnumerable<IHeaderItem>> action = _headersAdded;
				Action<IEnumerable<IHeaderItem>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IHeaderItem>> value2 = (Action<IEnumerable<IHeaderItem>>)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _headersAdded, value2, action2);
				}
				while (action != action2);
			}
		}

		public event Action<IEnumerable<IHeaderItem>> HeadersRemoved
		{
			add
			{
				Action<IEnumerable<IHeaderItem>> action = _headersRemoved;
				Action<IEnumerable<IHeaderItem>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IHeaderItem>> value2 = (Action<IEnumerable<IHeaderItem>>)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _headersRemoved, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<IEnumerable<IHeaderItem>> action = _headersRemoved;
				Action<IEnumerable<IHeaderItem>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IHeaderItem>> value2 = (Action<IEnumerable<IHeaderItem>>)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _headersRemoved, value2, action2);
				}
				while (action != action2);
			}
		}

		public IEnumerable<IRowItem> Rows
		{
			get
			{
				return _rows;
			}
		}

		public event Action<IEnumerable<IRowItem>> RowsAdded
		{
			add
			{
				Action<IEnumerable<IRowItem>> action = _rowsAdded;
				Action<IEnumerable<IRowItem>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IRowItem>> value2 = (Action<IEnumerable<IRowItem>>)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _rowsAdded, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<IEnumerable<IRowItem>> action = _rowsAdded;
				Action<IEnumerable<IRowItem>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IRowItem>> value2 = (Action<IEnumerable<IRowItem>>)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _rowsAdded, value2, action2);
				}
				while (action != action2);
			}
		}

		public event Action<IEnumerable<IRowItem>> RowsRemoved
		{
			add
			{
				Action<IEnumerable<IRowItem>> action = _rowsRemoved;
				Action<IEnumerable<IRowItem>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IRowItem>> value2 = (Action<IEnumerable<IRowItem>>)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _rowsRemoved, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<IEnumerable<IRowItem>> action = _rowsRemoved;
				Action<IEnumerable<IRowItem>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IRowItem>> value2 = (Action<IEnumerable<IRowItem>>)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _rowsRemoved, value2, action2);
				}
				while (action != action2);
			}
		}

		public event Action<string> TextChanged
		{
			add
			{
				Action<string> action = _textChanged;
				Action<string> action2;
				do
				{
					action2 = action;
					Action<string> value2 = (Action<string>)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _textChanged, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<string> action = _textChanged;
				Action<string> action2;
				do
				{
					action2 = action;
					Action<string> value2 = (Action<string>)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _textChanged, value2, action2);
				}
				while (action != action2);
			}
		}

		/// <summary>
		/// Setting the label does not raise TextChanged directly; that happens only when the item
		/// later reports a Style update.
		/// </summary>
		public string Text
		{
			get
			{
				return _item.Label;
			}
			set
			{
				_item.Label = value;
			}
		}

		/// <summary>
		/// Passes itself as sender with the FromGUI stage, unlike the timer, which sends null with
		/// the Drag stage.
		/// </summary>
		public void Rebuild()
		{
			_item.Update(this, ChangeFlags.Size | ChangeFlags.Rotation, ProjectChangedStage.FromGUI);
			_item.Reset();
		}

		public IEnumerable<IViewport> Views
		{
			get
			{
				return _views;
			}
		}

		public event Action<IEnumerable<IViewport>> ViewsAdded
		{
			add
			{
				Action<IEnumerable<IViewport>> action = _viewsAdded;
				Action<IEnumerable<IViewport>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IViewport>> value2 = (Action<IEnumerable<IViewport>>)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _viewsAdded, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<IEnumerable<IViewport>> action = _viewsAdded;
				Action<IEnumerable<IViewport>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IViewport>> value2 = (Action<IEnumerable<IViewport>>)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _viewsAdded, value2, action2);
				}
				while (action != action2);
			}
		}

		public event Action<IEnumerable<IViewport>> ViewsRemoved
		{
			add
			{
				Action<IEnumerable<IViewport>> action = _viewsRemoved;
				Action<IEnumerable<IViewport>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IViewport>> value2 = (Action<IEnumerable<IViewport>>)Delegate.Combine(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _viewsRemoved, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action<IEnumerable<IViewport>> action = _viewsRemoved;
				Action<IEnumerable<IViewport>> action2;
				do
				{
					action2 = action;
					Action<IEnumerable<IViewport>> value2 = (Action<IEnumerable<IViewport>>)Delegate.Remove(action2, value);
					action = System.Threading.Interlocked.CompareExchange(ref _viewsRemoved, value2, action2);
				}
				while (action != action2);
			}
		}

		public string Title
		{
			get
			{
				return _item.Info.Title;
			}
		}

		public IHeaderItem Header
		{
			get
			{
				return _header;
			}
		}

		/// <summary>
		/// None only for an ExternalSoundSource of Linearray kind that is not yet ready; every
		/// other case returns Free.
		/// </summary>
		public TiltHandling Layout
		{
			get
			{
				if (IsLineArraySource() && !_item.IsReady)
				{
					return TiltHandling.None;
				}
				return TiltHandling.Free;
			}
		}

		private bool IsLineArraySource()
		{
			return _item is ExternalSoundSource && _item.Info.Kind == SystemDefinitionType.Linearray;
		}

		/// <summary>
		/// Stops and releases the timer after unsubscribing from the item, the element and pose
		/// collections and, when connected, the row source.
		/// </summary>
		public void Dispose()
		{
			_item.Updated2 -= OnItemUpdated;
			_elements.ItemsAdded -= OnElementsAdded;
			_elements.ItemsRemoved -= OnElementsRemoved;
			_poses.ItemsChanged -= OnPosesChanged;
			if (_rowSource != null)
			{
				_rowSource.Added -= OnSourcesAdded;
				_rowSource.Removed -= OnSourcesRemoved;
			}
			_refreshTimer.Stop();
			_refreshTimer.Tick -= OnRefreshTimerTick;
			_refreshTimer.Dispose();
			_refreshTimer = null;
		}

		/// <summary>
		/// Fixed unit points that do not depend on the item.
		/// </summary>
		public Point3D Start
		{
			get
			{
				return new Point3D(1d, 0d, 0d);
			}
		}

		public Point3D End
		{
			get
			{
				return new Point3D(0d, 0d, 1d);
			}
		}

		public AnnotationList Key
		{
			get
			{
				return _item.Content;
			}
		}

		private void SubscribeItemUpdates()
		{
			_item.Updated2 += OnItemUpdated;
		}

		/// <summary>
		/// Flags must equal Style exactly, so a combined value such as Style|Size is ignored;
		/// comparing with _lastLabel keeps an unchanged label from raising TextChanged.
		/// </summary>
		private void OnItemUpdated(object sender, ChangeEventArgs args)
		{
			if (args.Flags != ChangeFlags.Style || _item.Label == _lastLabel)
			{
				return;
			}
			_lastLabel = _item.Label;
			EventHelper.Raise(_textChanged, _lastLabel);
		}

		private void AttachPositionHandler()
		{
			_solver.Position.Changed += OnPositionChanged;
		}

		private void DetachPositionHandler()
		{
			_solver.Position.Changed -= OnPositionChanged;
		}

		private void AttachOrientationHandler()
		{
			_solver.Orientation.Changed += OnOrientationChanged;
		}

		private void DetachOrientationHandler()
		{
			_solver.Orientation.Changed -= OnOrientationChanged;
		}

		/// <summary>
		/// Copies the solver position into the item settings and leaves the item update to the next
		/// timer tick.
		/// </summary>
		private void OnPositionChanged()
		{
			_item.Settings.X = _solver.Position.X;
			_item.Settings.Y = _solver.Position.Y;
			_item.Settings.Z = _solver.Position.Z;
			_pendingChange = Severity3.Warning;
		}

		/// <summary>
		/// Converts the solver orientation to Euler angles in radians, constrains them according to
		/// the item state, and applies them in degrees.
		/// </summary>
		private void OnOrientationChanged()
		{
			SoundSourceGeometryCalculator calculator = new SoundSourceGeometryCalculator();
			EulerAngles angles = calculator.Convert(_solver.Orientation);
			AxisVectors orientation;
			// When the item is both open and dirty, the angles pass through unchanged.
			if (_item.IsOpen && _item.IsDirty)
			{
				orientation = new AxisVectors(ToDegrees(angles.Alpha), ToDegrees(angles.Beta), ToDegrees(angles.Gamma));
			}
			else
			{
				double beta = angles.Beta;
				double alpha = angles.Alpha;
				double gamma = angles.Gamma;
				// When the item is not open, roll is removed: a roll beyond ±90° is folded into
				// beta ±90° and alpha is turned by 180°. For example, alpha 1.0, beta 0.3, gamma
				// 2.0 become alpha ≈ −2.14, beta ≈ 1.571 and gamma 0.
				if (!_item.IsOpen)
				{
					if (Math.Abs(gamma) > System.Math.PI / 2d)
					{
						if (beta > 0d)
						{
							beta = System.Math.PI / 2d;
						}
						else
						{
							beta = -1d * System.Math.PI / 2d;
						}
						alpha -= System.Math.PI;
					}
					gamma = 0d;
				}
				// When the item is not dirty, beta is forced to zero.
				if (!_item.IsDirty)
				{
					beta = 0d;
				}
				orientation = new AxisVectors(ToDegrees(alpha), ToDegrees(beta), ToDegrees(gamma));
				// If the summed change is larger than 1e-5 rad, the constrained angles are written
				// back to the solver; the handler is detached meanwhile so that Set does not call
				// this method again.
				if (Math.Abs(gamma - angles.Gamma) + Math.Abs(beta - angles.Beta) + Math.Abs(alpha - angles.Alpha) > 1E-05)
				{
					DetachOrientationHandler();
					_solver.Orientation.Set(calculator.Convert(alpha, beta, gamma));
					AttachOrientationHandler();
				}
			}
			ReduceSelectionQuality();
			_item.Mode.SetRotation(orientation);
			_pendingChange = Severity3.Error;
		}

		/// <summary>
		/// Only Best is lowered to Reduced; other quality values and items that are not
		/// IToolWorkspace are left as they are.
		/// </summary>
		private void ReduceSelectionQuality()
		{
			if (!(_item is IToolWorkspace))
			{
				return;
			}
			IToolWorkspace workspace = (IToolWorkspace)_item;
			if (workspace.Selection.Quality == Quality2.Best)
			{
				workspace.Selection.Quality = Quality2.Reduced;
			}
		}

		private static double ToDegrees(double radians)
		{
			return radians * 180d / System.Math.PI;
		}

		/// <summary>
		/// Sends at most one update per tick and then clears the flag, so a burst of drag changes
		/// within 20 ms becomes a single Update call.
		/// </summary>
		private void OnRefreshTimerTick(object sender, EventArgs e)
		{
			if (_pendingChange == Severity3.Normal)
			{
				return;
			}
			if (_pendingChange == Severity3.Warning)
			{
				_item.Update(null, ChangeFlags.Size, ProjectChangedStage.Drag);
			}
			if (_pendingChange == Severity3.Error)
			{
				_item.Update(null, ChangeFlags.Label | ChangeFlags.Group, ProjectChangedStage.Drag);
			}
			_pendingChange = Severity3.Normal;
		}

		/// <summary>
		/// The sets are updated before the events are raised, so handlers already see the reduced
		/// Headers and Views.
		/// </summary>
		private void OnSourcesRemoved(IEnumerable<SourceAssignment> removed)
		{
			_headers.ExceptWith(removed.Select<SourceAssignment, IHeaderItem>(link => link.Header));
			_views.ExceptWith(removed.Select<SourceAssignment, IToggleViewport>(link => link.Source));
			EventHelper.Raise(_headersRemoved, removed.Select<SourceAssignment, IHeaderItem>(link => link.Header));
			EventHelper.Raise(_viewsRemoved, removed.Select<SourceAssignment, IToggleViewport>(link => link.Source));
		}

		private void OnSourcesAdded(IEnumerable<SourceAssignment> added)
		{
			_headers.UnionWith(added.Select<SourceAssignment, IHeaderItem>(link => link.Header));
			_views.UnionWith(added.Select<SourceAssignment, IToggleViewport>(link => link.Source));
			EventHelper.Raise(_headersAdded, added.Select<SourceAssignment, IHeaderItem>(link => link.Header));
			EventHelper.Raise(_viewsAdded, added.Select<SourceAssignment, IToggleViewport>(link => link.Source));
		}

		private void OnElementsRemoved(IEnumerable<ArrayElement> elements)
		{
			RemoveElements(elements);
		}

		private void OnElementsAdded(IEnumerable<ArrayElement> elements)
		{
			AddElements(elements);
		}

		/// <summary>
		/// The indexers throw KeyNotFoundException for an element that was never added.
		/// </summary>
		private void RemoveElements(IEnumerable<ArrayElement> elements)
		{
			List<IHeaderItem> list = new List<IHeaderItem>();
			foreach (ArrayElement element in elements)
			{
				_headers.Remove(_elementHeaders[element]);
				list.Add(_elementHeaders[element]);
				_elementHeaders.Remove(element);
				_componentViews.Remove(element);
				if (_splayRows.ContainsKey(element))
				{
					_rows.Remove(_splayRows[element]);
					_splayRows.Remove(element);
				}
				// Removing the context element also clears _header.
				if (element == _currentElement)
				{
					_currentElement = null;
					_header = null;
				}
			}
			// After removal, the views are chained again in KeyComparer order, so the last one is
			// left with no Body.
			RelinkBodies();
			EventHelper.Raise(_headersRemoved, list);
			// Flush runs after HeadersRemoved is raised, so row removals are reported after header
			// removals.
			_rows.Flush();
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException when an element is added twice.
		/// </summary>
		private void AddElements(IEnumerable<ArrayElement> elements)
		{
			List<IHeaderItem> list = new List<IHeaderItem>();
			foreach (ArrayElement element in elements)
			{
				AcousticComponentViewModel view = new AcousticComponentViewModel(element, _suppressSplayRows);
				_elementHeaders.Add(element, view);
				_componentViews.Add(element, view);
				_headers.Add(view);
				list.Add(view);
				if (_suppressSplayRows)
				{
					continue;
				}
				// The context element becomes the section header and gets no splay row of its own.
				if (element == _item.Context)
				{
					_header = view;
					_currentElement = element;
					continue;
				}
				IRowItem row = new SplayAngleViewModel(_item.Host.Document, element, view, _item);
				_splayRows.Add(element, row);
				_rows.Add(row);
				// Attaches the new row as the Body of the view before it in KeyComparer order.
				RelinkBodies();
			}
			EventHelper.Raise(_headersAdded, list);
			// As in RemoveElements, rows are flushed only after HeadersAdded is raised.
			_rows.Flush();
		}

		/// <summary>
		/// Each view's Body is the splay row of the next view in KeyComparer order, or null where
		/// that element has no row.
		/// </summary>
		private void RelinkBodies()
		{
			// For sorted keys A, B, C with rows only for B and C, A gets B's row, B gets C's row
			// and C gets null.
			List<ArrayElement> keys = _componentViews.Keys.ToList();
			for (int i = 0; i < keys.Count; i++)
			{
				_componentViews[keys[i]].Body = i + 1 < keys.Count && _splayRows.TryGetValue(keys[i + 1], out IRowItem row) ? row : null;
			}
		}

		/// <summary>
		/// Only the property names matter; a batch without Position or Orientation still calls
		/// UpdateSolver, which then only detaches and reattaches the handlers.
		/// </summary>
		private void OnPosesChanged(IEnumerable<Tuple<PoseRecord, PropertyChangedEventArgs>> changes)
		{
			string[] array = changes.Select(change => change.Item2.PropertyName).ToArray();
			if (!array.Any())
			{
				return;
			}
			UpdateSolver(array.Contains("Position"), array.Contains("Orientation"));
		}

		/// <summary>
		/// Detaching first keeps the Set calls from triggering OnPositionChanged or
		/// OnOrientationChanged and writing the pose back to the item. First() throws
		/// InvalidOperationException when there is no pose record.
		/// </summary>
		private void UpdateSolver(bool updatePosition, bool updateOrientation)
		{
			DetachPositionHandler();
			DetachOrientationHandler();
			if (updatePosition)
			{
				_solver.Position.Set(new Placement(GeometryExtensions.ToAxisVector(_poses.GetItems().First().Position)));
			}
			if (updateOrientation)
			{
				// The stored orientation is inverted before it is set, so the solver holds the
				// inverse of the stored pose rotation.
				_solver.Orientation.Set(GeometryExtensions.InvertRotation(GeometryExtensions.FromQnqrPoints(_poses.GetItems().First().Orientation)));
			}
			AttachPositionHandler();
			AttachOrientationHandler();
		}

		/// <summary>
		/// Forwards the row group's events so that subscribers to RowsAdded and RowsRemoved see the
		/// group's batches.
		/// </summary>
		private void OnRowsAdded(IEnumerable<IRowItem> rows)
		{
			EventHelper.Raise(_rowsAdded, rows);
		}

		private void OnRowsRemoved(IEnumerable<IRowItem> rows)
		{
			EventHelper.Raise(_rowsRemoved, rows);
		}
	}
}
