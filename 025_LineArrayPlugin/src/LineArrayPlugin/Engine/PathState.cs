// The views name a source's engine model, through which they read its items and apply changes,
// Clock (SplayAngleViewModel).
global using Clock = LineArrayPlugin.PatchFactory;

using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Where the data engine has a source: its position (metres, in the engine's frame, which the
    /// program hands over as (y, −x, z)), its aiming (the program's azimuth, elevation and roll in
    /// degrees), its configuration data and its model items by type (the elements of its array as
    /// its geometry places them, poses, geometries: GetCollection; empty until the definition or a patch fills them).
    /// Changed through patches (Apply, also mvkb).
    /// </summary>
    internal class PathState
    {
        private readonly Dictionary<Type, object> collections = new Dictionary<Type, object>();
        private readonly Dictionary<eutx, FilterState> filters = new Dictionary<eutx, FilterState>();

        public PathState()
        {
            Position = new IEdgeRef(0, 0, 0);
            Orientation = new Orientation();
            Data = new byte[0];
        }

        /// <summary>
        /// The state's objects of kind T in their order (the array's elements as its geometry
        /// places them, for ArrayElement).
        /// </summary>
        public IList<T> GetObjects<T>()
        {
            return GetCollection<T>().ToList().AsReadOnly();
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

        /// <summary>The live collection of the model items of type T (made empty on first use).</summary>
        public ObservableCollection<T> GetCollection<T>()
        {
            object collection;
            if (!collections.TryGetValue(typeof(T), out collection))
            {
                collection = new ObservableCollection<T>();
                collections.Add(typeof(T), collection);
            }
            return (ObservableCollection<T>)collection;
        }

        /// <summary>
        /// The items of type T; the collection follows the patches that replace them (its
        /// pkcq/pkcn events tell the added and removed ones).
        /// </summary>
        public ObservableCollection<T> CreateObservable<T>()
        {
            return GetCollection<T>();
        }

        public ObservableCollection<T> mvkb<T>()
        {
            return CreateObservable<T>();
        }

        /// <summary>The filter set in a box's slot (a euwm patch), or null when none is set.</summary>
        public FilterState GetFilter(eutx slot)
        {
            FilterState filter;
            return filters.TryGetValue(slot, out filter) ? filter : null;
        }

        internal void SetFilter(eutx slot, FilterState filter)
        {
            filters[slot] = filter;
        }

        /// <summary>
        /// The state's configuration as bytes: the length of the configuration data and the data,
        /// then the number of box filters and each one's slot (row, column), bank settings
        /// (FilterState.Write, with their length) and transfer function, if it has one (its band
        /// count, then each band's frequency in Hz, level in dB and phase in radians).
        /// </summary>
        public byte[] WriteConfiguration()
        {
            using (var stream = new System.IO.MemoryStream())
            using (var writer = new System.IO.BinaryWriter(stream))
            {
                writer.Write(Data.Length);
                writer.Write(Data);
                writer.Write(filters.Count);
                foreach (var pair in filters.OrderBy(pair => pair.Key.Row).ThenBy(pair => pair.Key.Column))
                {
                    writer.Write(pair.Key.Row);
                    writer.Write(pair.Key.Column);
                    var archive = new MemoryArchive();
                    pair.Value.Write(archive);
                    byte[] settings = archive.GetBytes();
                    writer.Write(settings.Length);
                    writer.Write(settings);
                    laqx response = pair.Value.Response;
                    writer.Write(response != null);
                    if (response != null)
                    {
                        response.dadq.xjzp(out var bands, out var levels, out var phases, out _);
                        double[] frequencies = bands == null ? new double[0] : bands.GetFrequencies().ToArray();
                        writer.Write(levels.Length);
                        for (int i = 0; i < levels.Length; i++)
                        {
                            writer.Write(i < frequencies.Length ? frequencies[i] : double.NaN);
                            writer.Write(levels[i]);
                            writer.Write(phases[i]);
                        }
                    }
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>Replaces the state's items of type T.</summary>
        internal void SetObjects<T>(IList<T> items)
        {
            var collection = GetCollection<T>();
            foreach (T item in collection.ToList())
                collection.Remove(item);
            collection.AddRange(items);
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
    /// (CreateOrientationPatch). Through it the views read the source's model items and apply
    /// their changes (GetCollection, Observe, Apply).
    /// </summary>
    internal partial class PatchFactory
    {
        private readonly PathState state;

        public PatchFactory(PathState state)
        {
            this.state = state;
        }

        /// <summary>The state the patches change.</summary>
        public PathState State => state;

        /// <summary>The live collection of the source's model items of type T.</summary>
        public ObservableCollection<T> GetCollection<T>()
        {
            return state.GetCollection<T>();
        }

        public ObservableCollection<T> Observe<T>()
        {
            return state.CreateObservable<T>();
        }

        /// <summary>Applies one change to the source's state.</summary>
        public void Apply(FilterPatch patch)
        {
            state.Apply(patch);
        }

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
