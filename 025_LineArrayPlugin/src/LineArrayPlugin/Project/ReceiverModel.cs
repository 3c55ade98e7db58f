namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using BRASATRA.Focus.Model;

    /// <summary>
    /// An element of the project that can be selected and edited: its id, its content key and
    /// its change event.
    /// </summary>
    internal interface IShapeModel
    {
        Guid Id { get; }

        /// <summary>The element's audience areas (an audience zone's profile); none for others.</summary>
        IList<IElement2> Elements { get; }

        FrameInfo Content { get; }

        string Label { get; }

        event Action<object, ChangeArgs> Changed;
    }

    /// <summary>
    /// A receiver (listener point) of the project: where it is in the plan (Width = x, Height = y,
    /// as the properties panel reads them), its height Z above the floor, the direction it faces
    /// (Fill), its number, and the audience-zone element it is anchored to (Anchor; IsAnchored).
    /// IsDetached (hogp) tells that the user took it off its zone, so it is not anchored again by
    /// itself. The first commit called Position, Z, Anchor, Number and IsAnchored all `hogo`.
    /// </summary>
    internal class ReceiverModel : ShapeElement
    {
        private const double SymbolRadius = 0.3;
        private readonly Angle2 direction = new Angle2(0.0);
        private PointF position;
        private string label;
        private RectangleF bounds = RectangleF.Empty;

        public ReceiverModel()
        {
            Z = 1.2;
        }

        public override string Label
        {
            get { return label ?? "Receiver " + Number; }
            set { label = value; }
        }

        public override string ToString()
        {
            return Label;
        }

        public override double Width
        {
            get { return position.X; }
            set { position = Clamp(new PointF((float)value, position.Y)); }
        }

        public override double Height
        {
            get { return position.Y; }
            set { position = Clamp(new PointF(position.X, (float)value)); }
        }

        public override double Left
        {
            get { return position.X - SymbolRadius; }
            set { Width = value + SymbolRadius; }
        }

        public override double Top
        {
            get { return position.Y - SymbolRadius; }
            set { Height = value + SymbolRadius; }
        }

        /// <summary>
        /// The direction the receiver faces in the plan.
        /// </summary>
        public override Angle2 Fill => direction;

        public PointF Position
        {
            get { return position; }
            set { position = Clamp(value); }
        }

        /// <summary>
        /// The height of the receiver (the ears) in m.
        /// </summary>
        public double Z { get; set; }

        public int Number { get; set; }

        /// <summary>
        /// The receiver's number (Number, which the project makes unique), under the name the
        /// receiver list and the frequency chart key and colour receivers by.
        /// </summary>
        public int Index { get { return Number; } set { Number = value; } }

        public IElement2 Anchor { get; set; }

        public bool IsAnchored => Anchor != null;

        public bool hogp { get; set; }

        /// <summary>
        /// The first commit's one name for Position (a PointF), Z (a double), Anchor (an
        /// IElement2; null clears it) and Number (an int): the value's type picks the member.
        /// </summary>
        public object hogo
        {
            set
            {
                switch (value)
                {
                    case PointF point: Position = point; break;
                    case double z: Z = z; break;
                    case int number: Number = number; break;
                    default: Anchor = (IElement2)value; break;
                }
            }
        }

        /// <summary>The receiver's content key (also xpxm).</summary>
        public FrameInfo Key => Content;

        public FrameInfo xpxm => Content;

        /// <summary>Tells the receiver's listeners that the flagged part changed.</summary>
        public void tlpj(object source, AccessFlags kind, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            Update(source, (int)kind, stage);
        }

        public bool IsDetached
        {
            get { return hogp; }
            set { hogp = value; }
        }

        /// <summary>
        /// The source whose arrival the time-of-arrival chart counts from at this receiver; null
        /// counts from the earliest arrival.
        /// </summary>
        public IWorkspaceItem ReferenceSource { get; set; }

        /// <summary>Whether the receiver's marker is shown (a new receiver is).</summary>
        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// Keeps the receiver inside the project's area (an empty area sets no limit).
        /// </summary>
        public void SetBounds(RectangleF area)
        {
            bounds = area;
            position = Clamp(position);
        }

        public override GraphicsPath GetPath()
        {
            var path = new GraphicsPath();
            path.AddEllipse((float)Left, (float)Top, (float)(2 * SymbolRadius), (float)(2 * SymbolRadius));
            double radians = direction.Degrees * Math.PI / 180.0;
            path.StartFigure();
            path.AddLine(position, new PointF((float)(position.X + 2 * SymbolRadius * Math.Cos(radians)), (float)(position.Y + 2 * SymbolRadius * Math.Sin(radians))));
            return path;
        }

        public override List<GraphicsPath> BuildPaths(double scale, double spacing, Angle2 rotation)
        {
            return new List<GraphicsPath> { GetPath() };
        }

        public override List<DragHandle> GetChildren()
        {
            if (Owner2 == null)
            {
                Owner2 = new DragHandle(0, 0, DisplayMode.Point, this, false);
                Owner2.Dragging += OnHandleDrag;
                Owner2.DragEnded += ApplyEdit;
            }
            Owner2.X = position.X;
            Owner2.Y = position.Y;
            return new List<DragHandle> { Owner2 };
        }

        public override object Clone()
        {
            var copy = new ReceiverModel
            {
                position = position,
                Z = Z,
                Number = Number,
                label = label,
                bounds = bounds,
            };
            copy.direction.Degrees = direction.Degrees;
            return copy;
        }

        /// <summary>
        /// Places the receiver at from, facing to.
        /// </summary>
        public override void Drag(PointF from, PointF to, PointSnapper snapper, bool snap)
        {
            Position = snap ? PointSnapper.Snap(from, snapper, new PointF[0], new Segment[0], SizeMode.Medium) : from;
            if (to != from)
            {
                direction.Degrees = Math.Atan2(to.Y - from.Y, to.X - from.X) * 180.0 / Math.PI;
            }
        }

        public override void Assign(SourceTarget store, string prefix)
        {
            base.Assign(store, prefix);
            label = store.GetValue(prefix + ".Label", (string)null);
            Number = store.GetValue(prefix + ".Number", Number);
            position = new PointF(store.GetValue(prefix + ".X", position.X), store.GetValue(prefix + ".Y", position.Y));
            Z = store.GetValue(prefix + ".Z", Z);
            direction.Degrees = store.GetValue(prefix + ".Angle", direction.Degrees);
            hogp = store.GetValue(prefix + ".Detached", hogp);
        }

        public override void Unassign(SourceTarget store, string prefix)
        {
            base.Unassign(store, prefix);
            if (label != null)
            {
                store.SetValue(prefix + ".Label", label);
            }
            store.SetValue(prefix + ".Number", Number);
            store.SetValue(prefix + ".X", position.X);
            store.SetValue(prefix + ".Y", position.Y);
            store.SetValue(prefix + ".Z", Z);
            store.SetValue(prefix + ".Angle", direction.Degrees);
            store.SetValue(prefix + ".Detached", hogp);
        }

        protected override void ApplyEdit(object source, double dx, double dy, bool snap, PointSnapper snapper)
        {
            OnHandleDrag(source, dx, dy, snap, snapper, BRASATRA.Focus.Model.ProjectChangedStage.FinishedDragging);
        }

        private void OnHandleDrag(object sender, double x, double y, bool snap, PointSnapper snapper, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            var target = new PointF((float)x, (float)y);
            Position = snap ? PointSnapper.Snap(target, snapper, new PointF[0], new Segment[0], SizeMode.Medium) : target;
            Update(sender, (int)PartFlags.Position, stage);
        }

        private PointF Clamp(PointF point)
        {
            if (bounds.IsEmpty)
            {
                return point;
            }
            return new PointF(Math.Max(bounds.Left, Math.Min(bounds.Right, point.X)), Math.Max(bounds.Top, Math.Min(bounds.Bottom, point.Y)));
        }
    }
}
