using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Fractional-octave bands: Count centre frequencies from the lowest one, BandsPerOctave to the
    /// octave (011's IFrequencySet: npuf = count, feqb(i) = centre in Hz); the band arithmetic is
    /// BandFrequencies'.
    /// </summary>
    public class BandSet : BandFrequencies
    {
        public BandSet(double lowest, int bandsPerOctave, int count) : base(lowest, bandsPerOctave, count)
        {
            Lowest = lowest;
            BandsPerOctave = bandsPerOctave;
        }

        public double Lowest { get; private set; }

        public int BandsPerOctave { get; private set; }
    }
}
