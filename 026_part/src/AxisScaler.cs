/*
 * Maps points between a source rectangle (Geometry) and a pixel area inset by margins (viewArea),
 * using one scale factor and one offset per axis. The factors come from a placement mode and the
 * offsets from a nine-way alignment. UpdateScales picks each factor through GetAxisModes and
 * GetScale and each offset through GetOrigin. ToView then applies offset plus factor times
 * distance from Geometry.siwj, and ApplyOrigin can flip Y against the pixel height. Setters and
 * the vdjl events of Geometry and viewArea lead into Refresh, which recomputes scales and extent
 * and raises Modified when a factor moves.
 */
using Anchor = BoundingBox;
using NodeScope = Bounds;
using PageSetup = TextAlignment;
using ChangeNotifier = EventHelper;
using System;
using System.Collections.Generic;
using System.Linq;

public class AxisScaler : IVisualObject
{
	/// <summary>
	/// Nine-entry table from an alignment value to its (X, Y) alignment kinds; GetAlignment indexes
	/// it with stroke, so a value outside these nine throws KeyNotFoundException.
	/// </summary>
	private readonly Dictionary<PageSetup, AlignmentPair> alignments;
	/// <summary>
	/// Fixed at construction and not checked there; ApplyOrigin handles only TopLeft and BottomLeft
	/// and throws NotSupportedException for any other value at the first mapping call.
	/// </summary>
	private readonly PageSetup origin;
	/// <summary>
	/// Pixel size of the drawing area, used for the margin inset in UpdateViewArea, for the extent
	/// corners and for the Y flip.
	/// </summary>
	private int pixelWidth;
	private int pixelHeight;
	private FillStyle fill;
	private PageSetup stroke;
	/// <summary>
	/// Read only when an axis is in Fixed mode (through FixedScale); in every other mode the factor
	/// comes from the view-to-geometry ratios.
	/// </summary>
	private double scaleX;
	private double scaleY;
	/// <summary>
	/// View-space position that Geometry.siwj maps to on each axis, recomputed by GetOrigin in
	/// UpdateScales.
	/// </summary>
	private double offsetX;
	private double offsetY;
	private PlacementInfo placement;
	private System.Action modified;
	private readonly PathData geometry;
	/// <summary>
	/// Width and Height hold the per-axis scale factors rather than sizes: ToView multiplies
	/// geometry distances by them.
	/// </summary>
	private double width;
	private double height;
	/// <summary>
	/// Defaults: a 0..100 square source, MiddleCenter alignment, unit fixed scales, a 100x100 pixel
	/// area and a BottomLeft origin, which flips Y.
	/// </summary>
	public AxisScaler() : this(new Anchor(new Point2D(0, 0), new Point2D(100, 100)), PageSetup.MiddleCenter, 1, 1, default(PlacementInfo), 100, 100, new FillStyle(0, 0, 0, 0), PageSetup.BottomLeft)
	{
	}
	/// <summary>
	/// Target rectangle inside the pixel area after margins; rebuilt by UpdateViewArea and divided
	/// against Geometry to get the scale ratios.
	/// </summary>
	private readonly PathData viewArea = new PathData(System.Linq.Enumerable.Repeat<Point2D>(new Point2D(0, 0), 1));
	/// <summary>
	/// Holds the geometry-space corners of the whole pixel area, refreshed by UpdateExtent.
	/// </summary>
	private readonly PathData extent = new PathData(Point2D.remv(), Point2D.remv());
	public AxisScaler(Anchor bounds, PageSetup stroke, double scaleX, double scaleY, PlacementInfo placement, int pixelWidth, int pixelHeight, FillStyle fill, PageSetup origin) : base()
	{
		this.origin = origin;
		this.pixelWidth = pixelWidth;
		this.pixelHeight = pixelHeight;
		this.fill = fill;
		alignments = new Dictionary<PageSetup, AlignmentPair>
		{
			{ PageSetup.TopLeft, new AlignmentPair(AlignmentKind.Start, AlignmentKind.Start) },
			{ PageSetup.MiddleLeft, new AlignmentPair(AlignmentKind.Start, AlignmentKind.Center) },
			{ PageSetup.BottomLeft, new AlignmentPair(AlignmentKind.Start, AlignmentKind.End) },
			{ PageSetup.TopCenter, new AlignmentPair(AlignmentKind.Center, AlignmentKind.Start) },
			{ PageSetup.MiddleCenter, new AlignmentPair(AlignmentKind.Center, AlignmentKind.Center) },
			{ PageSetup.BottomCenter, new AlignmentPair(AlignmentKind.Center, AlignmentKind.End) },
			{ PageSetup.TopRight, new AlignmentPair(AlignmentKind.End, AlignmentKind.Start) },
			{ PageSetup.MiddleRight, new AlignmentPair(AlignmentKind.End, AlignmentKind.Center) },
			{ PageSetup.BottomRight, new AlignmentPair(AlignmentKind.End, AlignmentKind.End) }
		}
;
		geometry = new PathData(bounds.wovw, bounds.wovx);
		// Refresh is hooked to vdjl on both the source rectangle and the view area, so whenever
		// either raises it the factors, offsets and extent are recomputed.
		Geometry.vdjl += new System.Action(Refresh);
		viewArea.vdjl += new System.Action(Refresh);
		UpdateViewArea();
		this.stroke = stroke;
		this.scaleX = scaleX;
		this.scaleY = scaleY;
		this.placement = placement;
		// Width and Height start at 0, so this first Refresh counts any nonzero factor as a
		// change; no handler can be attached to Modified yet.
		Refresh();
	}
	public event System.Action Modified
	{
		add
		{
			// Lock-free add: if another thread replaced the delegate between the read and
			// CompareExchange, the loop retries with the newer value, so a concurrent subscription
			// is not lost.
			System.Action current = modified;
			System.Action previous;
			do
			{
				previous = current;
				System.Action combined = (System.Action)System.Delegate.Combine(previous, value);
				current = System.Threading.Interlocked.CompareExchange(ref modified, combined, previous);
			}
			while ((object)current != (object)previous);
		}
		remove
		{
			// Same retry loop for removal; Delegate.Remove returns the list unchanged when value
			// is not in it.
			System.Action current = modified;
			System.Action previous;
			do
			{
				previous = current;
				System.Action combined = (System.Action)System.Delegate.Remove(previous, value);
				current = System.Threading.Interlocked.CompareExchange(ref modified, combined, previous);
			}
			while ((object)current != (object)previous);
		}
	}
	public PathData Geometry
	{
		get
		{
			return geometry;
		}
	}
	public FillStyle Fill
	{
		get
		{
			return fill;
		}
		set
		{
			// Refresh is not called directly here; the factors update only if rebuilding viewArea
			// raises its vdjl event.
			fill = value;
			UpdateViewArea();
		}
	}
	/// <summary>
	/// Reads and writes pixelWidth and pixelHeight as (Item1, Item2); setting them re-insets the
	/// view area from the margins.
	/// </summary>
	public Tuple<int, int> Offset
	{
		get
		{
			return new Tuple<int, int>(pixelWidth, pixelHeight);
		}
		set
		{
			pixelWidth = value.Item1;
			pixelHeight = value.Item2;
			UpdateViewArea();
		}
	}
	/// <summary>
	/// Selects the alignments entry that GetOrigin uses to place each axis that is not pinned to
	/// the view area's start.
	/// </summary>
	public PageSetup Stroke
	{
		get
		{
			return stroke;
		}
		set
		{
			stroke = value;
			Refresh();
		}
	}
	public double ScaleX
	{
		get
		{
			return scaleX;
		}
		set
		{
			scaleX = value;
			Refresh();
		}
	}
	public double ScaleY
	{
		get
		{
			return scaleY;
		}
		set
		{
			scaleY = value;
			Refresh();
		}
	}
	/// <summary>
	/// Chooses the pair of axis modes in GetAxisModes, which decides how each axis's factor is
	/// derived.
	/// </summary>
	public PlacementInfo Placement
	{
		get
		{
			return placement;
		}
		set
		{
			placement = value;
			Refresh();
		}
	}
	public double Width
	{
		get
		{
			return width;
		}
		private set
		{
			width = value;
		}
	}
	public double Height
	{
		get
		{
			return height;
		}
		private set
		{
			height = value;
		}
	}
	public ExtentBox Extent
	{
		get
		{
			return extent;
		}
	}
	/// <summary>
	/// Inverse of ToView, taking a view point back to geometry coordinates. With offsetX 10, Width
	/// 2 and Geometry.siwj.X 0, view x 30 gives 0 + (30 - 10) / 2 = 10, and ToView(10) gives 10 + 2
	/// * 10 = 30. It does not undo ApplyOrigin's Y flip.
	/// </summary>
	public Point2D Translate(Point2D point)
	{
		double x = Geometry.siwj.X + 1 / Width * (point.X - offsetX);
		double y = Geometry.siwj.Y + 1 / Height * (point.Y - offsetY);
		return new Point2D(x, y);
	}
	/// <summary>
	/// World lengths use the smaller axis factor, so with factors 2 and 3 a length of 5 becomes 10.
	/// Device lengths pass through unchanged. Physical lengths scale by Units.coqu times a fixed
	/// constant, and any other option throws.
	/// </summary>
	public double Measure(double value, RenderOptions options)
	{
		switch (options)
		{
			case RenderOptions.World:
			{
				return value * System.Math.Min(Width, Height);
			}
			case RenderOptions.Device:
			{
				return value;
			}
			case RenderOptions.Physical:
			{
				return value * (Units.coqu * 39.37007874015748);
			}
		}
		throw new System.NotSupportedException();
	}
	/// <summary>
	/// World points go through the scope's utvi and then ToView. Physical and Device points are
	/// offsets added in view space to the mapped scope origin (utvi of the default point). Physical
	/// offsets are scaled as in Measure and Device offsets are added as is, so only the anchor
	/// follows the axis factors. Every branch ends in ApplyOrigin.
	/// </summary>
	public Point2D Render(Point2D point, NodeScope scope, RenderOptions options)
	{
		Point2D result;
		switch (options)
		{
			case RenderOptions.World:
			{
				Point2D transformed = scope.utvi(point);
				result = ToView(transformed);
				break;
			}
			case RenderOptions.Physical:
			{
				Point2D anchor = scope.utvi(default(Point2D));
				Point2D anchorView = ToView(anchor);
				Point2D offset = point * (Units.coqu * 39.37007874015748);
				result = anchorView + offset;
				break;
			}
			case RenderOptions.Device:
			{
				Point2D anchor = scope.utvi(default(Point2D));
				result = ToView(anchor) + point;
				break;
			}
			default:
			{
				throw new System.NotSupportedException();
			}
		}
		return ApplyOrigin(result);
	}
	public Point2D HitTest(Point2D point, NodeScope scope)
	{
		// Both coordinates are scaled with the Physical factor before Invalidate divides them by
		// the axis factors.
		Point2D measured = new Point2D(Measure(point.X, RenderOptions.Physical), Measure(point.Y, RenderOptions.Physical));
		return Invalidate(measured, scope);
	}
	public Point2D Arrange(Point2D point, NodeScope scope)
	{
		// The point is added in geometry units to the scope's mapped origin, whereas Render's
		// Device case adds it after ToView.
		Point2D shifted = scope.utvi(default(Point2D)) + point;
		Point2D view = ToView(shifted);
		return ApplyOrigin(view);
	}
	public Point2D Invalidate(Point2D point, NodeScope scope)
	{
		// Dividing by the axis factors turns a view-space length into geometry units before utvi:
		// (10, 4) with factors 2 and 4 becomes (5, 1). Division is floating-point, so a zero
		// factor gives infinity or NaN rather than an exception.
		Point2D scaled = new Point2D(point.X / Width, point.Y / Height);
		Point2D transformed = scope.utvi(scaled);
		return ApplyOrigin(ToView(transformed));
	}
	private AlignmentPair GetAlignment()
	{
		return alignments[stroke];
	}
	private AxisModes GetAxisModes()
	{
		// The first mode of each pair drives X and the second drives Y. FitWidth gives X its own
		// ratio (Start) and Y the X ratio as well (Matched). The table is rebuilt on every call.
		exih<PlacementInfo, AxisModes> modes = new exih<PlacementInfo, AxisModes>();
		modes.eyjs(PlacementInfo.Uniform, new AxisModes(AxisMode.End, AxisMode.End));
		modes.eyjs(PlacementInfo.Fixed, new AxisModes(AxisMode.Fixed, AxisMode.Fixed));
		modes.eyjs(PlacementInfo.FixedX, new AxisModes(AxisMode.Fixed, AxisMode.Start));
		modes.eyjs(PlacementInfo.FixedY, new AxisModes(AxisMode.Start, AxisMode.Fixed));
		modes.eyjs(PlacementInfo.Stretch, new AxisModes(AxisMode.Start, AxisMode.Start));
		modes.eyjs(PlacementInfo.FitWidth, new AxisModes(AxisMode.Start, AxisMode.Matched));
		modes.eyjs(PlacementInfo.FitHeight, new AxisModes(AxisMode.Matched, AxisMode.Start));
		modes.eyjs(PlacementInfo.UniformToFill, new AxisModes(AxisMode.Fill, AxisMode.Fill));
		return modes[placement];
	}
	private double GetScale(AxisMode mode, Axis axis)
	{
		// The evaluator binds the axis so each mode maps to a parameterless Func. Start takes this
		// axis's ratio, Fixed takes ScaleX or ScaleY, End the smaller ratio, Fill the larger and
		// Matched the other axis's ratio. With an X ratio of 2 and a Y ratio of 3, End gives 2 on
		// both axes and Fill gives 3.
		AxisEvaluator evaluator = new AxisEvaluator();
		evaluator.owner = this;
		evaluator.axis = axis;
		exih<AxisMode, System.Func<double>> scales = new exih<AxisMode, System.Func<double>>();
		scales.eyjs(AxisMode.Start, new Func<double>(evaluator.GetInverseRatio));
		scales.eyjs(AxisMode.Fixed, new Func<double>(evaluator.GetOffset));
		scales.eyjs(AxisMode.End, new Func<double>(evaluator.GetMinRatio));
		scales.eyjs(AxisMode.Fill, new Func<double>(evaluator.GetMaxRatio));
		scales.eyjs(AxisMode.Matched, new Func<double>(evaluator.GetRatio));
		return scales[mode].Invoke();
	}
	/// <summary>
	/// Returns the opposite axis's ratio: the lwbr ratio for X and the lwbq ratio for Y.
	/// </summary>
	private double CrossRatio(Axis axis)
	{
		if (axis != Axis.X)
		{
			return viewArea.lwbq / Geometry.lwbq;
		}
		else
		{
			return viewArea.lwbr / Geometry.lwbr;
		}
	}
	private double MaxRatio()
	{
		return System.Math.Max(viewArea.lwbq / Geometry.lwbq, viewArea.lwbr / Geometry.lwbr);
	}
	private double MinRatio()
	{
		return System.Math.Min(viewArea.lwbq / Geometry.lwbq, viewArea.lwbr / Geometry.lwbr);
	}
	private double FixedScale(Axis axis)
	{
		if (axis != Axis.X)
		{
			return scaleY;
		}
		else
		{
			return scaleX;
		}
	}
	/// <summary>
	/// Ratio of view area to geometry along the same axis: lwbq for X and lwbr for Y, matching
	/// IsXRatioSmaller; a zero in Geometry yields infinity or NaN.
	/// </summary>
	private double AxisRatio(Axis axis)
	{
		if (axis != Axis.X)
		{
			return viewArea.lwbr / Geometry.lwbr;
		}
		else
		{
			return viewArea.lwbq / Geometry.lwbq;
		}
	}
	/// <summary>
	/// An axis starts at the view area's start in Start mode, in End mode when its ratio is the
	/// smaller one, and in Fill mode when its ratio is not the smaller one. Otherwise the scaled
	/// source is placed by alignment: with target 0..200, factor 1.5 and source length 100, Start
	/// gives 0, Center 100 - 75 = 25 and End 200 - 150 = 50. Fixed and Matched axes are always
	/// aligned, and so are both End axes when the ratios tie.
	/// </summary>
	private double GetOrigin(AxisMode mode, AlignmentKind alignment, Axis axis)
	{
		double sourceStart;
		double sourceEnd;
		double targetStart;
		double targetEnd;
		double scale;
		bool isLimiting;
		if (axis == Axis.X)
		{
			sourceStart = Geometry.siwj.X;
			sourceEnd = Geometry.siwk.X;
			targetStart = viewArea.siwj.X;
			targetEnd = viewArea.siwk.X;
			scale = Width;
			isLimiting = IsXRatioSmaller();
		}
		else
		{
			sourceStart = Geometry.siwj.Y;
			sourceEnd = Geometry.siwk.Y;
			targetStart = viewArea.siwj.Y;
			targetEnd = viewArea.siwk.Y;
			scale = Height;
			isLimiting = IsYRatioSmaller();
		}
		if (IsStartMode(mode) || IsFittingAxis(mode, isLimiting) || IsFillingAxis(mode, isLimiting))
		{
			return targetStart;
		}
		else
		{
			double targetCenter = (targetStart + targetEnd) / 2;
			double sourceLength = sourceEnd - sourceStart;
			switch (alignment)
			{
				case AlignmentKind.Start:
				{
					return targetStart;
				}
				case AlignmentKind.Center:
				{
					return targetCenter - scale * sourceLength / 2;
				}
				case AlignmentKind.End:
				{
					return targetEnd - scale * sourceLength;
				}
			}
			throw new System.NotSupportedException();
		}
	}
	private bool IsYRatioSmaller()
	{
		return viewArea.lwbr / Geometry.lwbr < viewArea.lwbq / Geometry.lwbq;
	}
	private bool IsXRatioSmaller()
	{
		return viewArea.lwbq / Geometry.lwbq < viewArea.lwbr / Geometry.lwbr;
	}
	private static bool IsFillingAxis(AxisMode mode, bool isLimiting)
	{
		return IsFillMode(mode) && !isLimiting;
	}
	private static bool IsFittingAxis(AxisMode mode, bool isLimiting)
	{
		return IsEndMode(mode) & isLimiting;
	}
	private static bool IsFillMode(AxisMode mode)
	{
		return mode == AxisMode.Fill;
	}
	private static bool IsEndMode(AxisMode mode)
	{
		return mode == AxisMode.End;
	}
	private static bool IsStartMode(AxisMode mode)
	{
		return mode == AxisMode.Start;
	}
	/// <summary>
	/// The factors must be set before the offsets, because GetOrigin's Center and End cases read
	/// Width and Height.
	/// </summary>
	private void UpdateScales()
	{
		Width = GetScale(GetAxisModes().StartMode, Axis.X);
		Height = GetScale(GetAxisModes().EndMode, Axis.Y);
		offsetX = GetOrigin(GetAxisModes().StartMode, GetAlignment().StartAlignment, Axis.X);
		offsetY = GetOrigin(GetAxisModes().EndMode, GetAlignment().EndAlignment, Axis.Y);
	}
	private void UpdateExtent()
	{
		UpdateScales();
		// Maps the pixel area's corners (0,0) and (pixelWidth, pixelHeight) back into geometry
		// coordinates with the new factors, ignoring the origin flip.
		extent.uudi(Translate(new Point2D(0, 0)), Translate(new Point2D(pixelWidth, pixelHeight)));
	}
	private void Refresh()
	{
		// Modified fires only when a factor changes by more than 0.00001, so offset-only changes
		// such as a new Stroke are recomputed without raising it.
		double previousWidth = Width;
		double previousHeight = Height;
		UpdateExtent();
		if (System.Math.Abs(Width - previousWidth) > 0.00001 || System.Math.Abs(Height - previousHeight) > 0.00001)
		{
			ChangeNotifier.Raise(modified);
		}
	}
	private void UpdateViewArea()
	{
		// Margins inset the pixel area, and only the far corner is clamped at 0: width 100 with
		// right margin 10 gives 90, and with margin 120 gives 0. The near corner takes the left
		// and top margins as given.
		Point2D topLeft = new Point2D(fill.MargineLeft, fill.MargineTop);
		Point2D bottomRight = new Point2D(System.Math.Max(0, pixelWidth - fill.MargineRight), System.Math.Max(0, pixelHeight - fill.MargineBottom));
		viewArea.uudi(topLeft, bottomRight);
	}
	private Point2D ToView(Point2D point)
	{
		// Affine map per axis: offset plus factor times distance from Geometry.siwj, which
		// Translate reverses.
		double x = offsetX + Width * (point.X - Geometry.siwj.X);
		double y = offsetY + Height * (point.Y - Geometry.siwj.Y);
		return new Point2D(x, y);
	}
	private Point2D ApplyOrigin(Point2D point)
	{
		Point2D result = point;
		switch (origin)
		{
			case PageSetup.TopLeft:
				break;
			case PageSetup.BottomLeft:
			{
				// Flips Y within the pixel height, so with height 100 a y of 30 becomes 70.
				result = new Point2D(point.X, pixelHeight - point.Y);
				break;
			}
			default:
			{
				throw new System.NotSupportedException();
			}
		}
		return result;
	}
	/// <summary>
	/// StartMode applies to the X axis and EndMode to the Y axis in UpdateScales.
	/// </summary>
	private class AxisModes
	{
		private AxisMode startMode;
		private AxisMode endMode;
		internal AxisModes(AxisMode startMode, AxisMode endMode) : base()
		{
			StartMode = startMode;
			EndMode = endMode;
		}
		internal AxisMode StartMode
		{
			get
			{
				return startMode;
			}
			set
			{
				startMode = value;
			}
		}
		internal AxisMode EndMode
		{
			get
			{
				return endMode;
			}
			set
			{
				endMode = value;
			}
		}
	}
	/// <summary>
	/// StartAlignment positions X and EndAlignment positions Y; BottomLeft, for example, maps to
	/// (Start, End).
	/// </summary>
	private class AlignmentPair
	{
		private AlignmentKind startAlignment;
		private AlignmentKind endAlignment;
		public AlignmentPair(AlignmentKind startAlignment, AlignmentKind endAlignment) : base()
		{
			StartAlignment = startAlignment;
			EndAlignment = endAlignment;
		}
		public AlignmentKind StartAlignment
		{
			get
			{
				return startAlignment;
			}
			private set
			{
				startAlignment = value;
			}
		}
		public AlignmentKind EndAlignment
		{
			get
			{
				return endAlignment;
			}
			private set
			{
				endAlignment = value;
			}
		}
	}
	/// <summary>
	/// Captures owner and axis so GetScale can hand out parameterless delegates; each method
	/// forwards to the owner's helper, and GetMinRatio and GetMaxRatio ignore the axis.
	/// </summary>
	private sealed class AxisEvaluator
	{
		public AxisScaler owner;
		public Axis axis;
		public AxisEvaluator()
		{
		}
		internal double GetInverseRatio()
		{
			return owner.AxisRatio(axis);
		}
		internal double GetOffset()
		{
			return owner.FixedScale(axis);
		}
		internal double GetMinRatio()
		{
			return owner.MinRatio();
		}
		internal double GetMaxRatio()
		{
			return owner.MaxRatio();
		}
		internal double GetRatio()
		{
			return owner.CrossRatio(axis);
		}
	}
	internal enum AlignmentKind
	{
		Start,
		Center,
		End,
	}
	internal enum AxisMode
	{
		Start,
		Fixed,
		End,
		Fill,
		Matched,
	}
	internal enum Axis
	{
		X,
		Y,
	}
}
