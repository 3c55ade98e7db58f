/// <summary>
/// Makes the band sets the acoustics code works on.
/// </summary>
public static class SpectrumFactory
{
    /// <summary>
    /// The kinds of band set. umle: the 21 third-octave bands from 100 Hz to 10 kHz (the 7 octave
    /// bands 125 Hz to 8 kHz, three thirds each).
    /// </summary>
    public enum kyke
    {
        umle
    }

    private static readonly double[] ThirdOctaveCentres =
    {
        100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000,
        1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000
    };

    /// <summary>
    /// The standard band set (third octaves).
    /// </summary>
    public static IFrequencySet mevb()
    {
        return mevb(kyke.umle);
    }

    public static IFrequencySet mevb(kyke kind)
    {
        switch (kind)
        {
            case kyke.umle:
                return new BandCentres(ThirdOctaveCentres);
        }
        throw new System.ArgumentOutOfRangeException("kind");
    }

    private class BandCentres : IFrequencySet
    {
        private readonly double[] centres;

        public BandCentres(double[] centres)
        {
            this.centres = (double[])centres.Clone();
        }

        public int npuf
        {
            get { return centres.Length; }
        }

        public double feqb(int index)
        {
            return centres[index];
        }
    }
}
