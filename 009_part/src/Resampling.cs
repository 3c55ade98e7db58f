using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

/// <summary>
/// Prepares a response for resampling onto another grid: where the grid reaches past the
/// response's frequencies, the response is extended by holding its edge values.
/// </summary>
public partial class Resampler
{
    public Resampler()
    {
    }

    public Response GetResampler(Response response, SampleGrid target)
    {
        var frequencies = new List<double>(response.Axis);
        var values = Enumerable.Range(0, response.Length).Select(i => response[i]).ToList();
        if (target.Count > 0 && values.Count > 0)
        {
            if (target[0] < frequencies[0])
            {
                frequencies.Insert(0, target[0]);
                values.Insert(0, values[0]);
            }
            if (target[target.Count - 1] > frequencies[frequencies.Count - 1])
            {
                frequencies.Add(target[target.Count - 1]);
                values.Add(values[values.Count - 1]);
            }
        }

        var extended = new Response(new SampleGrid(frequencies));
        for (int i = 0; i < values.Count; i++)
            extended[i] = values[i];
        return extended;
    }
}

/// <summary>
/// Reads a polar response at any frequency: magnitude and phase are interpolated linearly between
/// the neighbouring samples and held beyond the ends.
/// </summary>
public class Interpolator
{
    private readonly Response response;

    public Interpolator(Response response)
    {
        this.response = response;
    }

    public Complex Resample(double frequency)
    {
        var sample = ResamplePolar(frequency);
        return Complex.FromPolarCoordinates(sample.Lower.Value, sample.Upper.Value);
    }

    public IntervalSample ResamplePolar(double frequency)
    {
        var axis = response.Axis;
        int n = response.Length;
        if (n == 0)
            return new IntervalSample(new LowerBound(0), new UpperBound(0));
        if (frequency <= axis[0])
            return response[0];
        if (frequency >= axis[n - 1])
            return response[n - 1];

        int hi = 1;
        while (axis[hi] < frequency)
            hi++;
        double t = (frequency - axis[hi - 1]) / (axis[hi] - axis[hi - 1]);
        double magnitude = response[hi - 1].Lower.Value + t * (response[hi].Lower.Value - response[hi - 1].Lower.Value);
        double phase = response[hi - 1].Upper.Value + t * (response[hi].Upper.Value - response[hi - 1].Upper.Value);
        return new IntervalSample(new LowerBound(magnitude), new UpperBound(phase));
    }
}

/// <summary>
/// A transfer function known at some frequencies and read at any frequency between them.
/// </summary>
public partial class TransferFunctionData
{
    private SampledSignal values;
    private Interpolator interpolator;

    public TransferFunctionData(IEnumerable<double> frequencies, IEnumerable<Complex> values)
    {
        var grid = new SampleGrid(frequencies);
        this.values = new SampledSignal(grid);
        int i = 0;
        foreach (var v in values)
            this.values[i++] = v;
    }

    public Complex Evaluate(double frequency)
    {
        var sample = EvaluatePolar(frequency);
        return Complex.FromPolarCoordinates(sample.Lower.Value, sample.Upper.Value);
    }

    /// <summary>
    /// Magnitude and unwrapped phase at the frequency.
    /// </summary>
    public IntervalSample EvaluatePolar(double frequency)
    {
        if (interpolator == null)
        {
            double binsPerHertz;
            interpolator = new Interpolator(values.ToNatural(out binsPerHertz));
        }
        return interpolator.ResamplePolar(frequency);
    }
}
