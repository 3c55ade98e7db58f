/*
 * Models a right trapezoid zone: along the width (Radius, which Width returns), one long edge
 * stays at a fixed inset while the other follows a slant between SideALength and SideBLength, and
 * rightAngleLeft picks which edge is which. Every corner, vertex and anchor position is computed
 * on demand from X, Y, Rotation, Radius and the two side lengths, and the vertex and corner
 * setters translate the whole shape instead of reshaping it. BuildFromDragPoints sizes a new shape
 * from a drag rectangle with snapping. ApplyDrag resizes one side and snaps its slant,
 * UpdateHandleLayout chooses which corner handles are live, and BuildEdgeLoops emits two triangles
 * in 3D.
 */
namespace LineArrayPlugin
{
	using BRASATRA.Focus.Model;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;

	internal class RightTrapezoid : TrapezoidZone
	{
		/// <summary>
		/// Radian step that SlantAngle is rounded to in ApplyDrag when snapAngle is set.
		/// </summary>
		private const double AngleSnapStep = 0.08726646259971647;

		/// <summary>
		/// Selects which edge is flat; it flips SideSign, LeftFactor, RightFactor, the corner
		/// mapping and which handles are hidden.
		/// </summary>
		private bool rightAngleLeft;

		public RightTrapezoid()
		{
		}

		public RightTrapezoid(double x, double y, double radius, double sideALength, double sideBLength, bool isRightAngleLeft, Angle2 rotation) : this()
		{
			Rotation = rotation;
			Radius = radius;
			SideALength = sideALength;
			SideBLength = sideBLength;
			rightAngleLeft = isRightAngleLeft;
			X = x;
			Y = y;
		}

		public bool RightAngleLeft
		{
			get
			{
				return rightAngleLeft;
			}
			set
			{
				// Position is saved and written back after the flag changes, so toggling the side
				// keeps Position where it was even though the corner mapping changes.
				System.Drawing.PointF position = Position;
				rightAngleLeft = value;
				Position = position;
			}
		}

		protected override double AnchorX
		{
			get
			{
				// Starts from the anchor of the side chosen by rightAngleLeft and moves along the
				// rotated normal (-sin, cos) by GetInset. SideSign and the sign of SideALength set
				// which way it moves.
				return (rightAngleLeft ? BaseAnchorAX : BaseAnchorBX) - (double)SideSign * (double)Rotation.Sin * System.Math.Sign(SideALength) * GetInset();
			}
		}

		protected override double AnchorY
		{
			get
			{
				return (rightAngleLeft ? BaseAnchorAY : BaseAnchorBY) + (double)SideSign * (double)Rotation.Cos * System.Math.Sign(SideALength) * GetInset();
			}
		}

		public override double TopLeftX
		{
			get
			{
				// Same inset shift as the anchors, applied to the corner that acts as top-left for
				// the current side choice.
				return (rightAngleLeft ? Corner1X : Corner3X) - (double)SideSign * (double)Rotation.Sin * System.Math.Sign(SideALength) * GetInset();
			}
		}

		public override double TopLeftY
		{
			get
			{
				return (rightAngleLeft ? Corner1Y : Corner3Y) + (double)SideSign * (double)Rotation.Cos * System.Math.Sign(SideALength) * GetInset();
			}
		}

		public override double BottomLeftX
		{
			get
			{
				return (rightAngleLeft ? Corner2X : Corner4X) - (double)SideSign * (double)Rotation.Sin * System.Math.Sign(SideALength) * GetInset();
			}
		}

		public override double BottomLeftY
		{
			get
			{
				return (rightAngleLeft ? Corner2Y : Corner4Y) + (double)SideSign * (double)Rotation.Cos * System.Math.Sign(SideALength) * GetInset();
			}
		}

		public double BaseVertexAX
		{
			get
			{
				// The base vertices are the base class's top-left and bottom-left points, and the
				// A and B vertices are measured from them.
				return base.TopLeftX;
			}
			set
			{
				// Moves the whole shape by the difference instead of changing its size. Setting 5
				// when the vertex is at 3 adds 2 to X.
				double num = value - BaseVertexAX;
				X += num;
			}
		}

