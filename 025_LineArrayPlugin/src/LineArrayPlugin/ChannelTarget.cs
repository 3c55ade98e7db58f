using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The FIR filter of one output channel as it is written or sent: its coefficients (taps) at a
    /// sample rate, and the tap range of the target device it was made for.
    /// </summary>
    public class ChannelTarget
    {
        public ChannelTarget(double sampleRate, ICollection<double> coefficients)
        {
            SampleRate = sampleRate;
            Coefficients = coefficients.ToList().AsReadOnly();
        }

        /// <summary>A filter at the sample rate of a DSP schema (017's nssz).</summary>
        public ChannelTarget(BRASATRA.VirtualDSP.Schema.nssz sampleRate, ICollection<double> coefficients)
            : this(sampleRate.lwpn, coefficients)
        {
        }

        public double SampleRate { get; private set; }

        public ICollection<double> Coefficients { get; private set; }

        public int TapCount
        {
            get { return Coefficients.Count; }
        }

        /// <summary>The tap range (of the device's ranges) this filter was selected for.</summary>
        public object Range { get; private set; }

        public void SelectRange(object range)
        {
            Range = range;
        }
    }
}
