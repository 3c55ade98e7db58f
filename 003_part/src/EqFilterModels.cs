using System;
using System.Numerics;

/// <summary>
/// Base of the second-order equalizer sections (peak and shelves), with A = 10^(gain/40) as in the
/// usual analog prototypes, so the full gain is A² in amplitude.
/// </summary>
public abstract class EqFilterModel : FilterCore
{
    protected EqFilterModel(double qFactor)
    {
        Frequency = 1000;
        Gain = new Decibels(0);
        QFactor = qFactor;
    }

    public double Frequency { get; set; }

    public Decibels Gain { get; set; }

    public double QFactor { get; set; }

    protected double A
    {
        get { return Math.Pow(10, Gain.DB / 40); }
    }

    public override void Save(IPropertyStore store, StoreKey key, SaveContext context)
    {
        store.Write(key + FrequencyKey, Frequency);
        store.Write(key + GainKey, Gain.DB);
        store.Write(key + QKey, QFactor);
    }

    public override void Load(IPropertyStore store, StoreKey key, LoadContext context)
    {
        double frequency = Frequency;
        double gain = Gain.DB;
        double q = QFactor;
        store.Read(key + FrequencyKey, ref frequency, Frequency);
        store.Read(key + GainKey, ref gain, Gain.DB);
        store.Read(key + QKey, ref q, QFactor);
        Frequency = frequency;
        Gain = new Decibels(gain);
        QFactor = q;
    }
}

/// <summary>
/// Symmetric peak (bell): the full gain at Frequency, 0 dB far from it, bandwidth set by QFactor.
/// Cuts mirror boosts of the same size.
/// </summary>
public class SSymFilter : EqFilterModel
{
    public SSymFilter() : base(1)
    {
    }

    public override string TypeName
    {
        get { return TypePrefix + "SSymFilter"; }
    }

    public override Complex Response(double frequency)
    {
        // (s² + s·A/Q + 1) / (s² + s/(A·Q) + 1)
        Complex s = Normalized(frequency, Frequency);
        double a = A;
        return (s * s + s * (a / QFactor) + 1) / (s * s + s / (a * QFactor) + 1);
    }
}

/// <summary>
/// Low shelf: the full gain below Frequency, 0 dB above it, half the gain in dB at Frequency. Its
/// band (LowShelfFilter) holds Q at 1, so the model starts there too.
/// </summary>
public class SLOShelfFilter : EqFilterModel
{
    public SLOShelfFilter() : base(1)
    {
    }

    public override string TypeName
    {
        get { return TypePrefix + "SLOShelfFilter"; }
    }

    public override Complex Response(double frequency)
    {
        // A·(s² + (√A/Q)·s + A) / (A·s² + (√A/Q)·s + 1)
        Complex s = Normalized(frequency, Frequency);
        double a = A;
        double b = Math.Sqrt(a) / QFactor;
        return a * (s * s + b * s + a) / (a * s * s + b * s + 1);
    }
}

/// <summary>
/// High shelf: the full gain above Frequency, 0 dB below it, half the gain in dB at Frequency. Its
/// band (HighShelfFilter) holds Q at 1, so the model starts there too.
/// </summary>
public class SHOShelfFilter : EqFilterModel
{
    public SHOShelfFilter() : base(1)
    {
    }

    public override string TypeName
    {
        get { return TypePrefix + "SHOShelfFilter"; }
    }

    public override Complex Response(double frequency)
    {
        // A·(A·s² + (√A/Q)·s + 1) / (s² + (√A/Q)·s + A)
        Complex s = Normalized(frequency, Frequency);
        double a = A;
        double b = Math.Sqrt(a) / QFactor;
        return a * (a * s * s + b * s + 1) / (s * s + b * s + a);
    }
}