		public double BaseVertexAY
		{
			get
			{
				return base.TopLeftY;
			}
			set
			{
				double num = value - BaseVertexAY;
				Y += num;
			}
		}

		public double BaseVertexBX
		{
			get
			{
				return base.BottomLeftX;
			}
			set
			{
				double num = value - BaseVertexBX;
				X += num;
			}
		}

		public double BaseVertexBY
		{
			get
			{
				return base.BottomLeftY;
			}
			set
			{
				double num = value - BaseVertexBY;
				Y += num;
			}
		}

		public double VertexAX
		{
			get
			{
				// Goes from base vertex A along the rotated normal by SideALength, flipped by
				// SideSign. With Rotation 0 and the right angle on the left, this gives
				// BaseVertexAY + SideALength.
				return BaseVertexAX - (double)SideSign * (double)Rotation.Sin * SideALength;
			}
			set
			{
				double num = value - VertexAX;
				X += num;
			}
		}

		public double VertexAY
		{
			get
			{
				return BaseVertexAY + (double)SideSign * (double)Rotation.Cos * SideALength;
			}
			set
			{
				double num = value - VertexAY;
				Y += num;
			}
		}

		public double VertexBX
		{
			get
			{
				// Same as vertex A, but measured from base vertex B by SideBLength.
				return BaseVertexBX - (double)SideSign * (double)Rotation.Sin * SideBLength;
			}
			set
			{
				double num = value - VertexBX;
				X += num;
			}
		}

		public double VertexBY
		{
			get
			{
				return BaseVertexBY + (double)SideSign * (double)Rotation.Cos * SideBLength;
			}
			set
			{
				double num = value - VertexBY;
				Y += num;
			}
		}

		public override double Corner1X
		{
			get
			{
				// With the right angle on the left, corners 1 and 2 are the base vertices and
				// corners 3 and 4 are the far vertices. Otherwise the roles swap.
				if (!rightAngleLeft)
				{
					return VertexAX;
				}
				return BaseVertexAX;
			}
			set
			{
				// Routes to the vertex that the getter returns, so Corner1X = Corner1X leaves the
				// shape unchanged.
				if (rightAngleLeft)
				{
					BaseVertexAX = value;
				}
				else
				{
					VertexAX = value;
				}
			}
		}

		public override double Corner1Y
		{
			get
			{
				if (!rightAngleLeft)
				{
					return VertexAY;
				}
				return BaseVertexAY;
			}
			set
			{
				if (rightAngleLeft)
				{
					BaseVertexAY = value;
				}
				else
				{
					VertexAY = value;
				}
			}
		}

		public override double Corner2X
		{
			get
			{
				if (!rightAngleLeft)
				{
					return VertexBX;
				}
				return BaseVertexBX;
			}
			set
			{
				if (rightAngleLeft)
				{
					BaseVertexBX = value;
				}
				else
				{
					VertexBX = value;
				}
			}
		}

		public override double Corner2Y
		{
			get
			{
				if (!rightAngleLeft)
				{
					return VertexBY;
				}
				return BaseVertexBY;
			}
			set
			{
				if (rightAngleLeft)
				{
					BaseVertexBY = value;
				}
				else
				{
					VertexBY = value;
				}
			}
		}

		public override double Corner3X
		{
			get
			{
				// The mirror of Corner1, so corners 1 and 3 are always the two ends of side A.
				if (rightAngleLeft)
				{
					return VertexAX;
				}
				return BaseVertexAX;
			}
			set
			{
				if (!rightAngleLeft)
				{
					BaseVertexAX = value;
				}
				else
				{
					VertexAX = value;
				}
			}
		}

		public override double Corner3Y
		{
			get
			{
				if (rightAngleLeft)
				{
					return VertexAY;
				}
				return BaseVertexAY;
			}
			set
			{
				if (!rightAngleLeft)
				{
					BaseVertexAY = value;
				}
				else
				{
					VertexAY = value;
				}
			}
		}

