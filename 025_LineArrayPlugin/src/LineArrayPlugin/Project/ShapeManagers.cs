namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using BRASATRA.Focus.Model;

    /// <summary>
    /// What the project's receiver and section-plane managers share: the shapes in order, each
    /// shape's changes passed on while it is held, the box around them all, and saving them as
    /// prefix.Count and prefix[i] (the shape's own keys below that).
    /// </summary>
    internal abstract class ShapeManager<T> where T : ShapeElement
    {
        private readonly List<T> items = new List<T>();

        public List<T> Items => items;

        public int Count => items.Count;

        protected void AddItem(T item)
        {
            items.Add(item);
            item.Changed += OnItemChanged;
        }

        protected bool RemoveItem(T item)
        {
            item.Changed -= OnItemChanged;
            return items.Remove(item);
        }

        public void Clear()
        {
            foreach (T item in items.ToList())
            {
                Detach(item);
            }
        }

        /// <summary>The box around all shapes; RectangleF.Empty when there are none.</summary>
        public RectangleF GetBounds()
        {
            RectangleF[] boxes = items.Select(item =>
            {
                using (System.Drawing.Drawing2D.GraphicsPath path = item.GetPath())
                {
                    return path != null ? path.GetBounds() : RectangleF.Empty;
                }
            }).Where(box => box != RectangleF.Empty).ToArray();
            return boxes.Length == 0 ? RectangleF.Empty : boxes.Aggregate(RectangleF.Union);
        }

        /// <summary>The larger side of the box around all shapes; NaN when there are none.</summary>
        public double GetWidth()
        {
            RectangleF box = GetBounds();
            return box == RectangleF.Empty ? double.NaN : Math.Max(box.Width, box.Height);
        }

        public void LoadFrom(SourceTarget store, string prefix)
        {
            Clear();
            int count = ArchiveValues.Read(store, prefix, "Count", 0);
            for (int i = 0; i < count; i++)
            {
                Attach(Load(store, string.Format("{0}[{1}]", prefix, i)));
            }
        }

        public void Save(SourceTarget store, string prefix)
        {
            ArchiveValues.Write(store, prefix, "Count", items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Unassign(store, string.Format("{0}[{1}]", prefix, i));
            }
        }

        protected abstract T Load(SourceTarget store, string key);

        /// <summary>
        /// How Clear and LoadFrom take a shape out and put one in: a set that announces its
        /// removals and additions announces these too.
        /// </summary>
        protected virtual void Detach(T item) => RemoveItem(item);

        protected virtual void Attach(T item) => AddItem(item);

        protected abstract void OnItemChanged(object sender, ChangeArgs args);
    }

    /// <summary>
    /// The project's receivers (IStrokeSet): a receiver's change goes out as Dragged and, with its
    /// stage, as Clicked; adding or removing one goes out as Released (final).
    /// </summary>
    internal class CalculationSettings : ShapeManager<ReceiverModel>, IStrokeSet
    {
        public event Action<object, ChangeArgs2> Clicked;

        public event Action<object, DragArgs> Released;

        public event Action<object, ChangeArgs> Dragged;

        public List<ReceiverModel> Strokes => Items;

        public IEnumerable<ReceiverModel> qlit => Items;

        /// <summary>
        /// Takes the receiver out of the project, and out of the audience area that held it. The
        /// project calls this to remove receivers (RemoveStroke, DeleteSelected) and its
        /// RemoveStroke to add them (AddStroke, loading), so the two names are the other way round.
        /// </summary>
        public void AddStroke(ReceiverModel receiver)
        {
            if (receiver.Anchor != null && receiver.Anchor.Strokes.Remove(receiver))
            {
                receiver.Anchor = null;
            }
            if (RemoveItem(receiver))
            {
                Released?.Invoke(receiver, new DragArgs(false, false, receiver));
            }
        }

        /// <summary>Adds the receiver to the project (see AddStroke).</summary>
        public void RemoveStroke(ReceiverModel receiver)
        {
            AddItem(receiver);
            Released?.Invoke(receiver, new DragArgs(false, true, receiver));
        }

        protected override ReceiverModel Load(SourceTarget store, string key)
        {
            ReceiverModel receiver = new ReceiverModel();
            receiver.Assign(store, key);
            return receiver;
        }

        protected override void OnItemChanged(object sender, ChangeArgs args)
        {
            Dragged?.Invoke(sender, args);
            Clicked?.Invoke(sender, new ChangeArgs2(args.Source, args.Stage));
        }
    }

    /// <summary>
    /// The project's section planes (IItemSet): a plane's change goes out as Modified and, with
    /// its stage, as Selected; adding or removing one goes out as Detached (final). Commit announces the
    /// whole set once (a Modified from the set itself).
    /// </summary>
    internal class SpectrumSettings : ShapeManager<LineSegment>, IItemSet
    {
        public event Action<object, ChangedEventArgs> Selected;

        public event Action<object, DetachArgs> Detached;

        public event Action<object, ChangeArgs> Modified;

        public IEnumerable<LineSegment> nxyi => Items;

        public event Action<object, DetachArgs> plml
        {
            add { Detached += value; }
            remove { Detached -= value; }
        }

        /// <summary>
        /// Takes the plane out of the project, as Remove does: the project's DeleteSelected calls
        /// this to delete a plane (AddPlane adds one).
        /// </summary>
        public void Add(LineSegment plane)
        {
            Remove(plane);
        }

        public void AddPlane(LineSegment plane)
        {
            AddItem(plane);
            Detached?.Invoke(plane, new DetachArgs(false, true, plane));
        }

        public void Remove(LineSegment plane)
        {
            if (RemoveItem(plane))
            {
                Detached?.Invoke(plane, new DetachArgs(false, false, plane));
            }
        }

        public void Commit()
        {
            Modified?.Invoke(this, new ChangeArgs(this, 0, ProjectChangedStage.None));
        }

        protected override LineSegment Load(SourceTarget store, string key) => new LineSegment(store, key);

        // The first commit's SourceRepository keeps its table of lines by Detached: a reload
        // (undo, redo, File > Open) replaces the lines with their notices.
        protected override void Detach(LineSegment plane) => Remove(plane);

        protected override void Attach(LineSegment plane) => AddPlane(plane);

        protected override void OnItemChanged(object sender, ChangeArgs args)
        {
            Modified?.Invoke(sender, args);
            Selected?.Invoke(sender, new ChangedEventArgs(args.Source, default(PartFlags), args.Stage));
        }
    }
}
