/*
 * Holds a base class for plugin shapes, a grid that snaps and measures against itself, and a pair
 * of limits that can each be switched on. ShapeElement keeps a lazily created id, a change event
 * updated by compare-and-exchange, and angle steps that leave width and height unchanged;
 * subclasses supply geometry, child handles and dragging. SnapGrid builds grid points and lines
 * for a view rectangle and caches them until a view input changes. Snapping, measuring and angle
 * correction then run against that cached grid. The build methods set the shared step and line
 * scale that the later calls read, so a build must come first. LimitRange stores lower and upper
 * limits with enable flags and copies, compares, loads and saves them under a key prefix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin {
  /// <summary>
  /// Base for editable shapes: subclasses supply label, size, position, fill angle, paths, child
  /// handles and drag handling, while this class supplies the id, change notification, id storage
  /// and the angle steps.
  /// </summary>
  internal abstract class ShapeElement : ObjectBase, IShapeHost, IShapeModel {
    protected ShapeElement() { }
    /// <summary>
    /// Owner and Translate call GetChildren when this is null and then read it again, so they
    /// return whatever value is here after that call.
    /// </summary>
    public DragHandle Owner2 { get; set; }
    public ScaledHandle Handle;
    private Alignment4 alignment;
    public abstract string Label { get; set; }
    public abstract double Width { get; set; }
    public abstract double Height { get; set; }
    public abstract double Left { get; set; }
    public abstract double Top { get; set; }
    public abstract Angle2 Fill { get; }
    private double cachedLeft = double.NaN;
    private double cachedTop = double.NaN;
    private double cachedWidth = double.NaN;
    private double cachedHeight = double.NaN;
    private double cachedScale = double.NaN;
    private double cachedAngle = double.NaN;
    private System.Guid id = System.Guid.Empty;

    /// <summary>
    /// While the id is empty, the first read creates a new Guid and keeps it, so later reads return
    /// the same value; assigning Guid.Empty makes the next read create a fresh one.
    /// </summary>
    public System.Guid Id {
      get {
        if (id == Guid.Empty) {
          id = Guid.NewGuid();
        }
        return id;
      }
      set { id = value; }
    }

    /// <summary>
    /// One FrameInfo instance is created per shape and returned on every read unless a subclass
    /// overrides Content.
    /// </summary>
    readonly FrameInfo content = new FrameInfo();
    public virtual FrameInfo Content {
      get { return content; }
    }

    private Action<object, ChangeArgs> changed;

    /// <summary>
    /// Second name for Changed: handlers go through Changed's accessors, so both names add to and
    /// remove from the same delegate.
    /// </summary>
    public event Action<object, ChangeArgs> nlmi {
      add { Changed += value; }
      remove { Changed -= value; }
    }

    public event Action<object, ChangeArgs> Changed {
      add {
        Action<object, ChangeArgs> snapshot;

        // Reads the delegate, combines it with the new handler and stores the result only if the
        // field still holds the value that was read. If another thread replaced it in between, the
        // loop retries with the newer value, so neither subscription is lost.
        Action<object, ChangeArgs> current = changed;
        do {
          snapshot = current;
          Action<object, ChangeArgs> combined = snapshot + value;
          current = System.Threading.Interlocked.CompareExchange(ref changed, combined, snapshot);
        }
        while (current != snapshot);
      }
      // Removal uses the same retry loop, subtracting the handler from whatever delegate the field
      // currently holds.
      remove {
        Action<object, ChangeArgs> snapshot;

        Action<object, ChangeArgs> current = changed;
        do {
          snapshot = current;
          Action<object, ChangeArgs> reduced = snapshot - value;
          current = System.Threading.Interlocked.CompareExchange(ref changed, reduced, snapshot);
        }
        while (current != snapshot);
      }
    }

    public IShapeModel Shape {
      get { return this; }
    }

    IList<IElement2> IShapeModel.Elements {
      get { return Areas; }
    }

    /// <summary>The shape's audience areas: an audience zone's profile; other shapes have none.</summary>
    protected virtual IList<IElement2> Areas {
      // A new empty list is built on every call, so items a caller adds to it are not kept by the
      // shape.
      get { return new List<IElement2>(); }
    }

    public abstract GraphicsPath GetPath();

    public abstract List<GraphicsPath> BuildPaths(double scale, double spacing, Angle2 rotation);

    public abstract List<DragHandle> GetChildren();

    public abstract object Clone();

    /// <summary>
    /// Calls GetChildren only when Owner2 is null and ignores its return value, relying on the call
    /// to fill Owner2; if it does not, null is returned.
    /// </summary>
    public DragHandle Owner {
      get {
        if (Owner2 == null) {
          GetChildren();
        }

        return Owner2;
      }
    }

    /// <summary>
    /// dz is not used. For ReceiverModel, GetChildren runs on every call even when Owner2 is
    /// already set; the move reaches the shape only through Owner2.BeginDrag, so nothing moves
    /// while Owner2 stays null.
    /// </summary>
    public void Translate(double dx, double dy, double dz) {
      if (Owner2 == null || this is ReceiverModel) {
        GetChildren();
      }

      if (Owner2 != null) {
        Owner2.BeginDrag(dx, dy);
      }
    }

    /// <summary>
    /// The cursor depends only on the dragging flag: Hand when idle and SizeAll while dragging; the
    /// coordinates are ignored.
    /// </summary>
    public Cursor GetCursor(double x, double y, double z, bool dragging) {
      if (!dragging) {
        return Cursors.Hand;
      }

      return Cursors.SizeAll;
    }

    /// <summary>
    /// Reads the id bytes stored under "&lt;prefix&gt;.Guid", with the empty Guid's bytes as the
    /// default. When that default is returned, the id stays empty and the next Id read creates a
    /// new one.
    /// </summary>
    public virtual void Assign(SourceTarget store, string prefix) {
      id = new Guid(store.ReadBytes(prefix + ".Guid", Guid.Empty.ToByteArray()));
    }

    /// <summary>
    /// Writes through Id rather than the field, so a shape that never had an id gets one created
    /// and saved here.
    /// </summary>
    public virtual void Unassign(SourceTarget store, string prefix) {
      store.WriteBytes(prefix + ".Guid", Id.ToByteArray());
    }

    /// <summary>
    /// Returns quietly when nobody is subscribed; otherwise every handler receives this shape and a
    /// ChangeArgs built from source, kind and stage.
    /// </summary>
    public void Update(object source, int kind, ProjectChangedStage stage) {
      if (changed == null) {
        return;
      }

      changed.Invoke(this, new ChangeArgs(source, kind, stage));
    }

    public abstract void Drag(PointF from, PointF to, PointSnapper snapper, bool snap);

    /// <summary>
    /// Width and Height are read before the angle change and written back after it, so the shape
    /// keeps its size across the change. The angle d becomes Angle2.Straight − d, which mirrors it,
    /// so calling Begin twice restores the original angle.
    /// </summary>
    public virtual void Begin() {
      double width = Width;
      double height = Height;
      Fill.Degrees = Angle2.Straight.Degrees - Fill.Degrees;
      Width = width;
      Height = height;
    }

    /// <summary>
    /// Negates the fill angle, for example 30 to −30, and keeps width and height as in Begin; a
    /// second call restores the angle.
    /// </summary>
    public virtual void End() {
      double width = Width;
      double height = Height;
      Fill.Degrees = -Fill.Degrees;
      Width = width;
      Height = height;
    }

    /// <summary>
    /// Subtracts one Angle2.Right from the fill angle; it undoes Select, and width and height are
    /// restored the same way.
    /// </summary>
    public virtual void Deselect() {
      double width = Width;
      double height = Height;
      Fill.Degrees -= Angle2.Right.Degrees;
      Width = width;
      Height = height;
    }

    /// <summary>
    /// Adds one Angle2.Right to the fill angle, which Deselect takes away again.
    /// </summary>
    public virtual void Select() {
      double width = Width;
      double height = Height;
      Fill.Degrees += Angle2.Right.Degrees;
      Width = width;
      Height = height;
    }

    protected abstract void ApplyEdit(object source, double dx, double dy, bool snap, PointSnapper snapper);
  }

  /// <summary>
  /// Grid snapper: GetSnapPoints and GetSnapLines build and cache the grid for a view, then
  /// SnapPoint, Measure, MeasureFlagged and OffsetVector compare shapes against it. The per-mode
  /// tables decide which grid parts each SizeMode uses and which angle tolerance and step apply.
  /// </summary>
  internal class SnapGrid : PointSnapper {
    readonly double minSpacing;
    readonly double maxSpacing;
    readonly double snapDistance;
    readonly Dictionary<SizeMode, Angle2> angleTolerances;
    readonly Dictionary<SizeMode, Angle2> angleSteps;
    readonly Dictionary<SizeMode, Quality> snapStyles;
    double gridSpacing;
    /// <summary>
    /// Inputs of the last GetSnapPoints build; if any argument differs on the next call, or
    /// forceRebuild is set, the lists are rebuilt.
    /// </summary>
    float pointsMinX;
    float pointsMinY;
    float pointsMaxX;
    float pointsMaxY;
    float pointsScale;
    float pointsOriginX;
    float pointsOriginY;
    /// <summary>
    /// Inputs of the last GetSnapLines build. linesScale is also read by SnapPoint, Measure,
    /// MeasureFlagged, GetWeight and BuildScaleMarks to turn snapDistance into world units.
    /// </summary>
    float linesMinX;
    float linesMinY;
    float linesMaxX;
    float linesMaxY;
    float linesScale;
    float linesOriginX;
    float linesOriginY;
    /// <summary>
    /// Spacing chosen by the last ComputeStart call; GetSnapPoints and GetSnapLines both overwrite
    /// it, and BuildScaleMarks and GetSnapStep return or use the latest value.
    /// </summary>
    float step;

    /// <summary>
    /// gridPoints holds every grid point of the last build; snapPoints holds the same points only
    /// when that build used Quality.Low, and is empty otherwise.
    /// </summary>
    List<PointF> gridPoints;
    List<PointF> snapPoints;
    List<Segment> horizontalLines;
    List<Segment> verticalLines;

    List<Segment> snapLines;

    bool pointsAdaptive;
    bool linesAdaptive;
    Quality pointsQuality, linesQuality;

    /// <summary>
    /// Each SizeMode gets its own angle tolerance, angle step and snap quality; OffsetVector,
    /// SnapPoint and both Measure methods look these up by mode.
    /// </summary>
    public SnapGrid(double gridSpacing, double minSpacing, double maxSpacing, double snapDistance, double toleranceNone, double toleranceSmall, double toleranceMedium, double toleranceLarge, double stepNone, double stepSmall, double stepMedium, double stepLarge, Quality qualityNone, Quality qualitySmall, Quality qualityMedium, Quality qualityLarge) {
      this.gridSpacing = gridSpacing;
      this.minSpacing = minSpacing;
      this.maxSpacing = maxSpacing;
      this.snapDistance = snapDistance;
      angleTolerances = new Dictionary<SizeMode, Angle2>() {
        { SizeMode.None, new Angle2(toleranceNone) },
        { SizeMode.Small, new Angle2(toleranceSmall) },
        { SizeMode.Medium, new Angle2(toleranceMedium) },
        { SizeMode.Large, new Angle2(toleranceLarge) }
      };
      angleSteps = new Dictionary<SizeMode, Angle2>() {
        { SizeMode.None, new Angle2(stepNone) },
        { SizeMode.Small, new Angle2(stepSmall) },
        { SizeMode.Medium, new Angle2(stepMedium) },
        { SizeMode.Large, new Angle2(stepLarge) }
      };
      snapStyles = new Dictionary<SizeMode, Quality>() {
        { SizeMode.None, qualityNone },
        { SizeMode.Small, qualitySmall },
        { SizeMode.Medium, qualityMedium },
        { SizeMode.Large, qualityLarge }
      };
    }

    public double GridSpacing {
      get { return gridSpacing; }
      // Values below 0.001 are raised to 0.001. All cached lists are cleared so that the next
      // build call rebuilds them, even if its other arguments are unchanged.
      set {
        if (value == gridSpacing) {
          return;
        }
        else {
          gridSpacing = Math.Max(0.001, value);
          horizontalLines = null;
          verticalLines = null;
          snapLines = null;
          gridPoints = null;
          snapPoints = null;
        }
      }
    }

    /// <summary>
    /// Returns the cached snapPoints unless an input changed. The scan walks x from the first grid
    /// column at or below minX while x &lt; maxX, and y the same way, adding one point per step.
    /// </summary>
    public List<PointF> GetSnapPoints(float minX, float maxX, float minY, float maxY, float originX, float originY, float scale, Quality quality, bool adaptive, bool forceRebuild) {
      if (gridPoints == null
        || pointsMinX != minX
        || pointsMinY != minY
        || pointsMaxX != maxX
        || pointsMaxY != maxY
        || pointsScale != scale
        || pointsOriginX != originX
        || pointsOriginY != originY
        || pointsQuality != quality
        || pointsAdaptive != adaptive
        || forceRebuild) {
        // Without adaptive spacing, a grid step shorter than 10 units at this scale yields empty
        // lists instead of a dense grid.
        if (!adaptive && (double)gridSpacing * scale < 10) {
          snapPoints = new List<PointF>();
          gridPoints = new List<PointF>();
        }
        else if (minY <= maxY || minX <= maxX) {
          gridPoints = new List<PointF>();
          snapPoints = new List<PointF>();
          // ComputeStart must run before startY is computed, because it sets the step that the y
          // formula uses.
          float startX = ComputeStart(minX, originX, scale, adaptive);
          float startY = minY - ((minY - originY) % step);
          // move to the next lowest line if current y pos is above minY
          while (startY > minY) startY -= step;
          float x = startX;
          while (x < maxX) {
            float y = startY;
            while (y < maxY) {
              gridPoints.Add(new PointF(x, y));
              // Only Quality.Low exposes the points for snapping; other qualities still fill
              // gridPoints.
              if (quality == Quality.Low) {
                snapPoints.Add(new PointF(x, y));
              }

              y += step;
            }

            x += step;
          }
        }

        pointsMinX = minX;
        pointsMinY = minY;
        pointsMaxX = maxX;
        pointsMaxY = maxY;
        pointsScale = scale;
        pointsOriginX = originX;
        pointsOriginY = originY;
        pointsQuality = quality;

        pointsAdaptive = adaptive;
      }

      return snapPoints;
    }

    /// <summary>
    /// Finds the adaptive step and the first grid line at or below min. Example: gridSpacing 10,
    /// scale 5, maxSpacing 40, adaptive: 10·5=50 &gt; 40, so step becomes 10/2=5, giving 25 ≤ 40.
    /// </summary>
    float ComputeStart(float min, float origin, float scale, bool adaptive) {
      float[] factors = { 2, 2.5f, 2 };
      step = (float)gridSpacing;
      int level = 0;
      // Shrinking divides by 2, 2.5 and 2 in turn, giving steps of 10, 5, 2, 1, 0.5. Growing uses
      // the same factors in reverse order, so every step stays in a 1-2-5 series.
      while (step * scale > maxSpacing && adaptive) {
        step /= factors[-level % factors.Length];
        --level;
      }

      while (step * scale < minSpacing && adaptive) {
        // For negative levels the index maps −1 to 2 and −2 to 1, so growing undoes the divisions
        // in reverse order. For levels of zero or more it cycles 2, 2.5, 2.
        step *= factors[level >= 0 ? level % factors.Length : (level % factors.Length) == 0 ? 0 : 3 + (level % factors.Length)];
        ++level;
      }

      // C#'s % keeps the sign of min, so for min −13, origin 0, step 5: −13 − (−3) = −10, which
      // lies above min; the loop lowers it to −15.
      float start = min - ((min - origin) % step);

      while (start > min) {
        start -= step;
      }

      return start;
    }

    bool LinesXChanged(float minX, float maxX) {
      return linesMinX != minX || linesMaxX != maxX;
    }

    bool LinesYChanged(float minY, float maxY) {
      return linesMinY != minY || linesMaxY != maxY;
    }

    bool LinesOriginChanged(float originX, float originY) {
      return linesOriginX != originX || linesOriginY != originY;
    }

    /// <summary>
    /// Builds vertical and horizontal grid segments covering the view, snapped outward to grid
    /// lines, and caches them under the same rebuild rule as GetSnapPoints.
    /// </summary>
    public List<Segment> GetSnapLines(float minX, float maxX, float minY, float maxY, float originX, float originY, float scale, Quality quality, bool adaptive, bool forceRebuild) {
      if (LinesMissing() || LinesXChanged(minX, maxX) || LinesYChanged(minY, maxY) || linesScale != scale || LinesOriginChanged(originX, originY) || linesQuality != quality
        || linesAdaptive != adaptive || forceRebuild) {
        if (!adaptive && (double)gridSpacing * scale < 10) {
          snapLines = new List<Segment>();
          verticalLines = new List<Segment>();
          horizontalLines = new List<Segment>();
        }
        else if (minY <= maxY || minX <= maxX) {
          horizontalLines = new List<Segment>();
          verticalLines = new List<Segment>();
          snapLines = new List<Segment>();
          float startX = ComputeStart(minX, originX, scale, adaptive);
          // Rounds maxX up to a grid line: maxX 23, origin 0, step 5 gives 20, which the loop
          // raises to 25.
          float endX = maxX - ((maxX - originX) % step);

          // move to the next highest line if current x pos is below maxX
          while (endX < maxX) {
            endX += step;
          }

          float startY = minY - ((minY - originY) % step);

          // move to the next lowest line if current y pos is above minY
          while (startY > minY) startY -= step;

          float endY = maxY - ((maxY - originY) % step);

          // move to the next highest line if current y pos is below maxY
          while (endY < maxY) endY += step;

          // Loops stop before endX and endY, so a vertical line lies on startX and each step after
          // it up to but not including endX; horizontal lines span the full startX to endX width.
          float x = startX;
          while (x < endX) {
            verticalLines.Add(new Segment(new PointF(x, startY), new PointF(x, endY)));
            // Vertical lines become snap lines for VerticalLines or Best, horizontal ones for
            // Medium or Best; Low snaps neither here.
            if (quality == Quality.VerticalLines || quality == Quality.Best) {
              snapLines.Add(new Segment(new PointF(x, startY), new PointF(x, endY)));
            }

            x += step;
          }

          float y = startY;
          while (y < endY) {
            horizontalLines.Add(new Segment(new PointF(startX, y), new PointF(endX, y)));
            if (quality == Quality.Medium || quality == Quality.Best) {
              snapLines.Add(new Segment(new PointF(startX, y), new PointF(endX, y)));
            }

            y += step;
          }
        }

        linesMinX = minX;
        linesMinY = minY;
        linesMaxX = maxX;
        linesMaxY = maxY;
        linesScale = scale;
        linesOriginX = originX;
        linesOriginY = originY;
        linesQuality = quality;

        linesAdaptive = adaptive;
      }

      return snapLines;
    }

    /// <summary>
    /// The lines count as missing when either direction's list is null, for example after a
    /// GridSpacing change.
    /// </summary>
    bool LinesMissing() {
      return horizontalLines == null || verticalLines == null;
    }

    /// <summary>
    /// Tries three stages in priority order and returns at the first that finds a candidate. The
    /// stages are: target points onto grid points, target points onto grid lines, and target lines
    /// onto grid lines. Within a stage the smallest squared distance under the threshold wins.
    /// </summary>
    public override PointF SnapPoint(PointF position, List<PointF> targetPoints, List<Segment> targetLines, SizeMode mode) {
      if (targetPoints == null) {
        throw new ArgumentNullException("targetPoints");
      }

      if (targetLines == null) {
        throw new ArgumentNullException("targetLines");
      }

      if (snapStyles == null) {
        throw new NullReferenceException("_snapStyle");
      }

      // 1 / linesScale turns one screen unit into world units, so snapDistance is given in screen
      // units; linesScale comes from the last GetSnapLines call.
      float magnetSnapThreshold = 1 / linesScale;
      float maxDistance = float.MaxValue;
      PointF snappedPosition = position;
      float pointThreshold = (float)(magnetSnapThreshold * snapDistance * GeometryMath.MagnetFactor);
      float pointThresholdSquared = pointThreshold * pointThreshold;
      // Point snapping runs only for Best or Low, and its threshold is widened by
      // GeometryMath.MagnetFactor.
      bool allSnaps = snapStyles[mode] == Quality.Best;
      bool pointsOnly = snapStyles[mode] == Quality.Low;
      if (gridPoints != null && (allSnaps || pointsOnly)) {
        // The position moves by the vector that brings the target onto the grid point: target
        // (3,4), grid (5,5) gives (2,1), so position (10,10) becomes (12,11). maxDistance holds
        // the smallest squared distance so far.
        foreach (var target in targetPoints) {
          foreach (var gridPoint in gridPoints) {
            var dx = gridPoint.X - target.X;
            var dy = gridPoint.Y - target.Y;
            var distance = dx * dx + dy * dy;
            if (distance < pointThresholdSquared && distance < maxDistance) {
              snappedPosition = new PointF(position.X + dx, position.Y + dy);
              maxDistance = distance;
            }
          }
        }
      }

      // Any accepted point ends the search, so a point snap always takes precedence over a line
      // snap.
      if (maxDistance != float.MaxValue) {
        return snappedPosition;
      }

      float lineThreshold = (float)(magnetSnapThreshold * snapDistance);
      float lineThresholdSquared = lineThreshold * lineThreshold;

      var gridLines = new List<Segment>();

      // Low includes both line directions here, even though it adds no snap lines in GetSnapLines.
      if (horizontalLines != null && (snapStyles[mode] == Quality.Medium || allSnaps || pointsOnly)) {
        gridLines.AddRange(horizontalLines);
      }

      if (verticalLines != null && (snapStyles[mode] == Quality.VerticalLines || allSnaps || pointsOnly)) {
        gridLines.AddRange(verticalLines);
      }

      foreach (var target in targetPoints) {
        foreach (var line in gridLines) {
          var start = line.Start;
          // Skips vertical lines whose X, and horizontal lines whose Y, lie farther than
          // lineThreshold from the target before calling GeometryMath.Project.
          if (start.X == line.End.X && (start.X - lineThreshold > target.X || start.X + lineThreshold < target.X)
            || start.Y == line.End.Y && (start.Y - lineThreshold > target.Y || start.Y + lineThreshold < target.Y)) {
            continue;
          }

          // The projection offset is subtracted from the position, whereas the other two stages
          // add their offsets.
          var offset = GeometryMath.Project(target, start, line.End);
          var distance = offset.X * offset.X + offset.Y * offset.Y;
          if (distance < lineThresholdSquared && distance < maxDistance) {
            snappedPosition = new PointF(position.X - offset.X, position.Y - offset.Y);
            maxDistance = distance;
          }
        }
      }

      if (maxDistance != float.MaxValue) {
        return snappedPosition;
      }

      // Last stage: each target line is compared with each grid line. Pairs for which Project
      // returns NaN in X are skipped, and the best offset is added to the position.
      foreach (var targetLine in targetLines) {
        foreach (var line in gridLines) {
          var offset = GeometryMath.Project(targetLine.Start, targetLine.End, line.Start, line.End);
          if (float.IsNaN(offset.X) || float.IsNaN(offset.X)) {
            continue;
          }

          var distance = offset.X * offset.X + offset.Y * offset.Y;
          if (distance < lineThresholdSquared && distance < maxDistance) {
            snappedPosition = new PointF(position.X + offset.X, position.Y + offset.Y);
            maxDistance = distance;
          }
        }
      }

      return snappedPosition;
    }

    /// <summary>
    /// Returns the signed distance of the grid line nearest to any segment, within snapDistance
    /// screen units without MagnetFactor, or 0 when none is close. It reads the line lists built by
    /// GetSnapLines.
    /// </summary>
    public override double Measure(List<Segment> segments, SizeMode mode) {
      float threshold = 1 / linesScale;
      float nearest = float.NaN;

      var gridLines = new List<Segment>();

      if (snapStyles[mode] == Quality.Medium || snapStyles[mode] == Quality.Best || snapStyles[mode] == Quality.Low) {
        gridLines.AddRange(horizontalLines);
      }

      if (snapStyles[mode] == Quality.VerticalLines || snapStyles[mode] == Quality.Best || snapStyles[mode] == Quality.Low) {
        gridLines.AddRange(verticalLines);
      }

      foreach (var segment in segments) {
        foreach (var line in gridLines) {
          var offset = GeometryMath.Project(segment.Start, segment.End, line.Start, line.End);
          if (float.IsNaN(offset.X) || float.IsNaN(offset.X)) {
            continue;
          }

          // The sign comes from the cross product of the segment direction and the offset:
          // direction (1,0) and offset (0,2) give 1·2 − 0·0 = 2, so the distance is +2. Lines on
          // the other side give negative values.
          var distance = (float)(Math.Sqrt(offset.X * offset.X + offset.Y * offset.Y) *
            Math.Sign(
              (segment.End.X - segment.Start.X) * offset.Y -
              (segment.End.Y - segment.Start.Y) * offset.X));

          if (Math.Abs(distance) < threshold * snapDistance) {
            if (float.IsNaN(nearest) || Math.Abs(distance) < Math.Abs(nearest)) {
              nearest = distance;
            }
          }
        }
      }

      // No grid line within range is reported as 0, the same as a segment lying exactly on a line.
      if (float.IsNaN(nearest)) nearest = 0;

      return nearest;
    }

    /// <summary>
    /// For each segment and grid line, extends the segment from its start along its direction to
    /// the grid line and measures from the segment's end to that intersection. The nearest result
    /// within the magnet-widened threshold is returned with its sign, or 0 if there is none.
    /// </summary>
    public override double MeasureFlagged(List<Segment> segments, bool scaleByLength, SizeMode mode) {
      float threshold = 1 / linesScale;
      float nearest = float.NaN;
      float shortestLength = float.NaN;

      // shortestLength is the length of the shortest segment and is used only for scaleByLength.
      foreach (var segment in segments) {
        var length = (float)Math.Sqrt(
          ((segment.End.X - segment.Start.X) * (segment.End.X - segment.Start.X)) +
          ((segment.End.Y - segment.Start.Y) * (segment.End.Y - segment.Start.Y)));
        if (float.IsNaN(shortestLength) || length < shortestLength) {
          shortestLength = length;
        }
      }

      var gridLines = new List<Segment>();

      if (snapStyles[mode] == Quality.Medium || snapStyles[mode] == Quality.Best || snapStyles[mode] == Quality.Low) {
        gridLines.AddRange(horizontalLines);
      }

      if (snapStyles[mode] == Quality.VerticalLines || snapStyles[mode] == Quality.Best || snapStyles[mode] == Quality.Low) {
        gridLines.AddRange(verticalLines);
      }

      foreach (var segment in segments) {
        foreach (var line in gridLines) {
          // The segment is passed as its start point plus an Angle2 built from its dy and dx, so
          // the intersection is with the whole line through the segment, not just its span.
          var intersection = GeometryMath.SegmentLineIntersection(
            segment.Start.X, segment.Start.Y,
            new Angle2(segment.End.Y - segment.Start.Y, segment.End.X - segment.Start.X),
              line.Start.X, line.Start.Y, line.End.X, line.End.Y);
          var offset = new PointF(intersection.X - segment.End.X, intersection.Y - segment.End.Y);

          if (float.IsNaN(offset.X) || float.IsNaN(offset.X)) {
            continue;
          }

          var distance = (float)Math.Sqrt(
            offset.X * offset.X + offset.Y * offset.Y);

          // Scales each distance by shortestLength over this segment's length: shortest 2, this
          // segment 4, raw distance 1 gives 0.5, which makes distances on segments of different
          // lengths comparable.
          if (scaleByLength) {
            // scale offset distance according to segment length
            distance *= shortestLength / (float)Math.Sqrt(
            ((segment.End.X - segment.Start.X) * (segment.End.X - segment.Start.X)) +
            ((segment.End.Y - segment.Start.Y) * (segment.End.Y - segment.Start.Y)));
          }

          // The distance turns negative when GeometryMath.Project of the intersection against the
          // segment returns less than 1.
          if (GeometryMath.Project(intersection.X, intersection.Y, segment.Start.X, segment.Start.Y, segment.End.X, segment.End.Y) < 1) {
            distance *= -1;
          }

          if (Math.Abs(distance) < threshold * snapDistance * GeometryMath.MagnetFactor) {
            if (float.IsNaN(nearest) || Math.Abs(distance) < Math.Abs(nearest)) {
              nearest = distance;
            }
          }
        }
      }

      if (float.IsNaN(nearest)) nearest = 0;

      return nearest;
    }

    /// <summary>
    /// Returns the smallest angle correction that turns any segment onto a multiple of the mode's
    /// angle step within the mode's tolerance, or 0 when none fits. Example: step 45, direction
    /// 50°, tolerance 10° gives 45 − 50 = −5°.
    /// </summary>
    public override Angle2 OffsetVector(List<Segment> segments, SizeMode mode) {
      var result = new Angle2();

      foreach (var segment in segments) {
        var direction = new Angle2((segment.End.Y - segment.Start.Y), (segment.End.X - segment.Start.X));
        // Candidates run from −180 upward while below 180, so the step for each mode must be
        // positive or this loop never ends.
        for (double angle = -180; angle < 180; angle += angleSteps[mode].Degrees) {
          var difference = new Angle2(angle - direction.Degrees);

          if (Math.Abs(difference.Degrees) <= angleTolerances[mode].Degrees) {
            if (result.IsUndefined || Math.Abs(difference.Degrees) < Math.Abs(result.Degrees)) {
              result = difference;
            }
          }
        }
      }

      if (result.IsUndefined) result.Degrees = 0;

      return result;
    }

    /// <summary>
    /// Step from the most recent point or line build, not necessarily GridSpacing once adaptive
    /// spacing has changed it.
    /// </summary>
    public float GetSnapStep() {
      return step;
    }

    /// <summary>
    /// snapDistance expressed in world units at the last line-build scale.
    /// </summary>
    public override double GetWeight() {
      return snapDistance / linesScale;
    }

    /// <summary>
    /// Draws a scale bar one grid step wide above the first grid column near the left of the last
    /// line view. The bar has arrowheads at both ends and a label with the step converted by
    /// unitFactor; without a visible grid the list is empty.
    /// </summary>
    public List<GraphicsPath> BuildScaleMarks(float barHeight, float baseY, float offsetY, float margin, float arrowSize, float textOffset, Font font, double unitFactor, string unit) {
      var returnValue = new List<GraphicsPath>();

      // Same visibility rule as the line build, using the stored linesAdaptive and linesScale
      // instead of arguments.
      if (linesAdaptive || (double)gridSpacing * linesScale >= 10) {
        // left becomes the first grid line at or after linesMinX; the next loop only lowers it if
        // it lies more than one step past linesMinX.
        float left = linesMinX - ((linesMinX - linesOriginX) % step);
        while (left < linesMinX) left += step; // (left - linesOriginX) % step == 0

        // move to the next lowest line if current x pos is above linesMinX
        while (left > linesMinX + step) left -= step;

        // Example: left 10, step 20, margin 1, arrowSize 2 gives a bar from x 13 to 27. The arrow
        // tips are at 11 and 29 with their bases at 13 and 27.
        var bar = new GraphicsPath();
        bar.AddRectangle(new RectangleF(
          left + margin + arrowSize, baseY + offsetY - barHeight / 2,
          step - (2 * (margin + arrowSize)), barHeight));
        returnValue.Add(bar);

        var leftArrow = new GraphicsPath();
        leftArrow.AddLine(
          left + margin, baseY + offsetY,
          left + margin + arrowSize, baseY + offsetY - arrowSize);
        leftArrow.AddLine(
          left + margin + arrowSize, baseY + offsetY - arrowSize,
          left + margin + arrowSize, baseY + offsetY + arrowSize);
        leftArrow.CloseFigure();
        returnValue.Add(leftArrow);

        var rightArrow = new GraphicsPath();
        rightArrow.AddLine(
          left + step - margin, baseY + offsetY,
          left + step - margin - arrowSize, baseY + offsetY - arrowSize);
        rightArrow.AddLine(
          left + step - margin - arrowSize, baseY + offsetY - arrowSize,
          left + step - margin - arrowSize, baseY + offsetY + arrowSize);
        rightArrow.CloseFigure();
        returnValue.Add(rightArrow);

        var text = new GraphicsPath();
        // "0.##" keeps at most two decimals, so step 0.125 with unitFactor 1 is shown as 0.13.
        text.AddString(
          (step * unitFactor).ToString("0.##") + " " + unit,
          font.FontFamily, // Font _f
          (int)font.Style,  // FontStyle _s
          font.Size,        // single _emsize
          new PointF(),    // pointF _origin
          StringFormat.GenericDefault);     // default values are ok

        // The text outline is mirrored in Y before placement, so its bounds are measured on the
        // mirrored shape.
        var flip = new Matrix();
        flip.Scale(1, -1);
        text.Transform(flip);

        var bounds = text.GetBounds();
        // Centres the label horizontally on the bar at left + step/2 and puts its top edge at
        // baseY + offsetY + textOffset.
        var move = new Matrix();
        move.Translate(
          left + step / 2 - bounds.Left - bounds.Width / 2, baseY + offsetY + textOffset - bounds.Top);
        text.Transform(move);

        returnValue.Add(text);
      }

      return returnValue;
    }
  }

  /// <summary>
  /// Lower and upper limit values, each with its own enable flag, plus an overall active flag;
  /// CopyTo, IsEqualTo, LoadFrom and SaveTo each handle all five fields.
  /// </summary>
  internal class LimitRange : ObjectBase {
    /// <summary>
    /// These static values are read by the constructor and Reset at call time, so changing them
    /// affects limits created or reset afterwards.
    /// </summary>
    public static double DefaultUpperLimit = 8;
    public static double DefaultLowerLimit = 3;

    double upperLimit;
    public double UpperLimit {
      get { return upperLimit; }
      set { upperLimit = value; }
    }

    double lowerLimit;
    public double LowerLimit {
      get { return lowerLimit; }
      set { lowerLimit = value; }
    }

    bool upperLimitEnabled;
    public bool UpperLimitEnabled {
      get { return upperLimitEnabled; }
      set { upperLimitEnabled = value; }
    }

    bool lowerLimitEnabled;

    public bool IsActive {
      get { return isActive; }
      set { isActive = value; }
    }

    bool isActive;
    public bool LowerLimitEnabled {
      get { return lowerLimitEnabled; }
      set { lowerLimitEnabled = value; }
    }

    public LimitRange() {
      isActive = false;
      upperLimit = DefaultUpperLimit;
      lowerLimit = DefaultLowerLimit;
    }

    public void CopyTo(LimitRange target) {
      target.isActive = isActive;
      target.lowerLimit = lowerLimit;
      target.upperLimit = upperLimit;
      target.lowerLimitEnabled = lowerLimitEnabled;
      target.upperLimitEnabled = upperLimitEnabled;
    }

    public void ycmf(LimitRange target) {
      CopyTo(target);
    }

    /// <summary>
    /// Differences below double.Epsilon, the smallest positive double, count as equal, so in
    /// practice only identical values match.
    /// </summary>
    public bool IsEqualTo(LimitRange other) {
      return
        isActive == other.isActive
          && Math.Abs(upperLimit - other.upperLimit) < double.Epsilon
          && Math.Abs(lowerLimit - other.lowerLimit) < double.Epsilon
          && lowerLimitEnabled == other.lowerLimitEnabled
          && upperLimitEnabled == other.upperLimitEnabled;
    }

    /// <summary>
    /// Each field is passed to ArchiveValues.Exchange with its current value under "UpperLimit",
    /// "LowerLimit" and so on, and replaced by the result.
    /// </summary>
    public void LoadFrom(SourceTarget store, string prefix) {
      upperLimit = ArchiveValues.Exchange(store, prefix, "UpperLimit", upperLimit);
      lowerLimit = ArchiveValues.Exchange(store, prefix, "LowerLimit", lowerLimit);
      upperLimitEnabled = ArchiveValues.Exchange(store, prefix, "UpperLimitEnabled", upperLimitEnabled);
      lowerLimitEnabled = ArchiveValues.Exchange(store, prefix, "LowerLimitEnabled", lowerLimitEnabled);
      isActive = ArchiveValues.Exchange(store, prefix, "IsActive", isActive);
    }

    /// <summary>
    /// Uses the same helper and the same keys as LoadFrom, so any renamed key must change in both
    /// methods.
    /// </summary>
    public void SaveTo(SourceTarget store, string prefix) {
      ArchiveValues.Exchange(store, prefix, "UpperLimit", upperLimit);
      ArchiveValues.Exchange(store, prefix, "LowerLimit", lowerLimit);
      ArchiveValues.Exchange(store, prefix, "UpperLimitEnabled", upperLimitEnabled);
      ArchiveValues.Exchange(store, prefix, "LowerLimitEnabled", lowerLimitEnabled);
      ArchiveValues.Exchange(store, prefix, "IsActive", isActive);
    }

    /// <summary>
    /// Restores the default limits and turns both enable flags off, but leaves IsActive as it is.
    /// </summary>
    public void Reset() {
      upperLimit = DefaultUpperLimit;
      lowerLimit = DefaultLowerLimit;
      upperLimitEnabled = false;
      lowerLimitEnabled = false;
    }
  }
}
