/*
 * An abstract zone shape that owns a ZoneLayout of elements, tracks position, orientation and
 * radius, and turns edits into change notifications. Setting Layout rewires the layout's
 * AreaChanged and DataChanged subscriptions, so layout events come back out through
 * RaiseZoneChanged and the DataChanged event. RaiseZoneChanged is the central path: depending on
 * the flags, it updates the layout, reflows the sending element, fires ZoneChanged and calls
 * Update. Property setters report separately through NotifyChanged to HandleChanged subscribers.
 * Assign reads state from a DataStore under keys prefixed with the given key, and Unassign writes
 * the same keys back.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.ComponentModel;

using BRASATRA.Focus.Model;
using S4.Core;
using BRASATRA.Drawing;
using S4.FormatSpecs;
using S4.ObjectModel;
using S4.Report;
using S4.Plugin.SecondaryProperties;
using S4.Plugin.SystemDefinitionFilterData;

namespace LineArrayPlugin
{
	/// <summary>
	/// Subclasses supply absolute position, size-like values, per-element measurements and marker
	/// collection; this base keeps the layout, the drag handle and the notification plumbing.
	/// </summary>
	abstract class AudienceZoneBase : ShapeElement
	{
		
		protected const double DefaultStep						= 5;
		protected const double DefaultStartAngle				= 270;
		protected const double DefaultHalfOffset					= 0.5;
		protected const double DefaultStrokeRatio						= 0.5;
		protected const double DefaultOffsetRatio					= 0.5;
		protected const double DefaultLineWidth			= 2;

		/// <summary>
		/// One FrameInfo per zone, created with the object and exposed unchanged through Content.
		/// </summary>
		private readonly FrameInfo content				= new FrameInfo();
		private double x;
		private double y;
		private Angle2 orientation;
		private string label;
		private ZoneLayout layout;
		protected ZoneLayout sharedLayout;
		private PlacementOptions placement;
		private double radius;
		private IValueControl coordinates;
		private ClickHandler zoneChanged;
		private ScrollHandler dataChanged;
		/// <summary>
		/// Backing delegate for HandleChanged; NotifyChanged invokes it.
		/// </summary>
		private System.Action<ZoneChangeFlags> handleChanged;

		public override FrameInfo Content
		{
			get { return content; }
		}

		public abstract double AbsoluteX { get; protected set; }
		public abstract double AbsoluteY { get; protected set; }

		public abstract double Distance { get; set; }

		public abstract double Spread { get; set; }

		public abstract double Weight { get; set; }

		public abstract double Length { get; set; }

		public abstract double Tilt { get; set; }

		public abstract double Offset { get; set; }

		public abstract double Scale { get; set; }

		public abstract double Opacity { get; set; }

		protected abstract Segment[] AxisSettings { get; }

		public abstract string ZoneTypeName();

		protected abstract void ReadSpecificSettings(DataStore store, string key);

		public abstract double MeasureLeft(IElement2 element);

		public abstract double MeasureTop(IElement2 element);

		public abstract double MeasureRight(IElement2 element);

		public abstract double MeasureBottom(IElement2 element);

		public abstract double MeasureWidth(IElement2 element);

		public abstract double MeasureHeight(IElement2 element);

		public abstract double MeasureArea(IElement2 element);

		public abstract double MeasureDistance(IElement2 element);

		public abstract double MeasureAngle(IElement2 element);

		public abstract double MeasureWeight(IElement2 element);

		public abstract double MeasureRatio(IElement2 element);

		public abstract double MeasureMinimum(IElement2 element);

		public abstract ICollection<EdgeLoop> CollectMarkers(IElement2 element);

		/// <summary>
		/// Layout must be assigned before InitializeDefaults, which calls Layout.Reset. Size reads
		/// Radius, which is still 0 here, so the first layout is built with 0.0 and 0.
		/// </summary>
		protected AudienceZoneBase()
		{
			Layout = new ZoneLayout(this, 0.0, Size);

			Placement = new PlacementOptions();
			Coordinates = new DisplayCoordinates();
			InitializeDefaults();
		}

		public PlacementOptions Placement
		{
			get { return placement; }
			set { placement = value; }
		}

		/// <summary>
		/// Elements and Profile both return the same Layout instance, not copies.
		/// </summary>
		public ZoneLayout Elements => Layout;

		public ZoneLayout Profile => Layout;

		protected override IList<IElement2> Areas => Layout.Elements;

		/// <summary>
		/// The setter compares references, so assigning the current instance does nothing. The old
		/// layout is unsubscribed before the swap, so it stops re-raising events. Assigning null
		/// only unsubscribes, but it still raises a Profile change.
		/// </summary>
		public ZoneLayout Layout
		{
			get { return layout; }

			set
			{
				if (layout != value)
				{
					if (layout != null)
					{
						layout.AreaChanged -= new MovingHandler(OnLayoutChanged);
						layout.DataChanged -= new ScrollHandler(OnLayoutDataChanged);
					}
					layout = value;
					if (layout != null)
					{
						layout.AreaChanged += new MovingHandler(OnLayoutChanged);
						layout.DataChanged += new ScrollHandler(OnLayoutDataChanged);
					}

					RaiseZoneChanged(this, AudienceZoneChangedTypes.Profile, ProjectChangedStage.FromGUI);
				}
			}
		}

		/// <summary>
		/// Only a real change does anything. The new radius is pushed into the Rotation of every
		/// locked element, and then the X, Y and Size flags are reported together.
		/// </summary>
		public virtual double Radius
		{
			get { return radius; }
			set
			{
				if (radius != value)
				{
					radius = value;
					ApplyRadiusToLockedElements();
					NotifyChanged(ZoneChangeFlags.XChanged | ZoneChangeFlags.YChanged | ZoneChangeFlags.SizeChanged);
				}
			}
		}

		private void ApplyRadiusToLockedElements()
		{
			foreach (IElement2 element in layout.Elements)
			{
				if (element.IsLocked)
				{
					element.Rotation = radius;
				}
			}
		}

		/// <summary>
		/// Alias of Radius, so setting Size goes through the Radius setter and its notifications.
		/// </summary>
		public virtual double Size
		{
			get { return Radius; }
			set { Radius = value; }
		}

		/// <summary>
		/// X and Y notify only when the value actually changes, each with its own single flag.
		/// </summary>
		public double X
		{
			get { return x; }
			set
			{
				if (x != value)
				{

					x = value;
					NotifyChanged(ZoneChangeFlags.XChanged);
				}
			}
		}

		public double Y
		{
			get { return y; }
			set
			{
				if (y != value)
				{

					y = value;
					NotifyChanged(ZoneChangeFlags.YChanged);
				}
			}
		}

		/// <summary>
		/// Usually same as <see cref="X"/>, but may apply math to raw value.
		/// </summary>
		protected virtual double BaseX
		{
			get { return X; }
			set { X = value; }
		}

		/// <summary>
		/// Usually same as <see cref="Y"/>, but may apply math to raw value.
		/// </summary>
		protected virtual double BaseY
		{
			get { return Y; }
			set { Y = value; }
		}

		protected PointF BasePoint
		{
			get { return new PointF((float)BaseX, (float)BaseY); }
			set
			{
				BaseX = value.X;
				BaseY = value.Y;
			}
		}

		/// <summary>
		/// Location of area.
		/// </summary>
		public PointF Location
		{
			get { return BasePoint; }
		}

		public PointF Position
		{
			get { return new PointF((float)Left, (float)Top); }
			set
			{
				Left = value.X;
				Top = value.Y;
			}
		}

		public PointF AbsolutePoint
		{
			get { return new PointF((float)AbsoluteX, (float)AbsoluteY); }
			protected set
			{
				AbsoluteX = value.X;
				AbsoluteY = value.Y;
			}
		}

		public override string Label
		{
			get { return label; }
			set { label = value; }
		}

		/// <summary>
		/// Position (Left, Top) is saved before the change and written back afterwards, even when
		/// the angle is unchanged, so the zone keeps its Left/Top across a rotation.
		/// </summary>
		public Angle2 Orientation
		{
			get { return orientation; }
			set
			{
				PointF position = Position;
				if (orientation != value)
				{
					orientation = value;
				}
				Position = position;
			}
		}

		/// <summary>
		/// Width and Height map to BaseX and BaseY, which by default are the X and Y coordinates,
		/// not dimensions.
		/// </summary>
		public override double Width
		{
			get { return BaseX; }
			set { BaseX = value; }
		}

		public override double Height
		{
			get { return BaseY; }
			set { BaseY = value; }
		}

		public override Angle2 Fill
		{
			get { return Orientation; }
		}

		public string DisplayName
		{
			get { return label; }
		}

		public string Name
		{
			get { return label; }
		}

		public IValueControl Coordinates
		{
			get { return coordinates; }
			private set { coordinates = value; }
		}

		/// <summary>
		/// Lock-free add/remove: read the delegate, build the combined one, and CompareExchange it
		/// in. If another thread replaced the field meanwhile, the returned value differs and the
		/// loop retries from it. DataChanged and HandleChangedInternal use the same pattern.
		/// </summary>
		public event ClickHandler ZoneChanged
		{
			add
			{
				ClickHandler current = zoneChanged;
				ClickHandler previous;

				do
				{
					previous = current;
					ClickHandler combined = (ClickHandler)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref zoneChanged, combined, previous);
				} while (current != previous);
			}

			remove
			{
				ClickHandler current = zoneChanged;
				ClickHandler previous;

				do
				{
					previous = current;
					ClickHandler combined = (ClickHandler)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref zoneChanged, combined, previous);
				} while (current != previous);
			}
		}

		public event ScrollHandler DataChanged
		{
			add
			{
				ScrollHandler current = dataChanged;
				ScrollHandler previous;

				do
				{
					previous = current;
					ScrollHandler combined = (ScrollHandler)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref dataChanged, combined, previous);
				} while (current != previous);
			}

			remove
			{
				ScrollHandler current = dataChanged;
				ScrollHandler previous;

				do
				{
					previous = current;
					ScrollHandler combined = (ScrollHandler)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref dataChanged, combined, previous);
				} while (current != previous);
			}
		}

		private event System.Action<ZoneChangeFlags> HandleChangedInternal
		{
			add
			{
				System.Action<ZoneChangeFlags> current = handleChanged;
				System.Action<ZoneChangeFlags> previous;

				do
				{
					previous = current;
					System.Action<ZoneChangeFlags> combined = (System.Action<ZoneChangeFlags>)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref handleChanged, combined, previous);
				} while (current != previous);
			}

			remove
			{
				System.Action<ZoneChangeFlags> current = handleChanged;
				System.Action<ZoneChangeFlags> previous;

				do
				{
					previous = current;
					System.Action<ZoneChangeFlags> combined = (System.Action<ZoneChangeFlags>)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref handleChanged, combined, previous);
				} while (current != previous);
			}
		}

		/// <summary>
		/// Internal entry point that forwards to the private event, so outside code cannot reach
		/// the backing field directly.
		/// </summary>
		internal event System.Action<ZoneChangeFlags> HandleChanged
		{
			add { HandleChangedInternal += value; }
			remove { HandleChangedInternal -= value; }
		}

		public override string ToString()
		{
			return Label;
		}

		/// <summary>
		/// Arc shapes test with GraphicsPath.IsVisible on the real path; every other shape tests
		/// the point against the polygon formed by the path's points.
		/// </summary>
		public bool ContainsPoint(PointF point)
		{
			if (this is ArcShape)
			{
				return GetPath().IsVisible(point);
			}
			return GeometryMath.IsInsidePolygon(point, GetPath().PathPoints);
		}

		/// <summary>
		/// Orders by Label and breaks ties with the string form of Id. For example, two zones
		/// labelled "A" with Ids 7 and 12 compare "12" before "7", so the zone with Id 12 sorts
		/// first.
		/// </summary>
		public static int CompareZones(AudienceZoneBase first, AudienceZoneBase second)
		{
			int result = string.Compare(first.Label, second.Label);
			if (result == 0)
			{
				result = string.Compare(first.Id.ToString(), second.Id.ToString());
			}
			return result;
		}

		/// <summary>
		/// Fields are written directly rather than through the setters, so no NotifyChanged fires
		/// during initialization.
		/// </summary>
		protected virtual void InitializeDefaults()
		{
			x = 0.0;
			y = 0.0;
			orientation = new Angle2(0.0);
			label = BRASATRA.Focus.Strings.segp;
			Layout.Reset();
		}

		public List<GraphicsPath> BuildOutlines(double start, double end, Angle2 angle, bool closed)
		{
			return Layout.BuildOutlines(start, end, angle, this, closed);
		}

		/// <summary>
		/// Builds an arrowhead at BasePoint pointing along the given angle, with the given size.
		/// </summary>
		protected GraphicsPath BuildPath(Angle2 angle, double size)
		{
			return GeometryMath.ArrowheadPath(BasePoint, angle, size);
		}

		public virtual GraphicsPath GetGraphicsPath(double size)
		{
			return BuildPath(Orientation, size);
		}

		/// <summary>
		/// Missing keys fall back to the current values. Subclass settings are read before the
		/// layout is rebuilt from the store. The new ZoneLayout replaces the old one through the
		/// setter, which rewires events and raises a Profile change. GetChildren runs last, after
		/// all state is loaded.
		/// </summary>
		public override void Assign(DataStore store, string key)
		{
			base.Assign(store, key);

			Orientation = new Angle2(store.Read(key + ".Orientation", orientation.Degrees));
			X = store.Read(key + ".X", x);
			Y = store.Read(key + ".Y", y);
			ReadSpecificSettings(store, key);
			Layout = new ZoneLayout(store, key, this);
			Placement.Assign(store, key + ".LayoutBitmapSide");
			Label = store.Read(key + ".Label", Label);

			Coordinates = DisplayCoordinatesStore.ReadDisplayCoordinates(store, string.Format("{0}.ReferencePoint", key));

			GetChildren();
		}

		/// <summary>
		/// Writes the same keys that Assign reads, plus ".Type" from ZoneTypeName. The layout
		/// writes under the bare key, and the reference point goes under
		/// "&lt;key&gt;.ReferencePoint".
		/// </summary>
		public override void Unassign(DataStore store, string key)
		{
			base.Unassign(store, key);
			Layout.Unassign(store, key);
			Placement.Unassign(store, key + ".LayoutBitmapSide");
			store.Write(key + ".X", X);
			store.Write(key + ".Y", Y);
			store.Write(key + ".Orientation", Orientation.Degrees);
			store.Write(key + ".Type", ZoneTypeName());
			store.Write(key + ".Label", Label);

			// write the ReferencePoint's X/Y pair.
			DisplayCoordinatesStore.WriteDisplayCoordinates(Coordinates, store, string.Format("{0}.ReferencePoint", key));
		}

		public List<IDeviceInfo> BuildSegments(double xRaw, double yRaw, double second, double orientationValue, Alignment4 alignment, double step)
		{
			return Layout.BuildSegments(xRaw, yRaw, second, orientationValue, alignment, step);
		}

		/// <summary>
		/// The list is returned directly; the BackgroundWorker is only handed on to the layout.
		/// </summary>
		public List<IDeviceInfo> BuildSegmentsAsync(Alignment4 alignment, double step, bool full, BackgroundWorker worker)
		{
			return Layout.BuildSegmentsAsync(alignment, step, full, worker);
		}

		public void UpdateLayout()
		{
			Layout.Update();
		}

		/// <summary>
		/// Builds a temporary element sized by Size and lets the subclass collect markers from it.
		/// </summary>
		public ICollection<EdgeLoop> CreateProbeMarkers()
		{
			SoundSourceFactory factory = new SoundSourceFactory();
			return CollectMarkers(factory.Create(this, "foo", 0.0, Size, 0.0, 0.0, Alignment3.Default, false));
		}

		/// <summary>
		/// The layout is updated first, so ZoneChanged handlers see the new geometry. A Profile
		/// change reflows the sender only if it is an IElement2 and the stage is not MouseMove. For
		/// example, Orientation|ChangeInProgress during a drag runs UpdateLayout, ZoneChanged and
		/// Update, but no reflow.
		/// </summary>
		public void RaiseZoneChanged(object sender, AudienceZoneChangedTypes changeTypes, ProjectChangedStage stage)
		{
			if ((changeTypes & (AudienceZoneChangedTypes.Position | AudienceZoneChangedTypes.Orientation | AudienceZoneChangedTypes.Size)) != 0)
			{
				UpdateLayout();
			}
			if ((changeTypes & AudienceZoneChangedTypes.Profile) != 0 && stage != ProjectChangedStage.MouseMove)
			{
				IElement2 element = sender as IElement2;
				if (element != null)
				{
					element.Reflow();
				}
			}
			if (zoneChanged != null)
			{
				zoneChanged(this, new AudienceZoneChangedEventArgs2(sender, changeTypes, stage));
			}
			if ((changeTypes & (AudienceZoneChangedTypes.Position | AudienceZoneChangedTypes.Orientation | AudienceZoneChangedTypes.Size | AudienceZoneChangedTypes.Profile | AudienceZoneChangedTypes.ProfileAreaRemoved)) != 0)
			{
				Update(sender, (int)changeTypes, stage);
			}
		}

		/// <summary>
		/// Begin and End refresh the children and raise All, which triggers a layout update,
		/// handlers and Update. Select and Deselect raise only Orientation.
		/// </summary>
		public override void Begin()
		{
			base.Begin();
			GetChildren();
			RaiseZoneChanged(null, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
		}

		public override void End()
		{
			base.End();
			GetChildren();
			RaiseZoneChanged(null, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
		}

		public override void Select()
		{
			base.Select();
			GetChildren();
			RaiseZoneChanged(null, AudienceZoneChangedTypes.Orientation, ProjectChangedStage.FromGUI);
		}

		public override void Deselect()
		{
			base.Deselect();
			GetChildren();
			RaiseZoneChanged(null, AudienceZoneChangedTypes.Orientation, ProjectChangedStage.FromGUI);
		}

		public double GetRadius()
		{
			return Layout.GetRadius();
		}

		public double GetMaxRadius()
		{
			return Layout.GetMaxRadius();
		}

		public IElement2 FindZoneAt(PointF point, bool exact)
		{
			return Layout.FindElementAt(point, exact, this);
		}

		public IElement2 FindZoneNear(PointF point, double tolerance)
		{
			return Layout.FindElementNear(point, tolerance, this);
		}

		/// <summary>
		/// The delegate is copied to a local before the null check, so a concurrent removal cannot
		/// empty it between the check and the call.
		/// </summary>
		protected void NotifyChanged(ZoneChangeFlags flags)
		{
			System.Action<ZoneChangeFlags> handler = handleChanged;
			if (handler != null)
			{
				handler(flags);
			}
		}

		/// <summary>
		/// Moves the drag handle to the zone's absolute position and orientation.
		/// </summary>
		protected virtual void UpdateHandleAnchor()
		{
			Handle.BaseX = AbsoluteX;
			Handle.BaseY = AbsoluteY;
			Handle.Direction = Orientation;
		}

		/// <summary>
		/// ChangeInProgress is flagged for every stage except FinishedDragging. Only this zone's
		/// own Handle is acted on. The new orientation comes from the pointer's offset relative to
		/// Left/Top, plus the snapper's offset over AxisSettings. Position is saved and restored so
		/// the rotation does not move the zone.
		/// </summary>
		protected virtual void OnHandleDragged(object sender, double posX, double posY, bool constrained, PointSnapper snapper, ProjectChangedStage stage)
		{
			AudienceZoneChangedTypes progress = (stage == ProjectChangedStage.FinishedDragging) ? AudienceZoneChangedTypes.None : AudienceZoneChangedTypes.ChangeInProgress;
			if (sender == Handle)
			{
				PointF position = Position;

				Orientation = new Angle2(posY - Top, posX - Left);
				Orientation.Add(PointSnapper.GetOffset(snapper, AxisSettings, SizeMode.None));

				Position = position;

				RaiseZoneChanged(sender, AudienceZoneChangedTypes.Orientation | progress, stage);
				NotifyChanged(ZoneChangeFlags.OrientationChanged);
			}
		}

		/// <summary>
		/// An area's in-progress flag is translated into the zone's flag and re-raised as Profile,
		/// with the area's source as sender, so that element is the one reflowed.
		/// </summary>
		private void OnLayoutChanged(object sender, AudienceAreaChangedEventArgs2 e)
		{
			AudienceZoneChangedTypes progress = AudienceZoneChangedTypes.None;
			if ((e.AreaChangeType & AudienceAreaChangedTypes.ChangeInProgress) == AudienceAreaChangedTypes.ChangeInProgress)
			{
				progress = AudienceZoneChangedTypes.ChangeInProgress;
			}
			
			RaiseZoneChanged(e.Source, AudienceZoneChangedTypes.Profile | progress, e.Stage);
			
		}

		/// <summary>
		/// Forwards the layout's sender and connections unchanged to DataChanged subscribers.
		/// </summary>
		private void OnLayoutDataChanged(object sender, ConnectionList connections)
		{
			if (dataChanged != null)
			{
				dataChanged.Invoke(sender, connections);
			}
		}

		/// <summary>
		/// The handle is created once and reused, so its Dragging and DragEnded subscriptions are
		/// never doubled. Each call returns a new one-element list.
		/// </summary>
		internal virtual List<DragHandle> CreateHandles()
		{
			if (Handle == null)
			{
				Handle = new ScaledHandle(AbsoluteX, AbsoluteY, 10.0, Orientation, 1.0, this, false);
				Handle.Dragging += new ProjectChangedHandler(OnHandleDragged);
				Handle.DragEnded += new AudienceChangedHandler(ApplyEdit);
			}
			return new List<DragHandle>
			{
				Handle
			};
		}

		/// <summary>
		/// Intersects is called before "|| hit", so every element is tested, with no early exit. An
		/// empty layout returns false.
		/// </summary>
		internal bool TestRegionHit(double posX, double posY, double tolerance)
		{
			bool hit = false;
			for (int index = 0; index < Layout.ElementCount; index++)
			{
				hit = (Layout.GetElement(index).Intersects(posX, posY, tolerance) || hit);
			}
			return hit;
		}

		internal void ApplyBounds(Alignment3 alignment, double value)
		{
			Layout.ApplyBounds(alignment, value);
		}

		/// <summary>
		/// Single-bit values that callers OR together; the Radius setter, for example, sends 0x1 |
		/// 0x2 | 0x20 = 0x23.
		/// </summary>
		[System.Flags]
		internal enum ZoneChangeFlags
		{
			XChanged = 0x1,
			YChanged = 0x2,
			OrientationChanged = 0x4,
			ProfileChanged = 0x8,
			ReferenceChanged = 0x10,
			SizeChanged = 0x20,
			LayoutChanged = 0x40,
			AreaChanged = 0x80
		}
	}
}
