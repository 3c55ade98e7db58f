using System.Collections.Generic;

/// <summary>
/// A snapshot of a FilterBank: the bank-wide values and one BandState per band, in band order.
/// </summary>
public class BankState
{
    public BankState()
    {
        Bands = new List<BandState>();
    }

    public List<BandState> Bands { get; private set; }
    public bool Bypass { get; set; }
    public double Gain { get; set; }
    public double Delay { get; set; }
    public bool InvertPolarity { get; set; }
}

public class BandState
{
    public BandState()
    {
        Settings = new BandSettings();
    }

    public bool Bypass { get; set; }
    public string Label { get; set; }
    public BandSettings Settings { get; private set; }
}

/// <summary>
/// A band's filter settings; Slope is one-based, as the band models count it.
/// </summary>
public class BandSettings
{
    public double Frequency { get; set; }
    public double Gain { get; set; }
    public double QFactor { get; set; }
    public int Slope { get; private set; }
    public FilterType Kind { get; private set; }

    public void SetSlope(int slope)
    {
        Slope = slope;
    }

    public void SetKind(FilterType kind)
    {
        Kind = kind;
    }
}
