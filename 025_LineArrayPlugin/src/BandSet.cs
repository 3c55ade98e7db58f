using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Fractional-octave bands: Count centre frequencies from the lowest one, BandsPerOctave to the
    /// octave (011's IFrequencySet: npuf = count, feqb(i) = centre in Hz).
    /// </summary>
    public class BandSet : IFrequencySet
    {
        private readonly double[] centres;

        public BandSet(double lowest, int bandsPerOctave, int count)
        {
            Lowest = lowest;
            BandsPerOctave = bandsPerOctave;
            centres = new double[Math.Max(count, 0)];
            for (int i = 0; i < centres.Length; i++)
            {
                centres[i] = lowest * Math.Pow(2, (double)i / bandsPerOctave);
            }
        }

        public double Lowest { get; private set; }

        public int BandsPerOctave { get; private set; }

        public int Count
        {
            get { return centres.Length; }
        }

        public int npuf
        {
            get { return centres.Length; }
        }

        public double feqb(int index)
        {
            return centres[index];
        }

        /// <summary>The centre frequencies (Hz).</summary>
        public double[] bahz()
        {
            return (double[])centres.Clone();
        }

        /// <summary>The centre frequencies (Hz).</summary>
        public double[] GetFrequencies()
        {
            return bahz();
        }

        /// <summary>
        /// The index of the band whose centre is nearest to <paramref name="frequency"/> on the
        /// octave scale (clamped to the first and last band).
        /// </summary>
        public int bahz(double frequency)
        {
            if (centres.Length == 0)
            {
                return -1;
            }
            int index = (int)Math.Round(Math.Log(frequency / Lowest, 2) * BandsPerOctave);
            return Math.Max(0, Math.Min(centres.Length - 1, index));
        }
    }
}
