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