		public override double Corner4X
		{
			get
			{
				// The mirror of Corner2, so corners 2 and 4 are always the two ends of side B.
				if (rightAngleLeft)
				{
					return VertexBX;
				}
				return BaseVertexBX;
			}
			set
			{
				if (!rightAngleLeft)
				{
					BaseVertexBX = value;
				}
				else
				{
					VertexBX = value;
				}
			}
		}

		public override double Corner4Y
		{
			get
			{
				if (rightAngleLeft)
				{
					return VertexBY;
				}
				return BaseVertexBY;
			}
			set
			{
				if (!rightAngleLeft)
				{
					BaseVertexBY = value;
				}
				else
				{
					VertexBY = value;
				}
			}
		}

		public override double Width => Radius;

		/// <summary>
		/// Returns +1 when the right angle is on the left and -1 otherwise. It sets the direction
		/// of every normal offset in this class.
		/// </summary>
		private int SideSign
		{
			get
			{
				if (!rightAngleLeft)
				{
					return -1;
				}
				return 1;
			}
		}

		/// <summary>
		/// Returns 1 only when the right angle is on the left. The bottom handle methods multiply
		/// their extent by it, so those handles move only in that case.
		/// </summary>
		private int LeftFactor
		{
			get
			{
				if (!rightAngleLeft)
				{
					return 0;
				}
				return 1;
			}
		}

