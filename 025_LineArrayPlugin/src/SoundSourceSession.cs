/*
 * Wraps a line-array source so the host can treat it as one object that is at once a document
 * view, a clip and a keyed data holder. The constructor builds a LineArrayModel from the target,
 * locates the matching view, and subscribes to seven view events and the model's ParameterChanged
 * event. Each handler passes its argument on through this session's own event, so subscribers
 * reach view and model through one object. Most properties forward reads and writes straight to
 * the model or the view. Dispose detaches the model, removes every subscription and disposes the
 * view.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
	class SoundSourceSession : IShapeWorkspace, IAudioClip, IDocumentView, ISectionItem, IPayloadHolder, IKeyed, IDisposable, IDataPort
	{
		private readonly IDocumentView _view;
		private readonly LineArrayModel _model;
		private readonly string _name;
		private readonly string _key;
		private readonly CredentialTileBase _context;

		/// <summary>
		/// The cast throws InvalidCastException when target is not also an IWorkspaceItem. Name and
		/// key are copied once here, so Name and Key2 keep their construction-time values while
		/// Title reads the model's Description on each call.
		/// </summary>
		public SoundSourceSession(IParameterSource target, ILocator handler, ITableFactory2 primary)
		{
			_model = new LineArrayModel(target, primary);
			_view = handler.Locate((IWorkspaceItem)target);
			_name = target.Info.Title;
			_key = target.Key;

			_view.RowsAdded += OnRowsAdded;
			_view.RowsRemoved += OnRowsRemoved;
			_view.HeadersAdded += OnHeadersAdded;
			_view.HeadersRemoved += OnHeadersRemoved;
			_view.TextChanged += OnTextChanged;
			_view.ViewsAdded += OnViewsAdded;
			_view.ViewsRemoved += OnViewsRemoved;

			
			_model.ParameterChanged += OnModelParameterChanged;
		}

		public CredentialTileBase Context
		{ get { return _context; } }

		/// <summary>
		/// The model is detached first, then every handler added in the constructor is removed, so
		/// neither source calls back into this session afterwards; the view is disposed last
		/// because unsubscribing still goes through it.
		/// </summary>
		public void Dispose()
		{
			_model.Detach();

			_view.RowsAdded -= OnRowsAdded;
			_view.RowsRemoved -= OnRowsRemoved;
			_view.HeadersAdded -= OnHeadersAdded;
			_view.HeadersRemoved -= OnHeadersRemoved;
			_view.TextChanged -= OnTextChanged;
			_view.ViewsAdded -= OnViewsAdded;
			_view.ViewsRemoved -= OnViewsRemoved;
			_model.ParameterChanged -= OnModelParameterChanged;

			_view.Dispose();
		}

		/// <summary>
		/// Raised with the argument of the model's ParameterChanged event, relayed by
		/// OnModelParameterChanged.
		/// </summary>
		public event Action<string> Renamed;

		#region Identity

		/// <summary>
		/// Always reports 0 and ignores assignments; no revision is kept here.
		/// </summary>
		public int Revision
		{
			get { return 0; }
			set { }
		}

		public string Title { get { return _model.Description; } }

		public string Name
		{ get { return _name; } }

		public string Key2
		{ get { return _key; } }

		#endregion

		#region IDocumentView

		/// <summary>
		/// tvyx is an alias of Owner, which comes from the view.
		/// </summary>
		public DefaultSolver tvyx => Owner;

		public DefaultSolver Owner
		{ get { return _view.Owner; } }

		#endregion

		#region implemented IDocumentView

		public IEnumerable<IHeaderItem> Headers
		{ get { return _view.Headers; } }

		public IEnumerable<IRowItem> Rows
		{ get { return _view.Rows; } }

		public IEnumerable<IViewport> Views
		{ get { return _view.Views; } }

		public Point3D Start
		{ get { return _view.Start; } }

		public Point3D End
		{ get { return _view.End; } }

		public string Text
		{ get { return _view.Text; } set { _view.Text = value; } }

		/// <summary>
		/// nybg is an alias of Text, so setting it writes the view's text.
		/// </summary>
		public string nybg
		{ get { return Text; } set { Text = value; } }

		public IHeaderItem Header
		{ get { return _view.Header; } }

		#endregion

		#region Events raised from _view

		public event Action<IEnumerable<IHeaderItem>> HeadersAdded;

		public event Action<IEnumerable<IHeaderItem>> HeadersRemoved;

		public event Action<IEnumerable<IRowItem>> RowsAdded;

		public event Action<IEnumerable<IRowItem>> RowsRemoved;

		public event Action<IEnumerable<IViewport>> ViewsAdded;

		public event Action<IEnumerable<IViewport>> ViewsRemoved;

		public event Action<string> TextChanged;

		#endregion

		#region Forwarding implemented feature members to _view and _model

		public void Rebuild()
		{ _view.Rebuild(); }

		/// <summary>
		/// Always TiltHandling.None; the model is not consulted.
		/// </summary>
		public TiltHandling Layout
		{ get { return TiltHandling.None; } }

		/// <summary>
		/// Samples, Values and Duration expose the model's Positions, Delays and Minimum under
		/// these names.
		/// </summary>
		public List<Point3D> Samples
		{
			get { return _model.Positions; }
		}

		public List<double> Values { get { return _model.Delays; } }
		public double Duration { get { return _model.Minimum; } }

		public Point3D Source
		{
			get { return _model.Position; }
			set { _model.Position = value; }
		}

		/// <summary>
		/// These read/write properties map to differently named model members: Offset to
		/// GlobalHorizontalAngle, Index to BoxCount, Gain to OpeningAngle, IsMuted to Centered,
		/// Pitch to Spacing; Stack keeps its name.
		/// </summary>
		public double Offset
		{
			get { return _model.GlobalHorizontalAngle; }
			set { _model.GlobalHorizontalAngle = value; }
		}

		public int Index
		{
			get { return _model.BoxCount; }
			set { _model.BoxCount = value; }
		}

		public double Gain
		{
			get { return _model.OpeningAngle; }
			set { _model.OpeningAngle = value; }
		}

		public bool IsMuted
		{
			get { return _model.Centered; }
			set { _model.Centered = value; }
		}

		public int Stack
		{
			get { return _model.Stack; }
			set { _model.Stack = value; }
		}

		public double Pitch
		{
			get { return _model.Spacing; }
			set { _model.Spacing = value; }
		}

		public object Payload
		{ get { return _model.Configuration; } }

		/// <summary>
		/// xpxr is an alias of Payload, the model's Configuration.
		/// </summary>
		public object xpxr
		{ get { return Payload; } }

		/// <summary>
		/// Assign loads the model's settings from the store under id; Unassign below saves them
		/// under the same kind of id.
		/// </summary>
		public void Assign(DataStore value, string id)
		{
			_model.LoadSettings(value, id);
		}

		public void Unassign(DataStore value, string id)
		{
			_model.SaveSettings(value, id);
		}
		#endregion

		#region Local Props

		public string Value
		{ get { return _model.FilterConfiguration; } set { _model.FilterConfiguration = value; } }

		#endregion

		#region Forwarding implemented local members to _model

		/// <summary>
		/// Write and Read forward to the model's SetFilter and GetFilter; Value reads and writes
		/// FilterConfiguration directly.
		/// </summary>
		public void Write(int value, string id)
		{
			_model.SetFilter(value, id);
		}

		public string Read(int id)
		{
			return _model.GetFilter(id);
		}

		public AnnotationList Key
		{
			get { return _view.Key; }
		}
		#endregion

		#region Forwarding handlers from _view and _model

		/// <summary>
		/// Each handler hands its argument unchanged to the matching public event through
		/// EventHelper.Raise; the model's change surfaces as Renamed.
		/// </summary>
		private void OnModelParameterChanged(string pre)
		{ EventHelper.Raise(Renamed, pre); }

		private void OnViewsRemoved(IEnumerable<IViewport> vals)
		{ EventHelper.Raise(ViewsRemoved, vals); }
		private void OnViewsAdded(IEnumerable<IViewport> vals)
		{ EventHelper.Raise(ViewsAdded, vals); }
		private void OnTextChanged(string key)
		{ EventHelper.Raise(TextChanged, key); }
		private void OnHeadersRemoved(IEnumerable<IHeaderItem> vals)
		{ EventHelper.Raise(HeadersRemoved, vals); }
		private void OnHeadersAdded(IEnumerable<IHeaderItem> vals)
		{ EventHelper.Raise(HeadersAdded, vals); }
		private void OnRowsAdded(IEnumerable<IRowItem> vals)
		{ EventHelper.Raise(RowsAdded, vals); }
		private void OnRowsRemoved(IEnumerable<IRowItem> vals)
		{ EventHelper.Raise(RowsRemoved, vals); }

		#endregion
	}
}
