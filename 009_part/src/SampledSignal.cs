using System;
using System.Numerics;

/// <summary>
/// A filter kernel: a complex transfer function sampled on a grid.
/// </summary>
public partial class SampledSignal : ComplexSignal, INaturalFilter
{
    public SampledSignal(SampleGrid grid) : base(grid)
    {
    }

    public SampledSignal(SampledSignal source) : base(source.Length)
    {
        CopyFrom(source);
    }

    /// <summary>
    /// Applies the filter to this signal: each sample is multiplied by the filter's sample.
    /// </summary>
    public void OwnedBy(SampledSignal filter)
    {
        MultiplyWith(filter);
    }

    /// <summary>
    /// Magnitude and unwrapped phase on this grid. resolutionError is the largest amount by which a
    /// phase step between neighbouring samples exceeds a quarter turn (0 when none does): beyond
    /// that, the unwrapping cannot tell the true step from one a whole turn away.
    /// </summary>
    public FilterSpec ToUniform(out double resolutionError)
    {
        var spec = new FilterSpec(Axis);
        resolutionError = 0;
        double phase = 0;
        for (int i = 0; i < Length; i++)
        {
            double step = this[i].Phase - (i == 0 ? 0 : this[i - 1].Phase);
            if (i > 0)
            {
                step = Math.IEEERemainder(step, 2 * Math.PI);
                resolutionError = Math.Max(resolutionError, Math.Abs(step) - Math.PI / 2);
            }
            phase += step;
            spec[i] = new IntervalSample(new LowerBound(this[i].Magnitude), new UpperBound(phase));
        }
        return spec;
    }

    /// <summary>
    /// The same form as ToUniform on the kernel's own grid; binsPerHertz is its sample density.
    /// </summary>
    public FilterSpec ToNatural(out double binsPerHertz)
    {
        double span = Length > 1 ? Axis[Length - 1] - Axis[0] : 0;
        binsPerHertz = span > 0 ? (Length - 1) / span : 0;
        double unused;
        return ToUniform(out unused);
    }

    public static explicit operator SampledSignal(FilterSpec spec)
    {
        if (spec == null)
            return null;
        var kernel = new SampledSignal(spec.Axis);
        for (int i = 0; i < spec.Length; i++)
            kernel[i] = Complex.FromPolarCoordinates(spec[i].Lower.Value, spec[i].Upper.Value);
        return kernel;
    }
}

/// <summary>
/// A filter that gives its response as magnitude and unwrapped phase (named IFilter where
/// ResamplingFilter was written; renamed so that no global IFilter hides the one 025 imports).
/// </summary>
public interface INaturalFilter
{
    FilterSpec ToNatural(out double binsPerHertz);
}
