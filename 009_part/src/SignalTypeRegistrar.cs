/*
 * Registers four storable signal types and supplies each one's Load and Save. Initialize binds
 * every class id, at one shared schema version, to a factory for an empty instance, which Load
 * then fills. Complex-valued data is stored as three parallel double arrays under the object's key
 * plus the suffixes F, Re and Im. FilterSpec reuses the F suffix but keeps its two value arrays
 * under its own M and P suffixes. Resampler stores nothing beyond its type.
 */
using System.Linq;
using System.Numerics;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;

/// <summary>
/// Registers the storable signal types: filter kernels, filter specs, transfer functions and
/// resamplers.
/// </summary>
public static class SignalTypeRegistrar
{
    internal const string FrequenciesKey = "F";
    internal const string RealKey = "Re";
    internal const string ImaginaryKey = "Im";
    /// <summary>
    /// All four registrations share this one version.
    /// </summary>
    internal static readonly SchemaVersion Version = new SchemaVersion(1, 0);

    public static void Initialize()
    {
        SerializationHelper.RegisterType(SampledSignal.ClassId, Version, () => new SampledSignal());
        SerializationHelper.RegisterType(FilterSpec.ClassId, Version, () => new FilterSpec());
        SerializationHelper.RegisterType(TransferFunctionData.ClassId, Version, () => new TransferFunctionData());
        SerializationHelper.RegisterType(Resampler.ClassId, Version, () => new Resampler());
    }

    /// <summary>
    /// This writes count values, and value is called twice per index, once for each part. Example:
    /// count 2 with values 1+2i and 3-1i writes Re [1, 3] and Im [2, -1], beside the grid's own
    /// array.
    /// </summary>
    internal static void WriteComplex(Archive store, KeyPrefix key, SampleGrid grid, int count, System.Func<int, Complex> value)
    {
        store.Write(key + FrequenciesKey, grid.ToArray());
        store.Write(key + RealKey, Enumerable.Range(0, count).Select(i => value(i).Real).ToArray());
        store.Write(key + ImaginaryKey, Enumerable.Range(0, count).Select(i => value(i).Imaginary).ToArray());
    }

    internal static Complex[] ReadComplex(Archive store, KeyPrefix key, out SampleGrid grid)
    {
        double[] frequencies = null, re = null, im = null;
        // Each read falls back to an empty array as its default.
        store.Read(key + FrequenciesKey, ref frequencies, new double[0]);
        store.Read(key + RealKey, ref re, new double[0]);
        store.Read(key + ImaginaryKey, ref im, new double[0]);
        grid = new SampleGrid(frequencies);
        // Zip stops at the shorter array, so 4 real parts and 3 imaginary parts give 3 values.
        // That count is not checked against the grid's length.
        return re.Zip(im, (r, i) => new Complex(r, i)).ToArray();
    }
}

public partial class SampledSignal : IComponent, IDescribable, IConfigurable, IStorable
{
    /// <summary>
    /// This serves both as the registered type name and as TypeName, so the two always match.
    /// </summary>
    internal const string ClassId = "BRASATRA.SignalNetwork.Signals.SampledSignal";
    /// <summary>
    /// Each instance gets a fresh identity, and neither Save nor Load touches it.
    /// </summary>
    private readonly Identifier id = new Identifier();

    internal SampledSignal() : base(0)
    {
    }

    public Identifier Id => id;

    public string TypeName => ClassId;

    public void Load(Archive store, StoreKey key, ReadContext context)
    {
        SampleGrid grid;
        var values = SignalTypeRegistrar.ReadComplex(store, new KeyPrefix(key), out grid);
        // The grid and the values read from the three arrays go to Assign together.
        Assign(grid, values);
    }

    public void Save(Archive store, StoreKey key, WriteContext context)
    {
        // Length values are written, each read by index through the indexer.
        SignalTypeRegistrar.WriteComplex(store, new KeyPrefix(key), Axis, Length, i => this[i]);
    }
}

public partial class FilterSpec : IComponent, IDescribable, IConfigurable, IStorable
{
    internal const string ClassId = "BRASATRA.SignalNetwork.Signals.FilterSpec";
    /// <summary>
    /// This key holds each sample's Lower value, and PhaseKey holds its Upper value; Load restores
    /// the same pairing.
    /// </summary>
    private const string MagnitudeKey = "M";
    private const string PhaseKey = "P";
    private readonly Identifier id = new Identifier();

    internal FilterSpec() : base(new SampleGrid(new double[0]))
    {
    }

    public Identifier Id => id;

    public string TypeName => ClassId;

    public void Load(Archive store, StoreKey key, ReadContext context)
    {
        var prefix = new KeyPrefix(key);
        double[] frequencies = null, magnitudes = null, phases = null;
        store.Read(prefix + SignalTypeRegistrar.FrequenciesKey, ref frequencies, new double[0]);
        store.Read(prefix + MagnitudeKey, ref magnitudes, new double[0]);
        store.Read(prefix + PhaseKey, ref phases, new double[0]);
        // Magnitudes are paired with phases by index, again cut to the shorter array.
        Assign(new SampleGrid(frequencies), magnitudes.Zip(phases, (m, p) => new IntervalSample(new LowerBound(m), new UpperBound(p))).ToArray());
    }

    public void Save(Archive store, StoreKey key, WriteContext context)
    {
        var prefix = new KeyPrefix(key);
        store.Write(prefix + SignalTypeRegistrar.FrequenciesKey, Axis.ToArray());
        store.Write(prefix + MagnitudeKey, Enumerable.Range(0, Length).Select(i => this[i].Lower.Value).ToArray());
        store.Write(prefix + PhaseKey, Enumerable.Range(0, Length).Select(i => this[i].Upper.Value).ToArray());
    }
}

public partial class TransferFunctionData : IComponent, IDescribable, IConfigurable, IStorable
{
    internal const string ClassId = "BRASATRA.SignalNetwork.Signals.TransferFunctionData";
    private readonly Identifier id = new Identifier();

    internal TransferFunctionData()
    {
    }

    public Identifier Id => id;

    public string TypeName => ClassId;

    public void Load(Archive store, StoreKey key, ReadContext context)
    {
        SampleGrid grid;
        var samples = SignalTypeRegistrar.ReadComplex(store, new KeyPrefix(key), out grid);
        // A new signal built on the loaded grid replaces the old values and then receives the
        // samples index by index.
        values = new SampledSignal(grid);
        for (int i = 0; i < samples.Length; i++)
            values[i] = samples[i];
        // The interpolator is cleared together with the replaced values.
        interpolator = null;
    }

    public void Save(Archive store, StoreKey key, WriteContext context)
    {
        // This writes through WriteComplex with the same suffixes as SampledSignal, so both types
        // store the same layout.
        SignalTypeRegistrar.WriteComplex(store, new KeyPrefix(key), values.Axis, values.Length, i => values[i]);
    }
}

public partial class Resampler : IComponent, IDescribable, IConfigurable, IStorable
{
    internal const string ClassId = "BRASATRA.SignalNetwork.Signals.Resampler";
    private readonly Identifier id = new Identifier();

    public Identifier Id => id;

    public string TypeName => ClassId;

    /// <summary>
    /// The resampler holds no settings: its type alone is stored.
    /// </summary>
    public void Load(Archive store, StoreKey key, ReadContext context)
    {
    }

    /// <summary>
    /// Save writes nothing, so Load has nothing to read.
    /// </summary>
    public void Save(Archive store, StoreKey key, WriteContext context)
    {
    }
}
