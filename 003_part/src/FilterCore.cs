using System;
using System.Numerics;

/// <summary>
/// An analog filter model: Response gives its complex transfer value at a frequency in Hz. Models
/// are saved and loaded through PersistenceHelper like the bands that hold them.
/// </summary>
public abstract class FilterCore : IPersistableObject, IIdentifiable, IStateful, ISaveable
{
    protected const string FrequencyKey = "_frequency";
    protected const string GainKey = "_gain";
    protected const string QKey = "_q";
    protected const string SlopeKey = "_slope";
    internal const string TypePrefix = "BRASATRA.GUI.VirtualEQ.Model.";
    internal static readonly SchemaVersion ModelVersion = new SchemaVersion(1, 0);

    private readonly ObjectIdentity _id = new ObjectIdentity();

    public ObjectIdentity Id
    {
        get { return _id; }
    }

    public abstract string TypeName { get; }

    public abstract Complex Response(double frequency);

    public Complex GetResponse(double frequency)
    {
        return Response(frequency);
    }

    public abstract void Save(IPropertyStore store, StoreKey key, SaveContext context);

    public abstract void Load(IPropertyStore store, StoreKey key, LoadContext context);

    /// <summary>
    /// Registers the model types, which the bands and the bank save with themselves.
    /// </summary>
    internal static void RegisterModels()
    {
        PersistenceHelper.Register(TypePrefix + "HighPassModel", ModelVersion, () => new HighPassModel());
        PersistenceHelper.Register(TypePrefix + "LowPassModel", ModelVersion, () => new LowPassModel());
        PersistenceHelper.Register(TypePrefix + "SSymFilter", ModelVersion, () => new SSymFilter());
        PersistenceHelper.Register(TypePrefix + "SLOShelfFilter", ModelVersion, () => new SLOShelfFilter());
        PersistenceHelper.Register(TypePrefix + "SHOShelfFilter", ModelVersion, () => new SHOShelfFilter());
        PersistenceHelper.Register(TypePrefix + "FilterBankModel", ModelVersion, () => new FilterBankModel(new FilterCore[0]));
        PersistenceHelper.Register(TypePrefix + "ContinuousFilterModel", ModelVersion, () => new ContinuousFilterModel(null));
    }

    /// <summary>
    /// s = j·f/f0, the normalized Laplace variable at a frequency.
    /// </summary>
    protected static Complex Normalized(double frequency, double cornerFrequency)
    {
        return new Complex(0, frequency / cornerFrequency);
    }

    /// <summary>
    /// The Butterworth low-pass of the given order at the normalized s: 1 / Π(s - p_k), with the
    /// poles p_k = exp(jπ(2k + n - 1) / 2n) on the left half of the unit circle.
    /// </summary>
    protected static Complex ButterworthLowPass(Complex s, int order)
    {
        Complex denominator = Complex.One;
        for (int k = 1; k <= order; k++)
        {
            Complex pole = Complex.FromPolarCoordinates(1, Math.PI * (2 * k + order - 1) / (2 * order));
            denominator *= s - pole;
        }
        return Complex.One / denominator;
    }
}

/// <summary>
/// Butterworth high-pass: order Slope (1..8, 6 dB per octave each), -3 dB at Frequency.
/// </summary>
public class HighPassModel : FilterCore
{
    public HighPassModel()
    {
        Frequency = 1000;
        Slope = 1;
    }

    public double Frequency { get; set; }

    public int Slope { get; set; }

    public override string TypeName
    {
        get { return TypePrefix + "HighPassModel"; }
    }

    public override Complex Response(double frequency)
    {
        // The high-pass is the low-pass at 1/s: s^n / Π(s - p_k).
        Complex s = Normalized(frequency, Frequency);
        return Complex.Pow(s, Slope) * ButterworthLowPass(s, Slope);
    }

    public override void Save(IPropertyStore store, StoreKey key, SaveContext context)
    {
        store.Write(key + FrequencyKey, Frequency);
        store.Write(key + SlopeKey, Slope);
    }

    public override void Load(IPropertyStore store, StoreKey key, LoadContext context)
    {
        double frequency = 1000;
        int slope = 1;
        store.Read(key + FrequencyKey, ref frequency, 1000.0);
        store.Read(key + SlopeKey, ref slope, 1);
        Frequency = frequency;
        Slope = slope;
    }
}

/// <summary>
/// Butterworth low-pass: order Slope (1..8, 6 dB per octave each), -3 dB at CutoffFreq.
/// </summary>
public class LowPassModel : FilterCore
{
    public LowPassModel()
    {
        CutoffFreq = 1000;
        Slope = 1;
    }

    public double CutoffFreq { get; set; }

    public int Slope { get; set; }

    public override string TypeName
    {
        get { return TypePrefix + "LowPassModel"; }
    }

    public override Complex Response(double frequency)
    {
        return ButterworthLowPass(Normalized(frequency, CutoffFreq), Slope);
    }

    public override void Save(IPropertyStore store, StoreKey key, SaveContext context)
    {
        store.Write(key + FrequencyKey, CutoffFreq);
        store.Write(key + SlopeKey, Slope);
    }

    public override void Load(IPropertyStore store, StoreKey key, LoadContext context)
    {
        double frequency = 1000;
        int slope = 1;
        store.Read(key + FrequencyKey, ref frequency, 1000.0);
        store.Read(key + SlopeKey, ref slope, 1);
        CutoffFreq = frequency;
        Slope = slope;
    }
}
