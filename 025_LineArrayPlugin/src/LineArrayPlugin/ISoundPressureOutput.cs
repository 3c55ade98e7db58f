using S4.ObjectModel.Interfaces;

namespace LineArrayPlugin
{
    /// <summary>
    /// The overall sound pressure levels a stereo convolver computes (SoundPressureSink writes
    /// them): the level of the minimum (ygyf) and of the maximum (ygyg) spectrum, in dB; a data
    /// object of the data flow, marked done when both are written.
    /// </summary>
    internal class ISoundPressureOutput : DataObjectBase
    {
        public ISoundPressureOutput() : base(DataObjectType.Computed)
        {
        }

        /// <summary>The overall level of the minimum spectrum (dB).</summary>
        public double ygyf { get; set; }

        /// <summary>The overall level of the maximum spectrum (dB).</summary>
        public double ygyg { get; set; }
    }
}
