using System;
using System.Collections.Generic;
using System.Drawing;
using BRASATRA.Focus.Model;
using System.Drawing.Drawing2D;

namespace LineArrayPlugin {
  /// <summary>
  /// Represents an editable line segment shape with start, end, centre and rotation handles.
  /// </summary>
  internal class LineSegment : ShapeElement {
    /// <summary>
    /// Direction of the rotation handle when the current rotation drag began.
    /// </summary>
    private readonly Angle2 dragStartAngle;
      
    /// <summary>Backing field for <see cref="Label"/>.</summary>
    private string label;
    /// <summary>Handle for the end point. <see cref="SyncHandles"/></summary>
    private DragHandle endHandle;
    /// <summary>Handle for the start point. <see cref="SyncHandles"/></summary>
    private DragHandle startHandle;
    /// <summary>Handle for the rotation. <see cref="SyncHandles"/></summary>
    private SkewedHandle rotationHandle;
    /// <summary>Backing field for <see cref="Direction"/>.
    /// If null, the direction has not been computed yet.</summary>
    private Angle2 direction;
    /// <summary>Start point X coordinate.</summary>
    private double x1;
    /// <summary>Start point Y coordinate.</summary>
    private double y1;
    /// <summary>End point X coordinate.</summary>
    private double x2;
    /// <summary>End point Y coordinate.</summary>
    private double y2;
    /// <summary>Backing field for <see cref="Placement"/>.</summary>
    private PlacementOptions placement = null;

    /// <summary>
    /// Constructor.
    /// </summary>
    public LineSegment(double startX, double startY, double endX, double endY, string name) {
      // Starts undefined. It becomes defined only on the first step of a rotation drag, which is
      // how SyncHandles and DragRotation tell a drag is running.
      dragStartAngle = new Angle2();
      x1 = startX;
      x2 = endX;
      y1 = startY;
      y2 = endY;
      Label = name;
      Placement = new PlacementOptions();
    }
      
