using System;
using System.Globalization;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A set of fractional-octave frequency bands: count bands from the lowest centre frequency
    /// up, brxo bands per octave (centre i = lowest · 2^(i / brxo)). It finds the band of a
    /// frequency (bahz, IndexOf), the place of a frequency on a band axis (GetPosition, in band
    /// numbers), and labels the bands. Revision is the number of bands.
    /// </summary>
    public abstract class BandFrequencies : IFrequencySet
    {
        private readonly double lowest;
        private readonly int bandsPerOctave;
        private readonly int count;

        protected BandFrequencies(double lowestFrequency, int bandsPerOctave, int count)
        {
            lowest = lowestFrequency;
            this.bandsPerOctave = bandsPerOctave;
            this.count = Math.Max(count, 0);
        }

        /// <summary>Bands per octave.</summary>
        public int brxo => bandsPerOctave;

        public int Count => count;

        public int npuf => count;

        public int Revision => count;

        public double feqb(int index) => GetFrequency(index);

        /// <summary>The centre frequency of band index, in Hz.</summary>
        public double GetFrequency(int index)
        {
            return lowest * Math.Pow(2.0, (double)index / bandsPerOctave);
        }

        /// <summary>All centre frequencies, lowest first.</summary>
        public double[] GetFrequencies()
        {
            return Enumerable.Range(0, count).Select(GetFrequency).ToArray();
        }

        public double[] bahz()
        {
            return GetFrequencies();
        }

        /// <summary>
        /// Where a frequency lies on an axis that counts bands: 0 at the lowest centre, 1 at the
        /// next, fractional in between (logarithmically).
        /// </summary>
        public double GetPosition(double frequency)
        {
            return Math.Log(frequency / lowest, 2.0) * bandsPerOctave;
        }

        /// <summary>The band whose centre is nearest to the frequency (-1 when there are none).</summary>
        public int bahz(double frequency)
        {
            if (count == 0) return -1;
            int index = (int)Math.Round(GetPosition(frequency));
            return Math.Max(0, Math.Min(count - 1, index));
        }

        public int IndexOf(double frequency)
        {
            return bahz(frequency);
        }

        /// <summary>
        /// The label of band index: the centre frequency, rounded to three significant digits when
        /// rounded is set, in kHz ("1.25k") from 1 kHz up, with " Hz" when withUnit is set.
        /// </summary>
        public string GetLabel(int index, bool withUnit, bool rounded)
        {
            double frequency = GetFrequency(index);
            if (rounded && frequency > 0)
            {
                double magnitude = Math.Pow(10, Math.Floor(Math.Log10(frequency)) - 2);
                frequency = Math.Round(frequency / magnitude) * magnitude;
            }
            string text = frequency >= 1000
                ? (frequency / 1000).ToString("0.##", CultureInfo.InvariantCulture) + "k"
                : frequency.ToString("0.#", CultureInfo.InvariantCulture);
            return withUnit ? text + " Hz" : text;
        }

        public string FormatFrequency(int index, bool withUnit)
        {
            return GetLabel(index, withUnit, true);
        }
    }
}
