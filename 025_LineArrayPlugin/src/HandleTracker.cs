/*
 * Keeps an on-screen handle frame for one section item in step with that item, and supplies a
 * single ResizeDragMode for dragging it. The constructor places the handle origin and builds the
 * mode. It then subscribes to the focus Resized event, the owner's Orientation and Location
 * changes, header additions and removals, and each header anchor's Changed event; Dispose undoes
 * the same subscriptions. Location and resize changes move the handle offset and raise
 * PositionChanged. Orientation, header and anchor changes rebuild the mode list with fresh handle
 * bounds and raise ModeChanged.
 */
using BRASATRA.Focus.Model;

using System;
using System.Collections.Generic;
using System.Linq;


namespace LineArrayPlugin
{
	/// <summary>
	/// Tracks the handles of a section in the view and provides the drag mode for them.
	/// </summary>
	internal class HandleTracker : IHandlerBase, IItemMirror, IDisposable
	{
		FrameInfo IItemMirror.Surface => Origin;

		FrameInfo IItemMirror.Key => Origin;

		ParentPosition IItemMirror.ifsj => Handles;

		System.Collections.Generic.ICollection<IItemMirror> IItemMirror.ifsk => Children;

		/// <summary>
		/// Adding or removing through the interface subscribes to PositionChanged itself, so
		/// interface listeners are notified each time UpdateOrigin runs.
		/// </summary>
		event System.Action<IItemMirror> IItemMirror.qekf
		{
		    add { PositionChanged += value; }
		    remove { PositionChanged -= value; }
		}

		private readonly ISectionItem m_system;
		private readonly IExtentSource m_focus;
		private readonly IChannelIndices m_undoController;
		private readonly ISlider m_xyHitTestController;
		private readonly IStepControl m_sourceEditController;
		/// <summary>
		/// Passed to each ResizeDragMode built here, which hands it to its offset calculator.
		/// UpdateOrigin changes its placement offset in place instead of replacing it.
		/// </summary>
		private readonly ParentPosition m_handles = new ParentPosition();
		private readonly List<ITool> m_modes = new List<ITool>();
		private readonly FrameInfo m_origin = new FrameInfo();


		public HandleTracker(
			ISectionItem                    system,
			IExtentSource                   focus,
			IStepControl                    sourceEditController,
			IChannelIndices                 undoController,
			ISlider                         xyHitTestController)
		{
			this.m_undoController = undoController;
			this.m_xyHitTestController = xyHitTestController;
			this.m_system = system;
			this.m_focus = focus;
			this.m_sourceEditController = sourceEditController;

			// Running UpdateOrigin and RebuildModes once here makes Handles and Modes usable
			// before any event arrives. The events they raise have no subscribers yet.
			this.UpdateOrigin();

			this.RebuildModes();

			this.m_focus.Resized += this.UpdateOrigin;

			this.m_system.Owner.Orientation.Changed += this.RebuildModes;

			this.m_system.Owner.Location.Changed += this.UpdateOrigin;

			system.HeadersAdded += this.OnHeadersAdded;

			system.HeadersRemoved += this.OnHeadersRemoved;

			// Headers present now are subscribed here; later ones are handled in OnHeadersAdded
			// and OnHeadersRemoved.
			foreach ( IHeaderItem header in this.m_system.Headers )
			{
				((IRenderTarget)header.Anchor).Changed += this.RebuildModes;
			}
		}


		public ICollection<IItemMirror> Children
		{
			get
			{
				// Returns a new empty list on every read, so anything added to it is not kept.
				return new List<IItemMirror>();
			}
		}


		public ParentPosition Handles
		{
			get
			{
				return this.m_handles;
			}
		}


		public ICollection<ITool> Modes
		{
			get
			{
				return this.m_modes;
			}
		}


		public bool IsVisible
		{
			get
			{
				return true;
			}
		}


		public FrameInfo Origin
		{
			get
			{
				return this.m_origin;
			}
		}


		public int Depth
		{
			get
			{
				return this.m_undoController.Index01;
			}
		}


		public event Action<IItemMirror, ICollection<IItemMirror>> SelectionChanged;


		public event Action<IItemMirror, ICollection<IItemMirror>> ItemsChanged;


		public event Action<IItemMirror> PositionChanged;


		public event Action<IItemMirror> ModeChanged;


		public event Action<IItemMirror> Activated;


		public event Action<IItemMirror> Deactivated;


