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

        /// <summary>
        /// The empty filter of a device's FIR block: no taps yet, at the block's largest sample
        /// rate; its schema gives the rates and tap ranges a designed filter may use.
        /// </summary>
        public ChannelTarget(BRASATRA.VirtualDSP.Schema.FirSchema schema)
            : this(schema.GetDefaultUnit(), new double[0])
        {
            Schema = schema;
        }

        public BRASATRA.VirtualDSP.Schema.FirSchema Schema { get; private set; }

        /// <summary>The sample rate a filter for this block is designed at by default.</summary>
        public BRASATRA.VirtualDSP.Schema.nssz GetDefaultUnit()
        {
            return Schema != null ? Schema.GetDefaultUnit() : new BRASATRA.VirtualDSP.Schema.nssz(SampleRate);
        }

        /// <summary>The tap ranges the block allows at a sample rate; none without a schema.</summary>
        public IEnumerable<TapRange> GetRanges(BRASATRA.VirtualDSP.Schema.nssz sampleRate)
        {
            if (Schema == null)
                return Enumerable.Empty<TapRange>();
            return Schema.GetRanges(sampleRate).Select(limit => new TapRange(limit)).ToList();
        }

        /// <summary>The tap range (of the device's ranges) this filter was selected for.</summary>
        public object Range { get; private set; }

        public void SelectRange(object range)
        {
            Range = range;
        }
    }

    /// <summary>One tap range of a FIR block: its limit, indexed by the largest tap count it allows.</summary>
    public class TapRange
    {
        public TapRange(BRASATRA.VirtualDSP.Schema.FirLimit limit)
        {
            Value = limit;
        }

        public BRASATRA.VirtualDSP.Schema.FirLimit Value { get; private set; }

        public int GetIndex()
        {
            return Value.GetLargestTapCount();
        }
    }
}
