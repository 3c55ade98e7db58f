using System;
using System.Linq;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace LineArrayPlugin
{
    /// <summary>The weighting window a FIR design applies to the target spectrum.</summary>
    internal enum WindowType
    {
        Default,
    }

    /// <summary>The shape of the window's slope.</summary>
    internal enum WindowShape
    {
        /// <summary>A raised-cosine slope.</summary>
        Default,
    }

    /// <summary>How the window treats the frequencies above its corner.</summary>
    internal enum WindowKind
    {
        /// <summary>Full weight up to the corner, then a slope down to the floor weight.</summary>
        Tapered,
    }

    /// <summary>The weight of one frequency of the target spectrum.</summary>
    internal struct SampleWeight
    {
        public SampleWeight(double weight)
        {
            Weight = weight;
        }

        public double Weight { get; }
    }

    /// <summary>
    /// Weights the frequencies of a FIR design's target: full weight (<c>maximum</c>) up to the
    /// corner frequency, then a raised-cosine slope over <c>slopePoints</c> frequencies down to the
    /// floor weight (<c>minimum</c>), which holds beyond.
    /// </summary>
    internal class WindowDesigner
    {
        private readonly int slopePoints;
        private readonly double maximum;
        private readonly double minimum;
        private readonly double corner;

        public WindowDesigner(WindowType type, WindowShape shape, int slopePoints, double maximum, double minimum, WindowKind kind, double corner)
        {
            this.slopePoints = Math.Max(1, slopePoints);
            this.maximum = maximum;
            this.minimum = minimum;
            this.corner = corner;
        }

        public void Design(double[] frequencies, out SampleWeight[] weights)
        {
            weights = new SampleWeight[frequencies.Length];
            int above = 0;
            for (int i = 0; i < frequencies.Length; i++)
            {
                if (frequencies[i] <= corner)
                {
                    weights[i] = new SampleWeight(maximum);
                    continue;
                }
                above++;
                double t = Math.Min(1d, (double)above / slopePoints);
                weights[i] = new SampleWeight(minimum + (maximum - minimum) * 0.5 * (1 + Math.Cos(Math.PI * t)));
            }
        }
    }

    /// <summary>What a conversion reports besides its result.</summary>
    internal class ConversionStatus
    {
        public ConversionStatus(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    internal enum ConversionResult
    {
        Succeeded,
        Failed,
    }

    /// <summary>
    /// A filter's coefficients in the frequency domain (bins 0..N-1 over 0..sample rate) or the time
    /// domain (taps); Stable tells whether the design holds.
    /// </summary>
    internal class ImpulseFilter
    {
        private double[] realParts = new double[0];
        private double[] imaginaryParts = new double[0];
        private bool stable;

        internal enum DataDomain
        {
            Frequency,
            Time,
        }

        public DataDomain Domain { get; private set; }

        public double SampleRate { get; private set; }

        public ImpulseFilter(double sampleRate)
        {
            SampleRate = sampleRate;
        }

        public void Coefficients(out double[] real, out double[] imaginary, out bool isStable)
        {
            real = (double[])realParts.Clone();
            imaginary = (double[])imaginaryParts.Clone();
            isStable = stable;
        }

        /// <summary>Sets the coefficients in <paramref name="domain"/>; <paramref name="copy"/> keeps copies of the arrays.</summary>
        public void Coefficients(DataDomain domain, bool copy, double[] real, double[] imaginary, bool isStable)
        {
            Domain = domain;
            realParts = copy ? (double[])real.Clone() : real;
            imaginaryParts = copy ? (double[])imaginary.Clone() : imaginary;
            stable = isStable;
        }
    }

    /// <summary>
    /// Makes FIR filters from band spectra: CreateFir samples the spectrum (level and unwrapped
    /// phase interpolated between the bands, 009's TransferFunctionData, and the spectrum's delay)
    /// on the N bins of the FIR's frequency grid, conjugate-symmetric so that the taps are real;
    /// ToImpulseResponse takes it to the time domain (inverse FFT).
    /// </summary>
    internal static class FilterConverter
    {
        public static ConversionResult CreateFir(ISpectralTransform transform, bool minimumPhase, int taps, double sampleRate, ref ImpulseFilter filter, ref ConversionStatus status)
        {
            if (taps < 2 || sampleRate <= 0)
            {
                status = new ConversionStatus("The tap count or the sample rate is not valid.");
                return ConversionResult.Failed;
            }
            BandSet bands;
            double[] levels;
            double[] phases;
            double delay;
            transform.xjzp(out bands, out levels, out phases, out delay);
            if (bands == null || levels.Length == 0)
            {
                status = new ConversionStatus("The spectrum is empty.");
                return ConversionResult.Failed;
            }
            double[] frequencies = bands.bahz().Take(levels.Length).ToArray();
            TransferFunctionData function = new TransferFunctionData(frequencies,
                Enumerable.Range(0, frequencies.Length).Select(i => Complex.FromPolarCoordinates(Math.Pow(10, levels[i] / 20), phases[i])));
            double[] real = new double[taps];
            double[] imaginary = new double[taps];
            for (int k = 0; k <= taps / 2; k++)
            {
                double frequency = k * sampleRate / taps;
                Complex value = function.Evaluate(Math.Max(frequency, frequencies[0]))
                    * Complex.FromPolarCoordinates(1, -2 * Math.PI * frequency * delay);
                if (k == 0 || 2 * k == taps)
                {
                    value = new Complex(value.Magnitude * Math.Sign(value.Real == 0 ? 1 : value.Real), 0);
                }
                real[k] = value.Real;
                imaginary[k] = value.Imaginary;
                if (k > 0 && 2 * k < taps)
                {
                    real[taps - k] = value.Real;
                    imaginary[taps - k] = -value.Imaginary;
                }
            }
            filter = new ImpulseFilter(sampleRate);
            filter.Coefficients(ImpulseFilter.DataDomain.Frequency, false, real, imaginary, true);
            status = new ConversionStatus(minimumPhase ? "Designed with the spectrum's own phase." : "");
            return ConversionResult.Succeeded;
        }

        public static ConversionResult ToImpulseResponse(ref ImpulseFilter filter, ref ConversionStatus status)
        {
            if (filter == null || filter.Domain != ImpulseFilter.DataDomain.Frequency)
            {
                status = new ConversionStatus("The filter holds no frequency-domain coefficients.");
                return ConversionResult.Failed;
            }
            double[] real;
            double[] imaginary;
            bool stable;
            filter.Coefficients(out real, out imaginary, out stable);
            Complex[] samples = Enumerable.Range(0, real.Length).Select(i => new Complex(real[i], imaginary[i])).ToArray();
            Fourier.Inverse(samples, FourierOptions.Matlab);
            filter.Coefficients(ImpulseFilter.DataDomain.Time, false,
                samples.Select(s => s.Real).ToArray(), samples.Select(s => s.Imaginary).ToArray(), stable);
            status = new ConversionStatus("");
            return ConversionResult.Succeeded;
        }
    }
}
