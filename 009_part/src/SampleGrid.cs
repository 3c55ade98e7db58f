using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The frequency axis of a signal: ascending frequencies in Hz, one a sample.
/// </summary>
public class SampleGrid : IReadOnlyList<double>
{
    private readonly double[] frequencies;

    public SampleGrid(IEnumerable<double> frequencies)
    {
        this.frequencies = frequencies.ToArray();
    }

    public int Count => frequencies.Length;

    public double this[int index] => frequencies[index];

    /// <summary>
    /// True when both grids are one instance or hold the same frequencies, so samples of one can
    /// be used on the other index by index.
    /// </summary>
    public bool IsDirectlyCoupled(SampleGrid other)
    {
        return other != null && (ReferenceEquals(this, other) || frequencies.SequenceEqual(other.frequencies));
    }

    public IEnumerator<double> GetEnumerator() => ((IEnumerable<double>)frequencies).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
