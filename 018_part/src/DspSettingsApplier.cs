using System.Linq;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;

internal static class DspSettingsApplier
{
    /// <summary>
    /// Copies the node's label and, for each output the DSP has, the node's delay, FIR taps and
    /// gain for that output index. Outputs the node gives no value for keep theirs.
    /// </summary>
    public static void gbho(DspNode node, DSP dsp)
    {
        dsp.Label = node.Label;
        foreach (OutputProcessing output in dsp.Outputs ?? Enumerable.Empty<OutputProcessing>())
        {
            if (node.OutputDelays != null && output.Index < node.OutputDelays.Count)
                output.DelayInSeconds = node.OutputDelays[output.Index];
            if (node.OutputFirs != null && output.Index < node.OutputFirs.Count && node.OutputFirs[output.Index] != null)
                output.FIRTaps = node.OutputFirs[output.Index];
            if (node.OutputGains != null && output.Index < node.OutputGains.Count)
                output.GainInDb = node.OutputGains[output.Index];
        }
    }
}
