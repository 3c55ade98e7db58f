/// <summary>
/// Caches one air-absorption value per frequency of an IFrequencySet, and passes temperature,
/// humidity and pressure through to an IAtmosphericConditions object. Setting any of the three
/// marks the cache dirty. The next GetCachedValue call then recomputes every entry from
/// GetAirAbsorption before returning one, so reads after a change see current values.
/// </summary>
public class CachedAtmosphere : IAcousticMedium
{
    private IAtmosphericConditions conditions;
    private IFrequencySet frequencies;
    private double[] absorptionCache;
    private bool isDirty;

    private CachedAtmosphere() { }

    public CachedAtmosphere(IAtmosphericConditions conditions, IFrequencySet frequencies)
    {
        this.conditions = conditions;
        this.frequencies = frequencies;
        // One slot per entry of npuf, which also bounds the index passed to GetCachedValue.
        absorptionCache = new double[this.frequencies.npuf];
        // Starts dirty so the first read fills the cache.
        isDirty = true;
    }

    private void RefreshCache()
    {
        for (int index = 0; index < absorptionCache.Length; index++)
        {
            absorptionCache[index] = conditions.GetAirAbsorption(frequencies.feqb(index));
        }
        isDirty = false;
    }

    public double Temperature
    {
        get
        {
            return conditions.Temperature;
        }
        set
        {
            conditions.Temperature = value;
            isDirty = true;
        }
    }

    public double Humidity
    {
        get
        {
            return conditions.RelativeHumidity;
        }
        set
        {
            conditions.RelativeHumidity = value;
            isDirty = true;
        }
    }

    public double Pressure
    {
        get
        {
            return conditions.Pressure;
        }
        set
        {
            conditions.Pressure = value;
            isDirty = true;
        }
    }

    public double GetCachedValue(int index)
    {
        if (isDirty)
        {
            RefreshCache();
        }
        return absorptionCache[index];
    }
}
