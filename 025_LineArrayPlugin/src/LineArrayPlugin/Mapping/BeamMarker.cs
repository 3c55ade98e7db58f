global using IDeviceInfo = LineArrayPlugin.BeamMarker;

namespace LineArrayPlugin
{
    using System.Collections.Generic;

    /// <summary>
    /// One mapping point (IDeviceInfo is the same type): where it is, which zone and height band it
    /// belongs to (Alignment), what owns it (a zone, a receiver), and what the calculation gave
    /// there: the complex response of each source (SpectraBySource), the level spectrum of each
    /// source (LevelsBySource), the summed levels (Levels) and the single value the statistics
    /// and colour map use (Level, NaN until evaluated).
    /// </summary>
    internal class BeamMarker
    {
        public BeamMarker(Vector32 position, Alignment4 alignment, object owner)
        {
            Position = position;
            Alignment = alignment;
            Owner = owner;
            Level = double.NaN;
            SpectraBySource = new Dictionary<IWorkspaceItem, SoundPath>();
            TimeOfArrival = new Dictionary<IWorkspaceItem, double>();
            LevelsBySource = new PointResultData();
        }

        public Vector32 Position { get; private set; }

        public Vector32 Location => Position;

        public Alignment4 Alignment { get; set; }

        public object Owner { get; set; }

        /// <summary>What the marker was made for (the same as Owner).</summary>
        public object Source => Owner;

        /// <summary>
        /// Markers are grouped by what owns them.
        /// </summary>
        public object GroupKey => Owner;

        /// <summary>The line the marker belongs to (LevelView groups its lines by it).</summary>
        public object MeasurementSecond => Owner;

        public bool IsActive { get; set; }

        public double Level { get; set; }

        public double[] Levels { get; set; }

        public bool HasData => Levels != null;

        public bool JustUpdated { get; set; }

        public IDictionary<IWorkspaceItem, SoundPath> SpectraBySource { get; private set; }

        /// <summary>When each source's direct sound arrives here (seconds).</summary>
        public IDictionary<IWorkspaceItem, double> TimeOfArrival { get; private set; }

        public PointResultData LevelsBySource { get; set; }

        public PointResultData LevelProvider => LevelsBySource;
    }

    /// <summary>
    /// The level spectrum (dB per band) each source gives at a mapping point.
    /// </summary>
    public class PointResultData
    {
        private readonly Dictionary<object, IList<double>> levels = new Dictionary<object, IList<double>>();

        public IEnumerable<object> Sources => levels.Keys;

        public void SetLevels(object source, IEnumerable<double> values)
        {
            levels[source] = new List<double>(values);
        }

        /// <summary>
        /// The source's levels, or an empty list when it has none here.
        /// </summary>
        public IList<double> pljq(object source)
        {
            IList<double> values;
            return source != null && levels.TryGetValue(source, out values) ? values : new List<double>();
        }

        public void Clear()
        {
            levels.Clear();
        }
    }
}
