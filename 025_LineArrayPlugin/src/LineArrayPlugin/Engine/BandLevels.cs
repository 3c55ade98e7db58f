using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A level or sample per band over a band set: set with xehy (also Samples) in dB, or with
    /// xehz as linear magnitudes; read back with xehy(out, out) (also Samples(out, out)).
    /// </summary>
    internal interface IConvolutionOperator
    {
        void xehy(BandSet bands, double[] levels);

        void xehy(out BandSet bands, out double[] levels);

        void Samples(BandSet bands, double[] values);

        void Samples(out BandSet bands, out double[] values);

        void xehz(BandSet bands, double[] values);
    }

    /// <summary>The overall level of a set of band levels (gyxm).</summary>
    internal interface lark
    {
        /// <summary>The bands' levels summed in power, in dB.</summary>
        double gyxm();
    }

    /// <summary>
    /// The levels (dB) of a signal per band, as the data engine takes and gives them (an input to
    /// xfig and its outputs).
    /// </summary>
    internal class IPathPair : IConvolutionOperator, lark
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

        /// <summary>Sets the bands from linear magnitudes (20·log10 of each).</summary>
        public void xehz(BandSet bands, double[] values)
        {
            this.bands = bands;
            levels = new double[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                levels[i] = 20.0 * Math.Log10(values[i]);
            }
        }

        public double gyxm()
        {
            double power = 0.0;
            foreach (double level in levels)
            {
                power += Math.Pow(10.0, level / 10.0);
            }
            return 10.0 * Math.Log10(power);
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