    /// <summary>
    /// Constructor.
    /// </summary>
    public LineSegment(double startX, double startY, double endX, double endY) : this(startX,startY,endX,endY,BRASATRA.Focus.Strings.segs) {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public LineSegment(string name) : this(-5, 0, 5, 0, name) {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public LineSegment() : this(BRASATRA.Focus.Strings.segs) {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public LineSegment(SourceTarget source, string key) {
      dragStartAngle = new Angle2();
      // Placement is created before Assign, because Assign loads into it.
      Placement = new PlacementOptions();
      Assign(source, key);
    }

    /// <summary>
    /// Gets and sets the placement options saved with this segment.
    /// </summary>
    public PlacementOptions Placement {
      get { return placement; }
      set { placement = value; }
    }

    /// <summary>
    /// See <see cref="ShapeElement.Label"/>.
    /// </summary>
    public override string Label {
      get { return label; }
      set { label = value; }
    }

    /// <summary>
    /// Gets and sets the start point X coordinate.
    /// </summary>
    public double X1 {
      get { return x1; }
      set {
        // A value that would put the start point on the end point is ignored, so these setters
        // never give a zero-length segment. The cached direction is only marked stale, not
        // recomputed.
        if (value == x2 && y1 == y2) {
          return;
        }
        x1 = value;
        if (direction != null) direction.IsUndefined = true;
      }
    }

    /// <summary>
    /// Gets and sets the end point X coordinate.
    /// </summary>
    public double X2 {
      get { return x2; }
      set {
        // Same zero-length guard as X1, here against the start point.
        if (value == x1 && y1 == y2) {
          return;
        }
        x2 = value;
        if (direction != null) direction.IsUndefined = true;
      }
    }

    /// <summary>
    /// Gets and sets the start point Y coordinate.
    /// </summary>
    public double Y1 {
      get { return y1; }
      set {
        // Same zero-length guard as X1, for the Y coordinate.
        if (value == y2 && x1 == x2) {
          return;
        }
        y1 = value;
        if (direction != null) direction.IsUndefined = true;
      }
    }

    /// <summary>
    /// Gets and sets the end point Y coordinate.
    /// </summary>
    public double Y2 {
      get { return y2; }
      set {
        // Same zero-length guard as X1, for the Y coordinate.
        if (value == y1 && x1 == x2) {
          return;
        }
        y2 = value;
        if (direction != null) direction.IsUndefined = true;
      }
    }

    /// <summary>
    /// <see cref="X2"/> - <see cref="X1"/>.
    /// </summary>
    private double DeltaX { 
      get => X2-X1; set {
        X2=X1+value;
      }
    }
    /// <summary>
    /// <see cref="Y2"/> - <see cref="Y1"/>.
    /// </summary>
    private double DeltaY { 
      get => Y2-Y1; set {
        Y2=Y1+value;
      }
    }
    /// <summary>
    /// Moving the centre shifts both ends by the same amount, writing the fields directly, so the
    /// length is kept. Example: ends at -5 and 5 with MidX set to 3 become -2 and 8.
    /// </summary>
    public double MidX {
      get {
        return (X1+X2)/2;
      }
      set {
        var rt=value-MidX;
        x1+=rt;
        x2+=rt;
        if (direction!=null) direction.IsUndefined=true;
      }
    }
    public double MidY {
      get {
        return (Y1+Y2)/2;
      }
      set {
        var rt=value-MidY;
        y1+=rt;
        y2+=rt;
        if (direction!=null) direction.IsUndefined=true;
      }
    }
    public double Length {
      get {
        return Math.Sqrt(DeltaX*DeltaX+DeltaY*DeltaY);
      }
      set {
        // Zero or negative lengths are ignored. The start point stays and both deltas scale by the
        // same factor. Example: length 10 set to 5 halves DeltaX and DeltaY.
        if (value>0) {
          double c=value/Length;
          DeltaX*=c;
          DeltaY*=c;   
        }
      }
    }
    /// <summary>
    /// Gets and sets the direction from the start point to the end point.
    /// Setting it keeps the start point and the length.
    /// </summary>
    public Angle2 Direction {
      get {
        // The first access goes through the setter. The setter rebuilds the end point from the
        // current length and this angle, then creates the cache.
        if (direction==null) {
          Direction=new Angle2(DeltaY,DeltaX);
          return direction;
        }
        // Recomputed lazily after a coordinate change has marked it stale.
        if (direction.IsUndefined) direction.Radians = GeometryMath.Atan(DeltaX, DeltaY);
        return direction;
      }
      set {
        double an=Length;
        DeltaX=an*value.Cos;
        DeltaY=an*value.Sin;
        // The cache is built from the new deltas and value itself is not stored, so later changes
        // to value do not reach this segment.
        if (direction==null) direction=new Angle2(DeltaY,DeltaX);
      }
    }

    /// <summary>
    /// Gets and sets the start point.
    /// </summary>
    public PointF StartPoint { get {
        return new PointF((float)x1,(float)y1);
      } set {
        // Ignored when the new start would coincide with the end point.
        if (value.X == x2 && value.Y == y2) {
          return;
        }
        x1 = value.X;
        y1 = value.Y;
        if (direction != null) {
          direction.IsUndefined = true;
        }
      }
    }

    /// <summary>
    /// Gets and sets the end point.
    /// </summary>
    public PointF EndPoint {
      get { return new PointF((float)x2, (float)y2); } set {
        // Ignored when the new end would coincide with the start point.
        if (value.X == x1 && value.Y == y1) {
          return;
        }
        x2 = value.X;
        y2 = value.Y;
        if (direction != null) {
          direction.IsUndefined = true;
        }
      } 
    }

    /// <summary>
    /// Gets and sets the centre point.
    /// </summary>
    public PointF MidPoint { get {
        return new PointF((float)MidX, (float)MidY);
      } set {
        MidX = value.X;
        MidY = value.Y;
      }
    }

    /// <summary>
    /// Gets this line as a <see cref="LineArrayPlugin.Segment"/>.
    /// </summary>
    public Segment AsSegment { get {
        return new Segment(StartPoint,EndPoint);
      }
    }

    /// <summary>
    /// See <see cref="ShapeElement.Width"/>.
    /// </summary>
    public override double Width {
      // Width and Height carry the centre coordinates. The mirror and turn methods below rely on
      // this to restore the centre.
      get { return MidX; }
      set { MidX = value; }
    }

    /// <summary>
    /// See <see cref="ShapeElement.Height"/>.
    /// </summary>
    public override double Height {
      get { return MidY; }
      set { MidY = value; }
    }

    /// <summary>
    /// See <see cref="ShapeElement.Left"/>.
    /// </summary>
    public override double Left {
      // Left and Top move only the start point.
      get { return X1; }
      set { X1 = value; }
    }

    /// <summary>
    /// See <see cref="ShapeElement.Top"/>.
    /// </summary>
    public override double Top {
      get { return Y1; }
      set { Y1 = value; }
    }

    /// <summary>
    /// See <see cref="ShapeElement.Fill"/>.
    /// </summary>
    public override Angle2 Fill {
      get { return Direction; }
    }

    /// <summary>
    /// Raised when the segment has been changed by editing.
    /// </summary>
    public event SelectHandler Changed2;

    /// <summary>
    /// See <see cref="ShapeElement.GetPath"/>.
    /// </summary>
    public override GraphicsPath GetPath() {
      GraphicsPath rt = new GraphicsPath();
      rt.AddLine((float)X1, (float)Y1, (float)X2, (float)Y2);
      return rt;
    }

    /// <summary>
    /// Returns two short lines perpendicular to the segment through its end points.
    /// </summary>
    public virtual IEnumerable<GraphicsPath> GetOffsetPaths(double offset) {
      // This is the unit vector perpendicular to the direction, and each tick is 2·offset long.
      // Example: direction 0 and offset 2 give a start tick from (X1, Y1+2) to (X1, Y1−2).
      var theta= Math.Cos(Direction.Radians-(Math.PI/2));
      var rho=Math.Sin(Direction.Radians - (Math.PI/2));
      List<GraphicsPath> rt = new List<GraphicsPath>();
      GraphicsPath lin1=new GraphicsPath();
      GraphicsPath lin2=new GraphicsPath();
      lin1.AddLine((float)(X1-theta*offset),(float)(Y1-rho*offset),(float)(X1+theta*offset),(float)(Y1+rho*offset));
      lin2.AddLine((float)(X2-theta*offset),(float)(Y2-rho*offset),(float)(X2+theta*offset),(float)(Y2+rho*offset));
      rt.Add(lin1);
      rt.Add(lin2);
      return rt;
    }

    /// <summary>
    /// Returns <see cref="ShapeElement.Label"/>.
    /// </summary>
    public override string ToString() {
      return Label;
    }

    /// <summary>
    /// Compares the <see cref="LineSegment"/> instances by <see cref="ShapeElement.Label"/> and ID.
    /// </summary>
    public static int CompareByLabelThenId(LineSegment first, LineSegment second) {
      int rt = string.Compare(first.Label, second.Label);
      // Ids are compared as text, only to order segments with equal labels.
      if (rt == 0) rt = string.Compare(first.Id.ToString(), second.Id.ToString());
      return rt;
    }

    /// <summary>
    /// Returns the graphics path of the direction arrow with size <paramref name="radius"/>.
    /// </summary>
    public GraphicsPath GetArcPath(double radius) {
      // The rotation handle exists only after GetChildren, so before that an empty path is
      // returned. The arrow points opposite the handle, which SyncHandles keeps at direction plus
      // 180 degrees.
      if (rotationHandle == null) return new GraphicsPath();
      return GeometryMath.ArrowheadPath(new PointF((float)MidX , (float)MidY ), new Angle2(rotationHandle.Direction.Degrees - 180), radius);
    }

    /// <summary>
    /// See <see cref="ShapeElement.GetChildren"/>.
    /// </summary>
    public override List<DragHandle> GetChildren() {
      List<DragHandle> rt = new List<DragHandle>();
      // Handles are created once, on the first call, and reused. Every call then moves them to the
      // current geometry.
      if (this.Owner2 == null) {
        Owner2 = new DragHandle(0, 0, DisplayMode.Point, this, false);
        Owner2.Dragging += OnHandleDrag;
        Owner2.DragEnded += ApplyEdit;
        Owner2.isActive = false;
        startHandle = new DragHandle(0, 0, DisplayMode.Point, this, false);
        startHandle.Dragging += OnHandleDrag;
        startHandle.DragEnded += ApplyEdit;
        endHandle = new DragHandle(0, 0, DisplayMode.Point, this, false);
        endHandle.Dragging += OnHandleDrag;
        endHandle.DragEnded += ApplyEdit;
        // The handle gets a clone, so turning it does not turn the segment until the drag
        // finishes.
        rotationHandle = new SkewedHandle(0, 0, 20, Direction.Clone(), 1, this, false);
        rotationHandle.Dragging += OnHandleDrag;
        rotationHandle.DragEnded += ApplyEdit;
      }
      SyncHandles();
      rt.Add(this.Owner2);
      rt.Add(startHandle);
      rt.Add(endHandle);
      rt.Add(this.rotationHandle);
      return rt;
    }

    /// <summary>
    /// Checks if the segment is hit at clicked position <paramref name="point"/>.
    /// </summary>
    public bool IsNear(PointF point,double scale, double tolerance) {
      // Distance is divided by scale before it is compared with tolerance. Example: 0.5 at scale
      // 0.1 gives 5.
      var rd=GeometryMath.DistanceToSegment(point, StartPoint, EndPoint) / scale;
      return (rd < tolerance);
    }

    /// <summary>
    /// See <see cref="ShapeElement.Drag"/>.
    /// </summary>
    public override void Drag(PointF start, PointF end, PointSnapper snapper,bool constrain) {
      X1 = start.X;
      Y1 = start.Y;
      // The start point is taken as given; only the end is snapped, with itself as reference.
      PointF snapped = PointSnapper.Snap(end, snapper, new PointF[]{ end }, new Segment[0], SizeMode.Medium);
      X2 = snapped.X;
      Y2 = snapped.Y;
      // Exact equality means no resolver moved the point. The direction then comes from the offset
      // resolver, written in place into the cached angle. The end is placed at the same length
      // from the start, and writing the fields keeps the cache from going stale again.
      if (snapped == end) {
        var recRadius = Length;
        Direction.CopyFrom(PointSnapper.GetOffset(snapper, new Segment[]{ new Segment(start, snapped) }, SizeMode.Medium));
        x2 = x1 + recRadius * Direction.Cos;
        y2 = y1 + recRadius * Direction.Sin;
      }
    }

    /// <summary>
    /// Raises <see cref="Changed2"/> and notifies the base class of the change.
    /// </summary>
    public virtual void RaiseChanged(object sender, PartFlags flags, ProjectChangedStage stage) {
      // Changed2 listeners are told before the base update.
      if (Changed2!=null) Changed2(this, new ChangedEventArgs(sender, flags, stage));
      this.Update(sender, (int)flags, stage);
    }
      
    /// <summary>
    /// Clones this instance.
    /// </summary>
    public override object Clone() {
      // Only coordinates and label are copied; placement starts from new defaults.
      return new LineSegment(x1, y1, x2, y2, Label);
    }

    /// <summary>
    /// Loads the segment settings from <paramref name="source"/> with id <paramref name="key"/>.
    /// </summary>
    public override void Assign(SourceTarget source, string key) {
      base.Assign(source, key);
      // The defaults match the parameterless constructors: a segment of length 10 from (-5,0) to
      // (5,0).
      Label = source.GetValue(key + ".Label", BRASATRA.Focus.Strings.segs);
      X1 = source.GetValue(key + ".X1", -5.0);
      Y1 = source.GetValue(key + ".Y1", 0.0);
      X2 = source.GetValue(key + ".X2", +5.0);
      Y2 = source.GetValue(key + ".Y2", 0.0);
      // Same key suffix as Unassign. Both must change together, or stored placement is not found.
      Placement.Load(source, key + ".LayoutBitmapSide");
    }
      
    /// <summary>
    /// Saves the segment settings to <paramref name="source"/> with id <paramref name="key"/>.
    /// </summary>
    public override void Unassign(SourceTarget source, string key) {
      base.Unassign(source, key);
      Placement.Save(source, key + ".LayoutBitmapSide");
      source.SetValue(key + ".Label", Label);
      source.SetValue(key + ".X1", x1);
      source.SetValue(key + ".Y1", y1);
      source.SetValue(key + ".X2", x2);
      source.SetValue(key + ".Y2", y2);
    }

    /// <summary>
    /// See <see cref="ShapeElement.BuildPaths"/>.
    /// </summary>
    public override List<GraphicsPath> BuildPaths(double width, double height,Angle2 angle) {
      return new List<GraphicsPath>();
    }

    /// <summary>
    /// Reorients the segment around its centre.
    /// </summary>
    public override void Begin() {
      // The end is rebuilt from the start with the angle reflected against Angle2.Straight,
      // keeping the length. Then the saved centre is restored, which shifts both ends.
      double x = Width;
      double y = Height;
      double inir = Length;
      double adc = Angle2.Straight.Radians - Fill.Radians;
      x2 = x1 + inir * Math.Cos(adc);
      y2 = y1 + inir * Math.Sin(adc);
      // The direct field writes above leave the cached direction as it was. Restoring the centre
      // through MidX and MidY marks it stale.
      Width = x;
      Height = y;
      RaiseChanged(null, PartFlags.Position, ProjectChangedStage.FromGUI);
    }

    /// <summary>
    /// Reorients the segment around its centre.
    /// </summary>
    public override void End() {
      double x = Width;
      double y = Height;
      double adc = Length;
      // Negating the angle mirrors the direction across the horizontal axis, so 30 degrees becomes
      // −30.
      x2 = x1 + adc * Math.Cos(-Fill.Radians);
      y2 = y1 + adc * Math.Sin(-Fill.Radians);
      Width = x;
      Height = y;
      RaiseChanged(null, PartFlags.Position, ProjectChangedStage.FromGUI);
    }

    /// <summary>
    /// Turns the segment around its centre.
    /// </summary>
    public override void Select() {
      double x = Width;
      double y = Height;
      double adc = Length;
      // Adds Angle2.Right to the direction and keeps the length before the centre is restored.
      x2 = x1 + adc * Math.Cos(Fill.Radians + Angle2.Right.Radians);
      y2 = y1 + adc * Math.Sin(Fill.Radians + Angle2.Right.Radians);
      Width = x;
      Height = y;
      RaiseChanged(null, PartFlags.Position, ProjectChangedStage.FromGUI);
    }

    /// <summary>
    /// Turns the segment around its centre in the other direction.
    /// </summary>
    public override void Deselect() {
      double x = Width;
      double y = Height;
      double adc = Length;
      // Subtracts Angle2.Right, the opposite turn of Select.
      x2 = x1 + adc * Math.Cos(Fill.Radians - Angle2.Right.Radians);
      y2 = y1 + adc * Math.Sin(Fill.Radians - Angle2.Right.Radians);
      Width = x;
      Height = y;
      RaiseChanged(null, PartFlags.Position, ProjectChangedStage.FromGUI);
    }

    /// <summary>
    /// Moves the handles to the current geometry.
    /// </summary>
    protected virtual void SyncHandles() {
      Owner2.X = MidX;
      Owner2.Y = MidY;
      startHandle.X = X1;
      startHandle.Y = Y1;
      endHandle.X = X2;
      endHandle.Y = Y2;
      rotationHandle.BaseX = this.MidX;
      rotationHandle.BaseY = this.MidY; 
      rotationHandle.Skew = 15;
      // While a rotation drag runs, the handle keeps the angle the drag gave it. Otherwise it
      // points opposite the segment direction.
      if (dragStartAngle.IsUndefined) rotationHandle.Direction.Degrees = Direction.Degrees + 180;
    }

    /// <summary>
    /// Applies the final position <paramref name="x"/>, <paramref name="y"/> of a dragged handle.
    /// </summary>
    protected override void ApplyEdit(object sender, double x, double y, bool constrain, PointSnapper snapper) {
      OnHandleDrag(sender, x, y, constrain, snapper, ProjectChangedStage.FinishedDragging);
      // Reset after the final step, so the next drag records a fresh start angle and SyncHandles
      // realigns the handle.
      dragStartAngle.IsUndefined=true;
    }
      
    /// <summary>
    /// Called when one of the handles was dragged to
    /// <paramref name="x"/>, <paramref name="y"/>.
    /// </summary>
    protected virtual void OnHandleDrag(object sender, double x, double y, bool constrain, PointSnapper snapper, ProjectChangedStage stage) {
      if (sender == Owner2) {
        DragCenter(sender, x, y, snapper, stage); // centre
        return;
      }
      if (sender == startHandle) {
        DragStart(sender, x, y, snapper, stage); // start
        return;
      }
      if (sender == endHandle) {
        DragEnd(sender, x, y, snapper, stage); // end
        return;
      }
      // The centre handle is Owner2. A sender matching no handle is ignored.
      if (sender.Equals(rotationHandle)) {
        DragRotation(sender, x, y, stage); // rotation 
      }
    }

    /// <summary>
    /// Tracks the rotation handle dragged to <paramref name="x"/>, <paramref name="y"/>.
    /// </summary>
    private void DragRotation(object sender, double x, double y, ProjectChangedStage stage) {
      // Recorded only on the first step of a drag; ApplyEdit clears it.
      if (dragStartAngle.IsUndefined) dragStartAngle.Degrees = rotationHandle.Direction.Degrees;
      var rt = x - MidX;
      Angle2 unk = new Angle2(y - MidY, rt);
      unk.Subtract(Direction);
      unk.Subtract(Angle2.Straight);
      // The pointer angle, relative to the current handle orientation, is rounded to a multiple of
      // 180 degrees, so the handle can only stay or flip. Example: 100 degrees rounds to 180, and
      // 80 rounds to 0.
      Angle2 org = new Angle2(Math.Round(unk.Degrees / 180)*180);
      Angle2 crp = rotationHandle.Direction.Clone();
      rotationHandle.Direction.Degrees = Direction.Degrees + Angle2.Straight.Degrees + org.Degrees;
      // Only the final step changes the segment. It takes the handle direction plus 180 degrees
      // and keeps length and centre. A change is reported only when the handle ended more than
      // 0.001 degrees from where the drag began.
      if (stage == ProjectChangedStage.FinishedDragging) {
        var crostX = MidX;
        var crostY = MidY;
        var recRadius = this.Length;
        this.Direction.Degrees = rotationHandle.Direction.Degrees + 180;
        x2 = x1 + recRadius * this.Direction.Cos;
        y2 = y1 + recRadius * this.Direction.Sin;
        this.MidX = crostX;
        this.MidY = crostY;
        if (Math.Abs(dragStartAngle.Degrees - rotationHandle.Direction.Degrees) > 0.001) RaiseChanged(sender, PartFlags.Position, stage);
      } else {
        // Intermediate steps report ClickOnly, and only when the handle flipped since the previous
        // step.
        if (Math.Abs(crp.Degrees - rotationHandle.Direction.Degrees) > 0.001) RaiseChanged(sender, PartFlags.Position, ProjectChangedStage.ClickOnly);
      }
    }

    /// <summary>
    /// Tracks the end point dragged to <paramref name="x"/>, <paramref name="y"/>.
    /// </summary>
    private void DragEnd(object sender, double x, double y, PointSnapper snapper, ProjectChangedStage stage) {
      PointF ptf=new PointF((float)x,(float)y);
      PointF r1 = PointSnapper.Snap(ptf, snapper, new PointF[]{ ptf }, new Segment[0], SizeMode.Medium);
      // EndPoint ignores a point on the start, leaving the end where it was.
      EndPoint = r1;
      // When no point snap applied, the angle comes from the offset resolver and the end is set at
      // the unchanged length.
      if (r1 == ptf) {
        var recRadius = Length;
        Direction.CopyFrom(PointSnapper.GetOffset(snapper, new Segment[]{AsSegment}, SizeMode.Medium));
        x2 = x1 + recRadius * Direction.Cos;
        y2 = y1 + recRadius * Direction.Sin;
      }
      RaiseChanged(sender, PartFlags.Position, stage);    
    }

    /// <summary>
    /// Tracks the start point dragged to <paramref name="x"/>, <paramref name="y"/>.
    /// </summary>
    private void DragStart(object sender,double x,double y,PointSnapper snapper,ProjectChangedStage stage) {
      PointF ptf=new PointF((float)x,(float)y);
      PointF r0=EndPoint;
      PointF r1 = PointSnapper.Snap(ptf, snapper, new PointF[]{ ptf }, new Segment[0], SizeMode.Medium);
      StartPoint = r1;
      if (r1 == ptf) {
        // This changes only the cached angle; no coordinate is derived from it here.
        Direction.CopyFrom(PointSnapper.GetOffset(snapper, new Segment[]{AsSegment}, SizeMode.Medium));
        double dx=r0.X-X2;
        double dy=r0.Y-Y2;
        X1 += dx;
        Y1 += dy;
        X2 += dx;
        Y2 += dy;
      }
      RaiseChanged(sender, PartFlags.Position, stage);
    }

    /// <summary>
    /// Tracks the centre dragged to <paramref name="x"/>, <paramref name="y"/>.
    /// </summary>
    private void DragCenter(object sender, double x, double y, PointSnapper snapper, ProjectChangedStage stage) {
      MidX = x;
      MidY = y;
      // The new centre is snapped with both end points and the segment as references. The MidPoint
      // setter then shifts both ends with it.
      MidPoint = PointSnapper.Snap(MidPoint, snapper, new PointF[]{ StartPoint, EndPoint }, new Segment[]{ AsSegment }, SizeMode.Medium);
      RaiseChanged(sender, PartFlags.Position, stage);
    }

  }
}
