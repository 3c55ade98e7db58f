/*
 * Holds mutable temperature, relative humidity and pressure, defaulting to 20, 60 and 101300, and
 * computes air absorption from them. GetAirAbsorption evaluates ComputeAirAbsorption over a unit
 * distance at the current values, so CachedAtmosphere gets an attenuation per unit length for one
 * frequency.
 */
using System;

public class StandardAtmosphere : IAtmosphericConditions
{
    private double temperature;
    private double relativeHumidity;
    private double pressure;

    public StandardAtmosphere()
    {
        temperature = 20;
        pressure = 101300;
        relativeHumidity = 60;
    }

    public static double ComputeAirAbsorption(double distance, double temperature, double pressure, double humidity, double frequency)
    {
        double oxygenRelaxation, nitrogenRelaxation;
        double referencePressure = 101325;
        double referenceTemperature = 293.15;
        // Temperature arrives in degrees Celsius and is converted to kelvin here, while pressure
        // is used as a ratio to 101325.
        temperature += 273.15;
        double saturationRatio = Math.Pow(10.0, -6.8346 * Math.Pow(273.16 / temperature, 1.261) + 4.6151);
        double molarConcentration = humidity * saturationRatio / (pressure / referencePressure);
        // Oxygen and nitrogen relaxation frequencies, both scaled by the pressure ratio and raised
        // by the water-vapour concentration.
        oxygenRelaxation = pressure / referencePressure * (24.0 + 4.04 * Math.Pow(10.0, 4.0) * molarConcentration * (0.02 + molarConcentration) / (0.391 + molarConcentration));
        nitrogenRelaxation = pressure / referencePressure * Math.Pow(temperature / referenceTemperature, -0.5) * (9.0 + 280.0 * molarConcentration * Math.Exp(-4.17 * (Math.Pow(temperature / referenceTemperature, -0.33333333) - 1.0)));
        double oxygenTerm = 0.01275 * Math.Exp(-2239.1 / temperature) * Math.Pow(oxygenRelaxation + frequency * frequency / oxygenRelaxation, -1.0);
        double nitrogenTerm = 0.1068 * Math.Exp(-3352.0 / temperature) * Math.Pow(nitrogenRelaxation + frequency * frequency / nitrogenRelaxation, -1.0);
        // Classical absorption plus the two relaxation terms, converted from nepers to decibels by
        // 8.686 and scaled by frequency squared. The return value grows linearly with distance.
        double attenuation = 8.686 * frequency * frequency * (1.84 * Math.Pow(10.0, -11.0) * Math.Pow(pressure / referencePressure, -1.0) * Math.Pow(temperature / referenceTemperature, 0.5) + Math.Pow(temperature / referenceTemperature, -2.5) * (oxygenTerm + nitrogenTerm));
        return distance * attenuation;
    }

    public double Temperature
    {
        get
        {
            return temperature;
        }
        set
        {
            temperature = value;
        }
    }

    public double RelativeHumidity
    {
        get
        {
            return relativeHumidity;
        }
        set
        {
            relativeHumidity = value;
        }
    }

    public double Pressure
    {
        get
        {
            return pressure;
        }
        set
        {
            pressure = value;
        }
    }

    public double GetAirAbsorption(double frequency)
    {
        return ComputeAirAbsorption(1.0, temperature, pressure, relativeHumidity, frequency);
    }
}
