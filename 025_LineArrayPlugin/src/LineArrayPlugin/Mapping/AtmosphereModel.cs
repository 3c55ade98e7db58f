namespace LineArrayPlugin
{
    /// <summary>
    /// The project's air (011's SoundAtmosphere over the project's band set): temperature in °C,
    /// pressure in Pa, relative humidity in %, and the air absorption of each band.
    /// </summary>
    internal class AtmosphereModel : SoundAtmosphere, IPathRef
    {
        public AtmosphereModel(IAtmosphericConditions conditions, IFrequencySet frequencies)
            : base(conditions, frequencies)
        {
        }

        /// <summary>
        /// The speed of sound in m/s at a temperature in °C.
        /// </summary>
        public static new double SpeedOfSound(double temperature)
        {
            return ComputeSpeedOfSound(temperature);
        }
    }
}
