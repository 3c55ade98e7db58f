/// <summary>
/// A level in decibels.
/// </summary>
public struct Decibels
{
    private readonly double _value;

    public Decibels(double value)
    {
        _value = value;
    }

    public double Value
    {
        get { return _value; }
    }

    public double DB
    {
        get { return _value; }
    }

    /// <summary>The value in dB (025's name).</summary>
    public double sqkj
    {
        get { return _value; }
    }

    /// <summary>
    /// The amplitude factor, 10^(dB/20): 0 dB gives 1 and 20 dB gives 10.
    /// </summary>
    public double Amplitude
    {
        get { return System.Math.Pow(10, _value / 20); }
    }

    public override string ToString()
    {
        return _value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " dB";
    }
}