		public event Action<IItemMirror> Removed;


		public void Dispose()
		{
			this.m_system.Owner.Orientation.Changed -= this.RebuildModes;

			this.m_focus.Resized -= this.UpdateOrigin;

			this.m_system.HeadersAdded -= this.OnHeadersAdded;

			this.m_system.HeadersRemoved -= this.OnHeadersRemoved;

			this.m_system.Owner.Location.Changed -= this.UpdateOrigin;

			// Covers only the headers present at disposal; headers removed earlier were already
			// detached in OnHeadersRemoved.
			foreach ( IHeaderItem header in this.m_system.Headers )
			{
				((IRenderTarget)header.Anchor).Changed -= this.RebuildModes;
			}
		}


		private void UpdateOrigin()
		{
			// Maps the owner's local origin to world coordinates and then to view coordinates.
			// That point becomes the handle offset, so the handles follow both owner moves and
			// view resizes.
			Point2D originVisual = this.m_focus.Extent.Convert(this.m_system.Owner.ToWorld(IPosition.Origin()));
			this.m_handles.Placement.Offset = originVisual;

			EventHelper.Raise<IItemMirror>(this.PositionChanged, this);
		}


		/// <summary>
		/// Detaches from the removed headers' anchors before rebuilding, so later changes on those
		/// anchors no longer rebuild this tracker's modes.
		/// </summary>
		private void OnHeadersRemoved(IEnumerable<IHeaderItem> headers)
		{
			foreach ( IHeaderItem header in headers )
			{
				((IRenderTarget)header.Anchor).Changed -= this.RebuildModes;
			}

			this.RebuildModes();
		}


		private void OnHeadersAdded(IEnumerable<IHeaderItem> headers)
		{
			foreach ( IHeaderItem header in headers )
			{
				((IRenderTarget)header.Anchor).Changed += this.RebuildModes;
			}

			this.RebuildModes();
		}


		private void RebuildModes()
		{
			// The list is cleared and refilled with one new mode each time, so it holds a single
			// ResizeDragMode whose bounds reflect the current headers.
			this.m_modes.Clear();
			this.m_modes.Add(new ResizeDragMode(this.m_handles, this.GetHandleBounds(), this.m_system, this.m_focus, this.m_sourceEditController, this.m_xyHitTestController));

			EventHelper.Raise<IItemMirror>(this.ModeChanged, this);
		}


		/// <summary>
		/// Collects the start and end of every header handle and maps each through its header
		/// anchor, the owner and the view extent. It then expresses each point relative to the
		/// owner origin in view coordinates. For example, if the origin lands at view (100, 50) and
		/// the handle ends land at (90, 40) and (130, 70), the box runs from (-10, -10) to (30,
		/// 20).
		/// </summary>
		private BoundingBox2 GetHandleBounds()
		{
			List<IPosition> a = new List<IPosition>();

			foreach ( var modifiedSystem in this.m_system.Headers )
			{
				foreach ( ISurface current in modifiedSystem.Handles )
				{
					a.Add(((IRenderTarget)modifiedSystem.Anchor).ToWorld(current.Start));
					a.Add(((IRenderTarget)modifiedSystem.Anchor).ToWorld(current.End));
				}
			}

			List<Point2D> b = new List<Point2D>();

			foreach ( IPosition aimLocation in a )
			{
				var aimLocationGlobal             = this.m_system.Owner.ToWorld(aimLocation);
				var aimLocationVisual             = this.m_focus.Extent.Convert(aimLocationGlobal);
				// Subtracting the owner origin in view coordinates makes each point relative to
				// the offset that UpdateOrigin gives the handles.
				var systemLocationReferenceVisual = this.m_focus.Extent.Convert(this.m_system.Owner.ToWorld(IPosition.Origin()));
				b.Add(aimLocationVisual - systemLocationReferenceVisual);
			}

			// With no headers or no handles, the result is a zero-sized box at the origin.
			if ( b.Count == 0 )
			{
				return new BoundingBox2(Point2D.Zero(), Point2D.Zero());
			}

			// Seeded with the first point, so the box covers only the collected points; Include
			// then extends it to each of them.
			var locationsVisual = new Rectangle2(b.First(), b.First());
			foreach ( var current2 in b )
			{
				locationsVisual.Include(current2);
			}

			return new BoundingBox2(locationsVisual.Min, locationsVisual.Max);
		}
	}
}
