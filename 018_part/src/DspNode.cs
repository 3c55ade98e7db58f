using System.Collections.Generic;
using DspDescriptor = BRASATRA.VirtualDSP.Schema.DspDescriptor;

/// <summary>
/// One DSP device of a channel group: its type and the settings for its outputs, by output index.
/// </summary>
public class DspNode
{
    public DspNode(DspDescriptor descriptor, string label, IList<double> outputDelays, IList<double[]> outputFirs)
    {
        yxvr = descriptor;
        Label = label;
        OutputDelays = outputDelays;
        OutputFirs = outputFirs;
    }

    public DspDescriptor yxvr { get; }

    public string Label { get; set; }

    /// <summary>Delay of each output in seconds.</summary>
    public virtual IList<double> OutputDelays { get; }

    /// <summary>FIR taps of each output; null where an output gets none.</summary>
    public virtual IList<double[]> OutputFirs { get; }

    /// <summary>Gain of each output in dB; null where no output gets one.</summary>
    public virtual IList<double> OutputGains => null;
}
