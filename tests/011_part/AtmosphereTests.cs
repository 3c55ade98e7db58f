/*
 * Checks the atmosphere and acoustics code against fixed expectations. The tests compare air
 * absorption with a tabulated value, follow the speed of sound as temperature changes, and
 * round-trip atmosphere state through a BinaryBuffer. They also check that cached absorption
 * follows a humidity change, and that the conversion from reverberation time to absorption inverts
 * in every band. Each test builds its own atmosphere from a StandardAtmosphere and the
 * SpectrumFactory.mevb bands, so the tests share no state.
 */
using Xunit;

public class AtmosphereAcousticsTests
{
    [Fact]
    public void AirAbsorptionMatchesTheIsoTable()
    {
        // ISO 9613 table value at 4 kHz, 20 °C, 70 % relative humidity, 101.325 kPa: 22.9 dB/km.
        double attenuation = StandardAtmosphere.ComputeAirAbsorption(1000.0, 20.0, 101325.0, 70.0, 4000.0);
        // The accepted band is ±2 % of 22.9, which is 22.442 to 23.358 dB/km.
        Assert.InRange(attenuation, 22.9 * 0.98, 22.9 * 1.02);
    }

    [Fact]
    public void SoundAtmosphereFollowsTemperatureAndRoundTripsThroughABuffer()
    {
        var atmosphere = new SoundAtmosphere(new StandardAtmosphere(), SpectrumFactory.mevb());
        // The default temperature must give 343.5 m/s to one decimal place, while 0 °C must give
        // 331.4 m/s to six places.
        Assert.Equal(343.5, atmosphere.SpeedOfSound, 1);
        atmosphere.Temperature = 0;
        Assert.Equal(331.4, atmosphere.SpeedOfSound, 6);

        atmosphere.Pressure = 98000;
        atmosphere.Humidity = 35;
        var buffer = new BinaryBuffer();
        atmosphere.Write(buffer);
        // The buffer is rewound so that Read starts where Write began rather than at the end of
        // the written data.
        buffer.SetPosition(0);
        var copy = new SoundAtmosphere(new StandardAtmosphere(), SpectrumFactory.mevb());
        // Read returns 0 on success, and the values written earlier, including the changed
        // temperature, must come back unchanged.
        Assert.Equal(0, copy.Read(buffer));
        Assert.Equal(0.0, copy.Temperature);
        Assert.Equal(98000.0, copy.Pressure);
        Assert.Equal(35.0, copy.Humidity);
        // After the read, the position must sit exactly 32 bytes in, which is where Write left it.
        Assert.Equal(32, buffer.GetPosition());
    }

    [Fact]
    public void CachedAbsorptionIsRebuiltAfterAChange()
    {
        var bands = SpectrumFactory.mevb();
        var atmosphere = new CachedAtmosphere(new StandardAtmosphere(), bands);
        double moist = atmosphere.GetCachedValue(20);
        // The cached value for band 20 must equal a direct computation at a distance of 1.0, 20
        // °C, 101300 Pa and 60 % humidity.
        Assert.Equal(StandardAtmosphere.ComputeAirAbsorption(1.0, 20, 101300, 60, bands.feqb(20)), moist, 12);
        atmosphere.Humidity = 10;
        // Setting Humidity must discard the cached value, so the next lookup is rebuilt from the
        // new humidity.
        Assert.NotEqual(moist, atmosphere.GetCachedValue(20));
    }

    [Fact]
    public void ReverberationAbsorptionFormulasInvertEachOther()
    {
        var bands = SpectrumFactory.mevb();
        var atmosphere = new SoundAtmosphere(new StandardAtmosphere(), bands);
        for (int i = 0; i < bands.npuf; i++)
        {
            double absorption = Acoustics.ComputeAttenuationFactor(bands.feqb(i), 1.5, 2000, 900, atmosphere);
            // Absorption derived from a reverberation time of 1.5 and then converted back must
            // return 1.5 to nine places in every band up to npuf.
            Assert.Equal(1.5, Acoustics.ComputeDistanceFromAttenuation(bands.feqb(i), absorption, 2000, 900, atmosphere), 9);
        }
    }
}
