using System.Collections.Generic;

/// <summary>
/// A spectrum in polar form: for each frequency of its grid, a magnitude (Lower) and an unwrapped
/// phase in radians (Upper).
/// </summary>
public class VectorSignal
{
    private SampleGrid axis;
    private IntervalSample[] samples;

    public VectorSignal(SampleGrid grid)
    {
        axis = grid;
        samples = new IntervalSample[grid.Count];
    }

    public SampleGrid Axis => axis;

    public int Length => samples.Length;

    public int NumSamples => samples.Length;

    public IReadOnlyList<double> BaseFrequencies => axis;

    public IntervalSample this[int index]
    {
        get => samples[index];
        set => samples[index] = value;
    }

    /// <summary>
    /// Replaces grid and samples, as a loaded signal does.
    /// </summary>
    protected void Assign(SampleGrid grid, IntervalSample[] values)
    {
        axis = grid;
        samples = values;
    }

    public void CopyFrom(VectorSignal source)
    {
        axis = source.axis;
        samples = (IntervalSample[])source.samples.Clone();
    }

    /// <summary>
    /// Applies a filter: magnitudes multiply and phases add.
    /// </summary>
    public void MultiplyWith(VectorSignal filter)
    {
        if (filter.Length != samples.Length)
            throw new System.ArgumentException("Signal lengths differ: " + samples.Length + " and " + filter.Length + ".");
        for (int i = 0; i < samples.Length; i++)
            samples[i] = new IntervalSample(new LowerBound(samples[i].Lower.Value * filter[i].Lower.Value), new UpperBound(samples[i].Upper.Value + filter[i].Upper.Value));
    }

    /// <summary>
    /// Applies a transfer function taken at each sample's frequency.
    /// </summary>
    public void MultiplyWith(TransferFunctionData transferFunction)
    {
        for (int i = 0; i < samples.Length; i++)
        {
            var factor = transferFunction.EvaluatePolar(axis[i]);
            samples[i] = new IntervalSample(new LowerBound(samples[i].Lower.Value * factor.Lower.Value), new UpperBound(samples[i].Upper.Value + factor.Upper.Value));
        }
    }
}

/// <summary>
/// A frequency response in polar form, as the Interpolator reads it.
/// </summary>
public class Response : VectorSignal
{
    public Response(SampleGrid grid) : base(grid)
    {
    }
}

/// <summary>
/// A filter given as magnitude and unwrapped phase.
/// </summary>
public partial class FilterSpec : Response
{
    public FilterSpec(SampleGrid grid) : base(grid)
    {
    }
}

/// <summary>
/// One polar sample: Lower holds the magnitude, Upper the phase.
/// </summary>
public struct IntervalSample
{
    public IntervalSample(LowerBound lower, UpperBound upper)
    {
        Lower = lower;
        Upper = upper;
    }

    public LowerBound Lower { get; }

    public UpperBound Upper { get; }
}

public struct LowerBound
{
    public LowerBound(double value)
    {
        Value = value;
    }

    public double Value { get; }
}

public struct UpperBound
{
    public UpperBound(double value)
    {
        Value = value;
    }

    public double Value { get; }
}

/// <summary>
/// A limit found while solving a network; smaller is tighter.
/// </summary>
public struct Metric
{
    public Metric(double value)
    {
        Value = value;
    }

    public double Value { get; }
}