		/// <summary>
		/// The complement of LeftFactor. The top handle methods multiply their extent by it.
		/// </summary>
		private int RightFactor
		{
			get
			{
				if (!rightAngleLeft)
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// The corner handle that UpdateHandleLayout turns off on the side-A end. It is handle 1 or
		/// 2, depending on rightAngleLeft.
		/// </summary>
		private DragHandle HiddenHandleA
		{
			get
			{
				if (!rightAngleLeft)
				{
					return CornerHandle2;
				}
				return CornerHandle1;
			}
		}

		private DragHandle HiddenHandleB
		{
			get
			{
				if (!rightAngleLeft)
				{
					return CornerHandle4;
				}
				return CornerHandle3;
			}
		}

		/// <summary>
		/// The other handle of the same pair. ApplyDrag treats dragging it as resizing side A.
		/// </summary>
		private DragHandle SideAHandle
		{
			get
			{
				if (!rightAngleLeft)
				{
					return CornerHandle1;
				}
				return CornerHandle2;
			}
		}

		private DragHandle SideBHandle
		{
			get
			{
				if (!rightAngleLeft)
				{
					return CornerHandle3;
				}
				return CornerHandle4;
			}
		}

		public override void SetRightSlantAngle(double angle)
		{
			// Keeps side A and sets side B so that B − A = Radius·tan(angle). With A=2, Radius=4
			// and tan=0.5, B becomes 4.
			SideBLength = SideALength + Radius * System.Math.Tan(angle);
		}

		public override void SetLeftSlantAngle(double angle)
		{
			// The same relation as SetRightSlantAngle, solved for side A with side B held fixed.
			// With B=4, Radius=4 and tan=0.5, A becomes 2.
			SideALength = SideBLength - Radius * System.Math.Tan(angle);
		}

		public override string GetDisplayName()
		{
			return "Right Trapezoid";
		}

		public override object Clone()
		{
			// The copy gets a normalized rotation and is registered with Layout before it is
			// returned.
			RightTrapezoid obj = new RightTrapezoid(X, Y, Radius, SideALength, SideBLength, RightAngleLeft, Rotation.Normalize());
			Layout.AddClone(obj);
			return obj;
		}

		public override void FlipAroundOrigin()
		{
			// The anchor is saved before the half turn and the side flip, then written back, so
			// the shape mirrors around that fixed point.
			double num = AnchorX;
			double num2 = AnchorY;
			Rotation.Subtract(Angle2.HalfTurn);
			Rotation.Normalize();
			rightAngleLeft = !rightAngleLeft;
			AnchorX = num;
			AnchorY = num2;
			RaiseZoneChanged(null, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
		}

		public override void FlipInPlace()
		{
			// Same as FlipAroundOrigin but with no half turn: only the side changes, around the
			// saved anchor.
			double num = AnchorX;
			double num2 = AnchorY;
			Rotation.Normalize();
			rightAngleLeft = !rightAngleLeft;
			AnchorX = num;
			AnchorY = num2;
			RaiseZoneChanged(null, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
		}

		public override void BuildFromDragPoints(System.Drawing.PointF start, System.Drawing.PointF end, PointSnapper snapper, bool constrain)
		{
			// Starts unrotated. The horizontal drag extent becomes Radius and the vertical extent
			// becomes the length of the side nearest the start point.
			Rotation = new Angle2(0.0);
			Radius = System.Math.Abs(end.X - start.X);
			double num = System.Math.Abs(end.Y - start.Y);
			double num2 = 2.0;
			// Dragging downward (larger Y) puts the right angle on the left.
			rightAngleLeft = end.Y > start.Y;
			if (end.X > start.X)
			{
				BaseVertexAX = start.X;
				SideBLength = num;
			}
			else
			{
				BaseVertexBX = start.X;
				SideALength = num;
			}
			BaseVertexAY = start.Y;
			// Remembers the start-side base vertex so that the edge snap below can change Radius
			// without moving the start edge.
			double num3 = GetBaseVertexX(start, end);
			if (end.X > start.X)
			{
				Radius += PointSnapper.Snap(snapper, new Segment[] { RightEdge }, SizeMode.None);
			}
			else
			{
				Radius += PointSnapper.Snap(snapper, new Segment[] { LeftEdge }, SizeMode.None);
			}
			SetBaseVertexX(start, end, num3);
			// Saves the corner opposite the drag direction. It is restored after the depth snap so
			// that corner stays put.
			System.Drawing.PointF pointF = GetSnapCorner(start, end);
			// The drag quadrant picks the far edge that Depth is snapped along. Dragging right
			// sets A to half of B, and dragging left sets B to half of A. The halving is redone
			// after the snap so the ratio still holds.
			if (end.Y > start.Y && end.X > start.X)
			{
				SideALength = SideBLength / num2;
				Depth += PointSnapper.Snap(snapper, new Segment[] { new Segment(CornerPoint3, CornerPoint4) }, false, SizeMode.None);
				SideALength = SideBLength / num2;
			}
			else if (end.Y > start.Y && end.X <= start.X)
			{
				SideBLength = SideALength / num2;
				Depth += PointSnapper.Snap(snapper, new Segment[] { new Segment(CornerPoint1, CornerPoint2) }, false, SizeMode.None);
				SideBLength = SideALength / num2;
			}
			else if (end.X > start.X)
			{
				SideALength = SideBLength / num2;
				Depth += PointSnapper.Snap(snapper, new Segment[] { new Segment(CornerPoint4, CornerPoint3) }, false, SizeMode.None);
				SideALength = SideBLength / num2;
			}
			else
			{
				SideBLength = SideALength / num2;
				Depth += PointSnapper.Snap(snapper, new Segment[] { new Segment(CornerPoint2, CornerPoint1) }, false, SizeMode.None);
				SideBLength = SideALength / num2;
			}
			SetSnapCorner(start, end, pointF);
			// Constrained drags make the shape proportional. Example: width 10, height 4 dragging
			// right gives Radius 10 > 4 and > 2, so B=10 and A=5.
			if (constrain)
			{
				if (Radius > SideALength && Radius > SideBLength)
				{
					pointF = GetSnapCorner(start, end);
					if (end.X > start.X)
					{
						SideBLength = Radius;
						SideALength = SideBLength / num2;
					}
					else
					{
						SideALength = Radius;
						SideBLength = SideALength / num2;
					}
					SetSnapCorner(start, end, pointF);
					return;
				}
				// If a side is at least as long as Radius, Radius is raised to the longer side
				// instead, with the start edge held in place.
				double num4 = GetBaseVertexX(start, end);
				Radius = System.Math.Max(SideBLength, SideALength);
				SetBaseVertexX(start, end, num4);
			}
		}

		public override void WriteProperties(DataStore store, string prefix)
		{
			base.WriteProperties(store, prefix);
			// The side flag is written after the base properties. When reading, it is read before
			// them.
			ArchiveValues.Write(store, prefix, "RightAngleLeft", RightAngleLeft);
		}

		protected override void ReadProperties(DataStore store, string prefix)
		{
			// Goes through the RightAngleLeft setter, so Position is kept across the change before
			// the base values are read.
			RightAngleLeft = ArchiveValues.Read(store, prefix, "RightAngleLeft", RightAngleLeft);
			base.ReadProperties(store, prefix);
		}

		public double ShapeAnchorAX(IElement2 element)
		{
			// Calls the base midpoint methods directly, bypassing this class's overrides of
			// EdgeMidpointX and OppositeMidpointX.
			return base.EdgeMidpointX(element);
		}

		public double ShapeAnchorAY(IElement2 element)
		{
			return base.EdgeMidpointY(element);
		}

		public double ShapeAnchorBX(IElement2 element)
		{
			return base.OppositeMidpointX(element);
		}

		public double ShapeAnchorBY(IElement2 element)
		{
			return base.OppositeMidpointY(element);
		}

		public override double TopHandleX(IElement2 element)
		{
			// Top handles move off the anchor only when the right angle is on the right
			// (RightFactor=1). Otherwise they sit on the anchor.
			return ShapeAnchorAX(element) + (double)RightFactor * (double)Rotation.Sin * StartExtent(element);
		}

		public override double TopHandleY(IElement2 element)
		{
			return ShapeAnchorAY(element) - (double)RightFactor * (double)Rotation.Cos * StartExtent(element);
		}

		public override double BottomHandleX(IElement2 element)
		{
			// Bottom handles move off the anchor only when the right angle is on the left.
			return ShapeAnchorAX(element) - (double)LeftFactor * (double)Rotation.Sin * StartExtent(element);
		}

		public override double BottomHandleY(IElement2 element)
		{
			return ShapeAnchorAY(element) + (double)LeftFactor * (double)Rotation.Cos * StartExtent(element);
		}

		public override double FarTopHandleX(IElement2 element)
		{
			return ShapeAnchorBX(element) + (double)RightFactor * (double)Rotation.Sin * EndExtent(element);
		}

		public override double FarTopHandleY(IElement2 element)
		{
			return ShapeAnchorBY(element) - (double)RightFactor * (double)Rotation.Cos * EndExtent(element);
		}

		public override double FarBottomHandleX(IElement2 element)
		{
			return ShapeAnchorBX(element) - (double)LeftFactor * (double)Rotation.Sin * EndExtent(element);
		}

		public override double FarBottomHandleY(IElement2 element)
		{
			return ShapeAnchorBY(element) + (double)LeftFactor * (double)Rotation.Cos * EndExtent(element);
		}

		public override double EdgeMidpointX(IElement2 element)
		{
			// The point on the rotated width axis at distance element.X from one end, with X, Y
			// taken as the middle. For Radius 10, element.X 2 and Rotation 0, the result is X − 3.
			return X - (double)Rotation.Cos * (Radius / 2.0 - element.X);
		}

		public override double EdgeMidpointY(IElement2 element)
		{
			return Y - (double)Rotation.Sin * (Radius / 2.0 - element.X);
		}

		public override double OppositeMidpointX(IElement2 element)
		{
			// Same as EdgeMidpointX, but element.Rotation gives the position along the width.
			return X - (double)Rotation.Cos * (Radius / 2.0 - element.Rotation);
		}

		public override double OppositeMidpointY(IElement2 element)
		{
			return Y - (double)Rotation.Sin * (Radius / 2.0 - element.Rotation);
		}

		public override ICollection<EdgeLoop> BuildEdgeLoops(IElement2 element)
		{
			// Two cross sections, at element.X (depth element.Y) and at element.Rotation (depth
			// element.Scale). Each has an upper and a lower profile point, with Y negated.
			List<Point3D> list = new List<Point3D>
			{
				new Point3D(element.X, -GetUpperProfile(element.X), element.Y),
				new Point3D(element.X, -GetLowerProfile(element.X), element.Y),
				new Point3D(element.Rotation, -GetUpperProfile(element.Rotation), element.Scale),
				new Point3D(element.Rotation, -GetLowerProfile(element.Rotation), element.Scale)
			};
			// Splits the quad into two triangles, points 1–3 and points 0–2, which share the edge
			// between points 1 and 2.
			return new List<EdgeLoop> { new EdgeLoop(list.Skip(1).Take(3)), new EdgeLoop(list.Take(3)) };
		}

		protected override void UpdateHandleLayout()
		{
			// Base layout runs first, and the handle switches below override it.
			base.UpdateHandleLayout();
			HiddenHandleA.isActive = false;
			SideAHandle.isActive = true;
			HiddenHandleB.isActive = false;
			SideBHandle.isActive = true;
			// Each edge handle sits halfway along one side, between corners 1 and 3 or between
			// corners 2 and 4.
			EdgeHandleA.X = (Corner1X + Corner3X) / 2.0;
			EdgeHandleA.Y = (Corner1Y + Corner3Y) / 2.0;
			EdgeHandleB.X = (Corner2X + Corner4X) / 2.0;
			EdgeHandleB.Y = (Corner2Y + Corner4Y) / 2.0;
		}

		protected override void ApplyDrag(object handle, double x, double y, bool snapAngle, PointSnapper snapper, ProjectChangedStage stage)
		{
			// Listeners are told a change is in progress on every stage except FinishedDragging.
			AudienceZoneChangedTypes audienceZoneChangedTypes = ((stage != ProjectChangedStage.FinishedDragging) ? AudienceZoneChangedTypes.ChangeInProgress : AudienceZoneChangedTypes.None);
			// The drag-start values use NaN and null to mean "not yet captured", so each is
			// recorded once, on the first call of a drag.
			if (double.IsNaN(dragStartWidth))
			{
				dragStartWidth = Width;
			}
			if (double.IsNaN(dragStartSideB))
			{
				dragStartSideB = SideBLength;
			}
			if (double.IsNaN(dragStartSideA))
			{
				dragStartSideA = SideALength;
			}
			if (double.IsNaN(dragStartAnchorX))
			{
				dragStartAnchorX = AnchorX;
			}
			if (double.IsNaN(dragStartAnchorY))
			{
				dragStartAnchorY = AnchorY;
			}
			if (dragStartState == null)
			{
				dragStartState = Layout.CaptureState(this);
			}
			if (RotationHandle.HasMoved)
			{
				DirectionIndicator.Direction = new Angle2(Rotation.Degrees + 180.0);
			}
			if (handle == SideAHandle)
			{
				// Measures the pointer from base vertex A. The angle is taken relative to Rotation
				// and turned by SideSign·90° so that it is measured from side A's direction.
				double num = y - BaseVertexAY;
				double num2 = x - BaseVertexAX;
				Angle2 angle = new Angle2(num, num2);
				angle.Subtract(Rotation);
				angle.Degrees -= (double)SideSign * 90.0;
				// Side A becomes the pointer's projection onto that direction. A pointer 5 away at
				// 60° gives 5·cos60° = 2.5.
				double num3 = System.Math.Sqrt(num2 * num2 + num * num) * (double)angle.Cos - SideALength;
				SideALength += num3;
				// The snapper's offset for the far edge (vertex A to vertex B) is turned to match
				// the side and added to the slant. SetLeftSlantAngle then keeps side B and
				// recomputes side A.
				Angle2 angle2 = PointSnapper.GetOffset(snapper, new Segment[] { new Segment(new System.Drawing.PointF((float)VertexAX, (float)VertexAY), new System.Drawing.PointF((float)VertexBX, (float)VertexBY)) }, SizeMode.None);
				angle2.Multiply(SideSign);
				SetLeftSlantAngle(SlantAngle.Radians + (double)angle2.Radians);
				if (snapAngle)
				{
					// Rounds the slant to the nearest multiple of AngleSnapStep before raising the
					// size change.
					SetLeftSlantAngle(AngleSnapStep * System.Math.Round(SlantAngle.Radians / AngleSnapStep));
				}
				RaiseZoneChanged(SideAHandle.GetTarget(), AudienceZoneChangedTypes.Size | audienceZoneChangedTypes, stage);
			}
			else if (handle == SideBHandle)
			{
				// Mirrors the side-A branch from base vertex B. SetRightSlantAngle keeps side A
				// and recomputes side B.
				double num4 = y - BaseVertexBY;
				double num5 = x - BaseVertexBX;
				Angle2 angle3 = new Angle2(num4, num5);
				angle3.Subtract(Rotation);
				angle3.Degrees -= (double)SideSign * 90.0;
				double num6 = System.Math.Sqrt(num5 * num5 + num4 * num4) * (double)angle3.Cos - SideBLength;
				SideBLength += num6;
				Angle2 angle4 = PointSnapper.GetOffset(snapper, new Segment[] { new Segment(new System.Drawing.PointF((float)VertexAX, (float)VertexAY), new System.Drawing.PointF((float)VertexBX, (float)VertexBY)) }, SizeMode.None);
				angle4.Multiply(SideSign);
				SetRightSlantAngle(SlantAngle.Radians + (double)angle4.Radians);
				if (snapAngle)
				{
					SetRightSlantAngle(AngleSnapStep * System.Math.Round(SlantAngle.Radians / AngleSnapStep));
				}
				RaiseZoneChanged(SideBHandle.GetTarget(), AudienceZoneChangedTypes.Size | audienceZoneChangedTypes, stage);
			}
			else
			{
				base.ApplyDrag(handle, x, y, snapAngle, snapper, stage);
			}
		}

		private double GetBaseVertexX(System.Drawing.PointF start, System.Drawing.PointF end)
		{
			// Dragging right anchors the start at base vertex A. Otherwise it uses B, and a zero
			// horizontal drag counts as leftward.
			if (!(end.X > start.X))
			{
				return BaseVertexBX;
			}
			return BaseVertexAX;
		}

		private System.Drawing.PointF GetSnapCorner(System.Drawing.PointF start, System.Drawing.PointF end)
		{
			// Down-right uses corner 3, down-left corner 1, up-right corner 4 and up-left corner
			// 2. SetSnapCorner uses the same mapping.
			if (end.Y > start.Y && end.X > start.X)
			{
				return CornerPoint3;
			}
			if (end.Y > start.Y && end.X <= start.X)
			{
				return CornerPoint1;
			}
			if (end.X > start.X)
			{
				return CornerPoint4;
			}
			return CornerPoint2;
		}

		private void SetBaseVertexX(System.Drawing.PointF start, System.Drawing.PointF end, double value)
		{
			if (end.X > start.X)
			{
				BaseVertexAX = value;
			}
			else
			{
				BaseVertexBX = value;
			}
		}

		private void SetSnapCorner(System.Drawing.PointF start, System.Drawing.PointF end, System.Drawing.PointF corner)
		{
			if (end.Y > start.Y && end.X > start.X)
			{
				CornerPoint3 = corner;
			}
			else if (end.Y > start.Y && end.X <= start.X)
			{
				CornerPoint1 = corner;
			}
			else if (end.X > start.X)
			{
				CornerPoint4 = corner;
			}
			else
			{
				CornerPoint2 = corner;
			}
		}

		private double GetInset()
		{
			// The smaller of a quarter of the side sum and the shorter side. A=2, B=6 gives 2;
			// A=1, B=6 gives 1.
			return System.Math.Min((SideALength + SideBLength) / 4.0, System.Math.Min(SideALength, SideBLength));
		}

		private double GetInnerOffset(double position)
		{
			// Interpolates linearly from SideALength at position 0 to SideBLength at Radius, then
			// subtracts the inset. With A=2, B=6, Radius=4 and position 1, this is (2·3+6·1)/4 − 2
			// = 1.
			return (SideALength * (Radius - position) + SideBLength * position) / Radius - GetInset();
		}

		private double GetUpperProfile(double position)
		{
			// With the right angle on the right, the upper edge slants and the lower edge sits
			// flat at −inset.
			if (!rightAngleLeft)
			{
				return GetInnerOffset(position);
			}
			return GetInset();
		}

		private double GetLowerProfile(double position)
		{
			if (!rightAngleLeft)
			{
				return -GetInset();
			}
			// With the right angle on the left, the upper edge sits flat at the inset and the
			// lower edge follows the slant.
			return -GetInnerOffset(position);
		}
	}
}
