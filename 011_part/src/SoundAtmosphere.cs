/// <summary>
/// Extends the cached atmosphere with a speed of sound that follows temperature, plus binary read
/// and write of its state. The speed is 331.4*(1 + T/546.3), about 343.5 at the StandardAtmosphere
/// default of 20.
/// </summary>
public class SoundAtmosphere : CachedAtmosphere, IAtmosphereModel, IAcousticMedium, IEntityContainer, ICountable
{
    private double speedOfSound;
    private double referenceTemperature;

    public static double ComputeSpeedOfSound(double temperature)
    {
        return 331.4 * (1.0 + temperature / 546.3);
    }

    public SoundAtmosphere(IAtmosphericConditions conditions, IFrequencySet frequencies)
        : base(conditions, frequencies)
    {
        referenceTemperature = conditions.Temperature;
        speedOfSound = ComputeSpeedOfSound(referenceTemperature);
    }

    /// <summary>
    /// Recomputed whenever the current temperature differs from the one last used to compute it.
    /// </summary>
    public double SpeedOfSound
    {
        get
        {
            if (referenceTemperature != Temperature)
            {
                referenceTemperature = Temperature;
                speedOfSound = ComputeSpeedOfSound(referenceTemperature);
            }
            return speedOfSound;
        }
    }

    /// <summary>
    /// Reads four values in the order Write emits them. The fourth is read only to advance the
    /// stream and is not stored, because SpeedOfSound is rederived from Temperature. Always returns
    /// 0.
    /// </summary>
    public int Read(IAtmosphereReader reader)
    {
        Temperature = reader.qxwt();
        Pressure = reader.qxwt();
        Humidity = reader.qxwt();
        reader.qxwt();
        return 0;
    }

    public void Write(BinaryStreamBase writer)
    {
        writer.lcbw(Temperature);
        writer.lcbw(Pressure);
        writer.lcbw(Humidity);
        writer.lcbw(SpeedOfSound);
    }
}
