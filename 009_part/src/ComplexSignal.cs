using System;
using System.Collections.Generic;
using System.Numerics;

/// <summary>
/// A complex spectrum: one linear complex value for each frequency of its grid.
/// </summary>
public class ComplexSignal
{
    private SampleGrid axis;
    private Complex[] samples;

    /// <summary>
    /// A zero spectrum on the grid.
    /// </summary>
    public ComplexSignal(SampleGrid grid)
    {
        axis = grid;
        samples = new Complex[grid.Count];
    }

    /// <summary>
    /// A zero spectrum of the given length; it takes the grid of the first signal copied or added
    /// into it.
    /// </summary>
    public ComplexSignal(int length)
    {
        samples = new Complex[length];
    }

    public SampleGrid Axis => axis;

    /// <summary>
    /// The grid the spectrum is sampled on, from which signals of the same sampling are made.
    /// </summary>
    public SampleGrid SampleRate => axis;

    public int Length => samples.Length;

    public int NumSamples => samples.Length;

    public IReadOnlyList<double> BaseFrequencies => axis;

    public Complex this[int index]
    {
        get => samples[index];
        set => samples[index] = value;
    }

    public void CopyFrom(ComplexSignal source)
    {
        axis = source.axis;
        samples = (Complex[])source.samples.Clone();
    }

    /// <summary>
    /// Adds the other spectrum sample by sample. An empty signal takes the other's length, and a
    /// signal without grid takes the other's grid.
    /// </summary>
    public void Add(ComplexSignal other)
    {
        if (samples.Length == 0)
            samples = new Complex[other.Length];
        if (axis == null)
            axis = other.axis;
        CheckLength(other);
        for (int i = 0; i < samples.Length; i++)
            samples[i] += other.samples[i];
    }

    public void MultiplyWith(double factor)
    {
        for (int i = 0; i < samples.Length; i++)
            samples[i] *= factor;
    }

    public void MultiplyWith(ComplexSignal kernel)
    {
        // A kernel on another grid (a filter given at a few frequencies) is taken at each
        // frequency of this signal's grid.
        if (kernel.Length != samples.Length && kernel.axis != null && axis != null)
        {
            MultiplyWith(new TransferFunctionData(kernel.axis, kernel.samples));
            return;
        }
        CheckLength(kernel);
        for (int i = 0; i < samples.Length; i++)
            samples[i] *= kernel.samples[i];
    }

    /// <summary>
    /// Multiplies each sample by the transfer function taken at its frequency.
    /// </summary>
    public void MultiplyWith(TransferFunctionData transferFunction)
    {
        for (int i = 0; i < samples.Length; i++)
            samples[i] *= transferFunction.Evaluate(axis[i]);
    }

    /// <summary>
    /// Replaces grid and samples, as a loaded signal does.
    /// </summary>
    protected void Assign(SampleGrid grid, Complex[] values)
    {
        axis = grid;
        samples = values;
    }

    private void CheckLength(ComplexSignal other)
    {
        if (other.Length != samples.Length)
            throw new ArgumentException("Signal lengths differ: " + samples.Length + " and " + other.Length + ".");
    }
}
