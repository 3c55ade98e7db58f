using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A frequency range in Hz: nhhp the lowest, nhhq the highest frequency.
    /// </summary>
    internal class SpectrumRange
    {
        public SpectrumRange(double lowest, double highest)
        {
            nhhp = lowest;
            nhhq = highest;
        }

        public double nhhp { get; }

        public double nhhq { get; }
    }

    /// <summary>
    /// Collects the recommended frequency ranges of the active source groups (yoej).
    /// </summary>
    internal class SpectrumCollector
    {
        private readonly List<SpectrumRange> ranges = new List<SpectrumRange>();

        public List<SpectrumRange> yoej
        {
            get { return ranges; }
        }

        /// <summary>
        /// Adds a group's range; a group without one (null) adds nothing.
        /// </summary>
        public void pwrg(SpectrumRange range)
        {
            if (range != null)
            {
                ranges.Add(range);
            }
        }
    }
}
