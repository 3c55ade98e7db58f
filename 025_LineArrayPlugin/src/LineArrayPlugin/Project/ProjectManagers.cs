namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// A change of the project's receivers: which receiver (Receiver) was added (IsAdded) or
    /// removed, and IsIntermediate while more of the same change follow, false for the final one.
    /// </summary>
    internal class DragArgs : EventArgs
    {
        public DragArgs(bool isIntermediate)
        {
            IsIntermediate = isIntermediate;
        }

        /// <summary>A receiver added (isAdded) or removed; a null receiver stands for all.</summary>
        public DragArgs(bool isIntermediate, bool isAdded, ReceiverModel receiver)
            : this(isIntermediate)
        {
            IsAdded = isAdded;
            Receiver = receiver;
        }

        public bool IsIntermediate { get; private set; }

        public bool IsAdded { get; private set; }

        public ReceiverModel Receiver { get; private set; }
    }

    /// <summary>
    /// A change of the project's section planes: which plane (Plane) was added (IsAdded) or
    /// removed, and IsIntermediate while more of the same change follow, false for the final one.
    /// </summary>
    internal class DetachArgs : EventArgs
    {
        public DetachArgs(bool isIntermediate)
        {
            IsIntermediate = isIntermediate;
        }

        public DetachArgs(bool isIntermediate, bool isAdded, LineSegment plane)
            : this(isIntermediate)
        {
            IsAdded = isAdded;
            Plane = plane;
        }

        public bool IsIntermediate { get; private set; }

        public bool IsAdded { get; private set; }

        public LineSegment Plane { get; private set; }
    }

    /// <summary>
    /// A change of an element at a stage of its editing; Handle is the drag handle that made it,
    /// when there is one.
    /// </summary>
    internal class ChangeArgs2 : EventArgs
    {
        public ChangeArgs2(object handle, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            Handle = handle;
            Stage = stage;
        }

        public object Handle { get; private set; }

        public BRASATRA.Focus.Model.ProjectChangedStage Stage { get; private set; }
    }

    /// <summary>
    /// The selection of the sound sources changed.
    /// </summary>
    internal class ModelChangedArgs : EventArgs
    {
        public ModelChangedArgs(object selected)
        {
            Selected = selected;
        }

        /// <summary>Whether the item was added to the selection (false: taken out of it).</summary>
        public ModelChangedArgs(bool added, object selected)
            : this(selected)
        {
            Added = added;
        }

        public object Selected { get; private set; }

        public bool Added { get; private set; }
    }

    /// <summary>
    /// The project's audience zones.
    /// </summary>
    internal interface IDiagram
    {
        event Action<object, AudienceZoneChangedEventArgs2> SelectionChanged;

        event NodeEventHandler Resized;

        event Action<object, ChangeArgs> MouseDown;

        List<AudienceZoneBase> Nodes { get; }

        IEnumerable<AudienceZoneBase> evsc { get; }

        int Count { get; }

        object Connectors { get; }

        IEnumerable<IElement2> GetItems();

        IElement2 FindNode(Guid id);

        /// <summary>Removes the zone (the project's DeleteSelected deletes by it).</summary>
        void AddNode(AudienceZoneBase zone);

        void Add(AudienceZoneBase zone);

        void SetDimension(Alignment3 alignment, double value);

        RectangleF GetBounds();

        double GetWidth();

        void Clear();

        void Commit();

        void LoadFrom(SourceTarget store, string prefix);

        void Save(SourceTarget store, string prefix);
    }

    /// <summary>
    /// The project's section planes (the side-view cuts).
    /// </summary>
    internal interface IItemSet
    {
        event Action<object, ChangedEventArgs> Selected;

        event Action<object, DetachArgs> Detached;

        /// <summary>A plane added or removed (the same as Detached).</summary>
        event Action<object, DetachArgs> plml;

        event Action<object, ChangeArgs> Modified;

        List<LineSegment> Items { get; }

        IEnumerable<LineSegment> nxyi { get; }

        int Count { get; }

        /// <summary>Removes the plane, as Remove does (the project's DeleteSelected deletes by it).</summary>
        void Add(LineSegment plane);

        void AddPlane(LineSegment plane);

        void Remove(LineSegment plane);

        RectangleF GetBounds();

        void Commit();

        void LoadFrom(SourceTarget store, string prefix);

        void Save(SourceTarget store, string prefix);
    }

    /// <summary>
    /// The project's receivers (listener points).
    /// </summary>
    internal interface IStrokeSet
    {
        event Action<object, ChangeArgs2> Clicked;

        event Action<object, DragArgs> Released;

        event Action<object, ChangeArgs> Dragged;

        List<ReceiverModel> Strokes { get; }

        IEnumerable<ReceiverModel> qlit { get; }

        int Count { get; }

        void AddStroke(ReceiverModel receiver);

        void RemoveStroke(ReceiverModel receiver);

        RectangleF GetBounds();

        double GetWidth();

        void Clear();

        void LoadFrom(SourceTarget store, string prefix);

        void Save(SourceTarget store, string prefix);
    }
}
