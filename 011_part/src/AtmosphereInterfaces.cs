/// <summary>
/// The state of the air: temperature in °C, relative humidity in %, pressure in Pa, and the air
/// absorption it gives at a frequency.
/// </summary>
public interface IAtmosphericConditions
{
    double Temperature { get; set; }
    double RelativeHumidity { get; set; }
    double Pressure { get; set; }
    double GetAirAbsorption(double frequency);
}

/// <summary>
/// The atmosphere as the room-acoustics formulas read it.
/// </summary>
public interface IAtmosphereModel
{
    double Humidity { get; }
}

/// <summary>
/// A medium whose temperature, humidity and pressure can be read and changed.
/// </summary>
public interface IAcousticMedium
{
    double Temperature { get; set; }
    double Humidity { get; set; }
    double Pressure { get; set; }
}

/// <summary>
/// A set of band centre frequencies: npuf bands, feqb(index) is the centre of band index in Hz.
/// </summary>
public interface IFrequencySet
{
    int npuf { get; }
    double feqb(int index);
}
