namespace LineArrayPlugin
{
    using System.Collections.Generic;

    /// <summary>
    /// A request for level statistics: the markers, the zone/height mask that picks the ones
    /// counted, the histogram's bin width in dB (Points), and the selected elements whose markers
    /// make the second (selection) statistics; Selection may be null.
    /// </summary>
    internal class MappingLevelsData
    {
        public MappingLevelsData(IList<BeamMarker> markers, Alignment4 mask, double points, IList<IElement2> selection)
        {
            Markers = markers;
            Mask = mask;
            Points = points;
            Selection = selection;
        }

        public IList<BeamMarker> Markers { get; private set; }

        public Alignment4 Mask { get; private set; }

        public double Points { get; private set; }

        public IList<IElement2> Selection { get; private set; }
    }

    /// <summary>
    /// Level statistics and histogram of a set of markers: txtx the mean, txua the standard
    /// deviation, txtv the minimum, txtw the maximum, BinWidth the width of a bin in dB and the
    /// indexer the count of bin i (the levels round(level / BinWidth) == i). wtqi() starts the bins for the current range; wtqi(min)
    /// finds the first and last bins holding at least min markers.
    /// </summary>
    public class EnergyHistogram
    {
        private readonly SortedDictionary<int, int> bins = new SortedDictionary<int, int>();

        public EnergyHistogram(double binWidth)
        {
            BinWidth = binWidth > 0 ? (float)binWidth : 1f;
            FirstBin = 0;
            LastBin = -1;
        }

        public float BinWidth { get; private set; }

        public float txtx { get; set; }

        public float txtv { get; set; }

        public float txtw { get; set; }

        public float txua { get; set; }

        public float Minimum => txtv;

        public float Maximum => txtw;

        public float TimeShift => txtx;

        public float Scale => txua;

        public int FirstBin { get; private set; }

        public int LastBin { get; private set; }

        public IEnumerable<KeyValuePair<int, int>> Bins => bins;

        public int this[int index]
        {
            get
            {
                int count;
                return bins.TryGetValue(index, out count) ? count : 0;
            }
            set
            {
                bins[index] = value;
            }
        }

        /// <summary>
        /// Empties the bins from the minimum's bin to the maximum's.
        /// </summary>
        public void wtqi()
        {
            bins.Clear();
            if (float.IsInfinity(txtv) || float.IsInfinity(txtw) || txtv > txtw)
            {
                FirstBin = 0;
                LastBin = -1;
                return;
            }
            FirstBin = (int)System.Math.Round(txtv / BinWidth);
            LastBin = (int)System.Math.Round(txtw / BinWidth);
            for (int i = FirstBin; i <= LastBin; i++)
            {
                bins[i] = 0;
            }
        }

        public void wtqi(float minimumCount)
        {
            FirstBin = 0;
            LastBin = -1;
            bool found = false;
            foreach (var bin in bins)
            {
                if (bin.Value < minimumCount || bin.Value == 0)
                {
                    continue;
                }
                if (!found)
                {
                    FirstBin = bin.Key;
                    found = true;
                }
                LastBin = bin.Key;
            }
        }
    }
}
