using System;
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
            Updated += OnUpdated;
        }

        /// <summary>Raised when the levels are written and the output is done (xerj).</summary>
        public event EventHandler StateChanged;

        /// <summary>The same event as StateChanged under its other name.</summary>
        public event EventHandler tqoe
        {
            add { StateChanged += value; }
            remove { StateChanged -= value; }
        }

        /// <summary>The first result: the overall level of the minimum spectrum (dB).</summary>
        public double ResultWidth => ygyf;

        /// <summary>The second result: the overall level of the maximum spectrum (dB).</summary>
        public double ResultHeight => ygyg;

        private void OnUpdated()
        {
            EventHandler handler = StateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>The overall level of the minimum spectrum (dB).</summary>
        public double ygyf { get; set; }

        /// <summary>The overall level of the maximum spectrum (dB).</summary>
        public double ygyg { get; set; }
    }
}
