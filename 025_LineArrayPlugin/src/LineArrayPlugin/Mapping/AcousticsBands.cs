using LineArrayPlugin;

/// <summary>
/// The frequency band sets the program computes and shows in (011's Acoustics, with the
/// program's band sets). Their bands line up on 7.8125 Hz (1 kHz / 2^7): ThirdOctave and Octave
/// are the display resolutions (FrequencyView_BandResolution 1 and 2: the main window shows third
/// octaves while the mapping takes a third-octave band, octaves for wider bands), from 7.8125 Hz
/// up to 20 kHz; Standard (and semd) is the calculation grid, 24 bands an octave over the same
/// range (273 bands), so a shown band at either end sums only the grid bands inside it.
/// </summary>
public partial class Acoustics
{
    public enum PathKind
    {
        Standard = 0,
        ThirdOctave = 1,
        Octave = 2,
        semd = Standard,
    }

    private const double LowestBand = 7.8125;

    /// <summary>
    /// The third-octave bands 100 Hz to 10 kHz (011's SpectrumFactory.mevb()).
    /// </summary>
    public static BandSet mevb()
    {
        return new BandSet(100, 3, SpectrumFactory.mevb().npuf);
    }

    public static BandSet mevb(PathKind kind)
    {
        return CreateBands(kind);
    }

    public static BandSet GetBands(PathKind kind)
    {
        return CreateBands(kind);
    }

    public static BandSet CreateBands(PathKind kind)
    {
        switch (kind)
        {
            case PathKind.Octave:
                return new BandSet(LowestBand, 1, 12);
            case PathKind.ThirdOctave:
                return new BandSet(LowestBand, 3, 35);
            case PathKind.Standard:
                return new BandSet(LowestBand, 24, 273);
        }
        throw new System.ArgumentOutOfRangeException("kind");
    }
}
