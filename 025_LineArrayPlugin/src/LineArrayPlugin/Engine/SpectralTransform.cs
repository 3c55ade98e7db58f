using System;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A transfer function over a band set: a complex value per band and a delay (seconds).
    /// </summary>
    internal interface ISpectralTransform
    {
        /// <summary>Sets the bands, the real and imaginary part per band, and the delay.</summary>
        void SetSpectrum(BandSet bands, double[] realParts, double[] imaginaryParts, double delay);

        /// <summary>
        /// Writes the level (dB) and phase (radians) per band into the arrays, as many as both
        /// hold, and the delay into delay.
        /// </summary>
        void xjzq(IOptions options, double[] level, double[] phase, ref double delay);

        /// <summary>The bands, the level (dB) and phase (radians) per band, and the delay.</summary>
        void xjzp(out BandSet bands, out double[] levels, out double[] phases, out double delay);

        /// <summary>The highest level over the bands (dB); minus infinity with no bands.</summary>
        double xkab();
    }

    internal class SpectralTransform : ISpectralTransform, IResult, larn
    {
        private BandSet bands;
        private double[] realParts = new double[0];
        private double[] imaginaryParts = new double[0];
        private double delay;

        public SpectralTransform(BandSet bands)
        {
            this.bands = bands;
        }

        public void SetSpectrum(BandSet bands, double[] realParts, double[] imaginaryParts, double delay)
        {
            if (realParts.Length != imaginaryParts.Length)
                throw new ArgumentException("The real and imaginary parts differ in length.");
            this.bands = bands;
            this.realParts = (double[])realParts.Clone();
            this.imaginaryParts = (double[])imaginaryParts.Clone();
            this.delay = delay;
        }

        /// <summary>
        /// Sets the bands, the magnitude (linear) and phase (radians) per band, and the delay.
        /// </summary>
        public void xjzt(BandSet bands, double[] magnitudes, double[] phases, double delay)
        {
            if (magnitudes.Length != phases.Length)
                throw new ArgumentException("The magnitudes and phases differ in length.");
            var real = new double[magnitudes.Length];
            var imaginary = new double[magnitudes.Length];
            for (int i = 0; i < magnitudes.Length; i++)
            {
                real[i] = magnitudes[i] * Math.Cos(phases[i]);
                imaginary[i] = magnitudes[i] * Math.Sin(phases[i]);
            }
            SetSpectrum(bands, real, imaginary, delay);
        }

        public void xjzq(IOptions options, double[] level, double[] phase, ref double delay)
        {
            int count = Math.Min(realParts.Length, Math.Min(level.Length, phase.Length));
            for (int i = 0; i < count; i++)
            {
                level[i] = LevelAt(i);
                phase[i] = Math.Atan2(imaginaryParts[i], realParts[i]);
            }
            delay = this.delay;
        }

        public void xjzp(out BandSet bands, out double[] levels, out double[] phases, out double delay)
        {
            bands = this.bands;
            levels = new double[realParts.Length];
            phases = new double[realParts.Length];
            double ignored = 0;
            xjzq(null, levels, phases, ref ignored);
            delay = this.delay;
        }

        /// <summary>A copy of the spectrum, changed apart from this one.</summary>
        public SpectralTransform lvsp()
        {
            var copy = new SpectralTransform(bands);
            copy.SetSpectrum(bands, realParts, imaginaryParts, delay);
            return copy;
        }

        /// <summary>
        /// Applies a filter in series: each band's value is multiplied by the filter's value in
        /// that band, and the filter's delay is added.
        /// </summary>
        public void aouk(larn filter)
        {
            var other = (SpectralTransform)filter;
            for (int i = 0; i < realParts.Length; i++)
            {
                double real = realParts[i] * other.realParts[i] - imaginaryParts[i] * other.imaginaryParts[i];
                imaginaryParts[i] = realParts[i] * other.imaginaryParts[i] + imaginaryParts[i] * other.realParts[i];
                realParts[i] = real;
            }
            delay += other.delay;
        }

        public double xkab()
        {
            return realParts.Length == 0 ? double.NegativeInfinity : Enumerable.Range(0, realParts.Length).Max(i => LevelAt(i));
        }

        /// <summary>20·log10 of the magnitude; minus infinity for a zero value.</summary>
        private double LevelAt(int index)
        {
            double magnitude = Math.Sqrt(realParts[index] * realParts[index] + imaginaryParts[index] * imaginaryParts[index]);
            return 20.0 * Math.Log10(magnitude);
        }
    }
}
