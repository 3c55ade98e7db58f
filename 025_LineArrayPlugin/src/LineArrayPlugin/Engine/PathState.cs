using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Where the data engine has a source: its position (metres, in the engine's frame, which the
    /// program hands over as (y, −x, z)), its aiming (the program's azimuth, elevation and roll in
    /// degrees), its configuration data and its objects (the elements of its array as its
    /// geometry places them, each box's offset from the source's origin and its splay angle; none
    /// until a patch sets them). Changed through patches (Apply, also mvkb). CreateObservable&lt;T&gt;
    /// (also mvkb&lt;T&gt;) lists the state's objects of a kind, kept in step with the patches.
    /// </summary>
    internal class PathState
    {
        private readonly List<object> objects = new List<object>();

        public PathState()
        {
            Position = new IEdgeRef(0, 0, 0);
            Orientation = new Orientation();
            Data = new byte[0];
        }

        /// <summary>Raised when objects of the state are replaced: the removed, then the added.</summary>
        private event Action<IList<object>, IList<object>> ObjectsReplaced;

        /// <summary>
        /// The state's objects of kind T in their order (the array's elements as its geometry
        /// places them, for ArrayElement).
        /// </summary>
        public IList<T> GetObjects<T>()
        {
            return objects.OfType<T>().ToList().AsReadOnly();
        }

        public IEdgeRef Position { get; internal set; }

        public Orientation Orientation { get; internal set; }

        public byte[] Data { get; internal set; }

        /// <summary>Raised once after a set of patches has been applied.</summary>
        public event Action Changed;

        /// <summary>Applies the patches in order, then raises Changed once.</summary>
        public void Apply(IEnumerable<FilterPatch> patches)
        {
            foreach (FilterPatch patch in patches)
                patch.ApplyTo(this);
            EventHelper.Raise(Changed);
        }

        public void Apply(FilterPatch patch)
        {
            Apply(new[] { patch });
        }

        public void mvkb(IEnumerable<FilterPatch> patches)
        {
            Apply(patches);
        }

        /// <summary>
        /// The state's objects of kind T; the collection follows the patches that replace them
        /// (its pkcq/pkcn events tell the added and removed ones).
        /// </summary>
        public ObservableCollection<T> CreateObservable<T>()
        {
            var collection = new ObservableCollection<T>(objects.OfType<T>());
            ObjectsReplaced += (removed, added) =>
            {
                foreach (T item in removed.OfType<T>())
                    collection.Remove(item);
                collection.AddRange(added.OfType<T>());
            };
            return collection;
        }

        public ObservableCollection<T> mvkb<T>()
        {
            return CreateObservable<T>();
        }

        /// <summary>Replaces the state's objects of kind T.</summary>
        internal void SetObjects<T>(IList<T> items)
        {
            var removed = objects.OfType<T>().Cast<object>().ToList();
            objects.RemoveAll(item => item is T);
            objects.AddRange(items.Cast<object>());
            ObjectsReplaced?.Invoke(removed, items.Cast<object>().ToList());
        }
    }

    /// <summary>
    /// One change to a source's engine state (PathState), made by the definition's PatchFactory.
    /// </summary>
    internal class FilterPatch
    {
        private readonly Action<PathState> apply;

        internal FilterPatch(Action<PathState> apply)
        {
            this.apply = apply;
        }

        internal void ApplyTo(PathState state)
        {
            apply(state);
        }
    }

    /// <summary>
    /// Makes the patches that place a source in the data engine: its configuration data
    /// (CreateDataPatch, also wcvo), its position (CreatePositionPatch, also wolw) and its aiming
    /// (CreateOrientationPatch).
    /// </summary>
    internal class PatchFactory
    {
        public FilterPatch CreateDataPatch(byte[] data)
        {
            var copy = (byte[])data.Clone();
            return new FilterPatch(state => state.Data = copy);
        }

        public FilterPatch CreatePositionPatch(IEdgeRef position)
        {
            return new FilterPatch(state => state.Position = position);
        }

        public FilterPatch CreateOrientationPatch(Orientation orientation)
        {
            var copy = orientation.Clone();
            return new FilterPatch(state => state.Orientation = copy);
        }

        /// <summary>
        /// Replaces the state's objects of kind T (an array's elements as its geometry places
        /// them), with the objects given.
        /// </summary>
        public FilterPatch CreateObjectsPatch<T>(IEnumerable<T> items)
        {
            var copy = items.ToList().AsReadOnly();
            return new FilterPatch(state => state.SetObjects(copy));
        }

        public FilterPatch CreateConfigurationPatch(byte[] data)
        {
            return CreateDataPatch(data);
        }

        /// <summary>The aiming as the plugins give it (radians).</summary>
        public FilterPatch CreateOrientationPatch(OrientationAngles angles)
        {
            const double degrees = 180.0 / System.Math.PI;
            return CreateOrientationPatch(new Orientation(angles.Horizontal * degrees, angles.Vertical * degrees, angles.Roll * degrees));
        }

        public FilterPatch wcvo(byte[] data)
        {
            return CreateDataPatch(data);
        }

        public FilterPatch wolw(IEdgeRef position)
        {
            return CreatePositionPatch(position);
        }
    }
}
