using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A level or sample per band over a band set: set with xehy (also Samples, xehz), read back
    /// with xehy(out, out) (also Samples(out, out)).
    /// </summary>
    internal interface IConvolutionOperator
    {
        void xehy(BandSet bands, double[] levels);

        void xehy(out BandSet bands, out double[] levels);

        void Samples(BandSet bands, double[] values);

        void Samples(out BandSet bands, out double[] values);

        void xehz(BandSet bands, double[] values);
    }

    /// <summary>
    /// The levels (dB) of a signal per band, as the data engine takes and gives them (an input to
    /// xfig and its outputs).
    /// </summary>
    internal class IPathPair : IConvolutionOperator
    {
        private BandSet bands;
        private double[] levels;

        public IPathPair(BandSet bands)
        {
            this.bands = bands;
            levels = new double[bands.bahz().Length];
        }

        public IPathPair(BandSet bands, double[] levels)
        {
            this.bands = bands;
            this.levels = (double[])levels.Clone();
        }

        public void xehy(BandSet bands, double[] levels)
        {
            this.bands = bands;
            this.levels = (double[])levels.Clone();
        }

        public void xehy(out BandSet bands, out double[] levels)
        {
            bands = this.bands;
            levels = (double[])this.levels.Clone();
        }

        public void Samples(BandSet bands, double[] values)
        {
            xehy(bands, values);
        }

        public void Samples(out BandSet bands, out double[] values)
        {
            xehy(out bands, out values);
        }

        public void xehz(BandSet bands, double[] values)
        {
            xehy(bands, values);
        }

        /// <summary>
        /// The values carried onto other bands: each target band takes the mean of the values
        /// whose frequencies fall within its band edges, or, when none do, the value interpolated
        /// over log frequency (held at the ends).
        /// </summary>
        public IPathPair Convolve(BandSet target)
        {
            double[] sourceFrequencies = bands.GetFrequencies();
            double[] targetFrequencies = target.GetFrequencies();
            double halfBand = Math.Pow(2.0, 0.5 / target.BandsPerOctave);
            var result = new double[targetFrequencies.Length];
            for (int index = 0; index < targetFrequencies.Length; index++)
            {
                double low = targetFrequencies[index] / halfBand;
                double high = targetFrequencies[index] * halfBand;
                double sum = 0.0;
                int count = 0;
                for (int source = 0; source < sourceFrequencies.Length; source++)
                {
                    if (sourceFrequencies[source] >= low && sourceFrequencies[source] < high)
                    {
                        sum += levels[source];
                        count++;
                    }
                }
                result[index] = count > 0 ? sum / count : Interpolate(sourceFrequencies, targetFrequencies[index]);
            }
            return new IPathPair(target, result);
        }

        private double Interpolate(double[] frequencies, double frequency)
        {
            if (frequency <= frequencies[0])
                return levels[0];
            int last = frequencies.Length - 1;
            if (frequency >= frequencies[last])
                return levels[last];
            int upper = 1;
            while (frequencies[upper] < frequency)
                upper++;
            double position = Math.Log(frequency / frequencies[upper - 1]) / Math.Log(frequencies[upper] / frequencies[upper - 1]);
            return levels[upper - 1] + position * (levels[upper] - levels[upper - 1]);
        }
    }

    /// <summary>The signal fed to a source's boxes (xfig).</summary>
    internal class ISegment
    {
        public ISegment(IPathPair input)
        {
            Input = input;
        }

        public IPathPair Input { get; }
    }
}
