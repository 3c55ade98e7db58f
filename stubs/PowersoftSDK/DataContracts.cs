// Stand-in for the data contracts of the PowersoftSDK (the Armonia amplifier platform's WCF
// service), which can't be had: only the types and members 018_part calls, as plain data
// contracts.
using System;
using System.Runtime.Serialization;

namespace PowersoftSDK.Audio.Common.WCFService.Common
{
    public enum ErrorLevel
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// One message of an operation's answer; an answer with an Error message has failed.
    /// </summary>
    [DataContract]
    public class ReturnMessage
    {
        [DataMember] public ErrorLevel Level { get; set; }
        [DataMember] public int Code { get; set; }
        [DataMember] public string Message { get; set; }
    }
}

namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema
{
    public enum BlockAvailability
    {
        Unrestricted,
        HiddenAndMutable,
        HiddenAndImmutable
    }

    [DataContract]
    public class DSPTypeInfo
    {
        [DataMember] public string UniqueTypeName { get; set; }
        [DataMember] public Version VersionNo { get; set; }
    }

    [DataContract]
    public class InputSchema
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract]
    public class OutputSchema
    {
        [DataMember] public long Id { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract]
    public class FIRLimits
    {
        [DataMember] public int SampleRate { get; set; }
        [DataMember] public int MinTaps { get; set; }
        [DataMember] public int MaxTaps { get; set; }
    }

    [DataContract]
    public class FIRSchema
    {
        [DataMember] public BlockAvailability BlockAvailable { get; set; }
        [DataMember] public double MaxTapValue { get; set; }
        [DataMember] public FIRLimits[] Limits { get; set; }
    }

    [DataContract]
    public class DelaySchema
    {
        [DataMember] public BlockAvailability BlockAvailable { get; set; }
        [DataMember] public double MaxDelayInSeconds { get; set; }
        [DataMember] public double SteppingInSeconds { get; set; }
    }

    [DataContract]
    public class GainSchema
    {
        [DataMember] public BlockAvailability BlockAvailable { get; set; }
        [DataMember] public double MaxFactor { get; set; }
    }

    [DataContract]
    public class IIRCascadeSchema
    {
        [DataMember] public BlockAvailability BlockAvailable { get; set; }
    }

    [DataContract]
    public class PolarityInverterSchema
    {
        [DataMember] public BlockAvailability BlockAvailable { get; set; }
    }

    [DataContract]
    public class ChannelSchema
    {
        [DataMember] public int[] SampleRates { get; set; }
        [DataMember] public FIRSchema FIR { get; set; }
        [DataMember] public DelaySchema Delay { get; set; }
        [DataMember] public GainSchema Gain { get; set; }
        [DataMember] public IIRCascadeSchema IIR { get; set; }
        [DataMember] public PolarityInverterSchema PolarityInverter { get; set; }
    }

    [DataContract]
    public class DSPSchema
    {
        [DataMember] public DSPTypeInfo DSPType { get; set; }
        [DataMember] public string Label { get; set; }
        [DataMember] public InputSchema[] Inputs { get; set; }
        [DataMember] public OutputSchema[] Outputs { get; set; }
        [DataMember] public ChannelSchema InputChannels { get; set; }
        [DataMember] public ChannelSchema OutputChannels { get; set; }
        [DataMember] public int MinOutputsPerInput { get; set; }
        [DataMember] public int MaxOutputsPerInput { get; set; }
    }
}

namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration
{
    using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

    /// <summary>
    /// Settings of one output channel of a DSP.
    /// </summary>
    [DataContract]
    public class OutputProcessing
    {
        [DataMember] public int Index { get; set; }
        [DataMember] public double DelayInSeconds { get; set; }
        [DataMember] public double[] FIRTaps { get; set; }
        [DataMember] public double GainInDb { get; set; }
    }

    /// <summary>
    /// One device of a processing group, with the settings to load into it.
    /// </summary>
    [DataContract]
    public class DSP
    {
        [DataMember] public DSPTypeInfo DSPType { get; set; }
        [DataMember] public string Label { get; set; }
        [DataMember] public OutputProcessing[] Outputs { get; set; }
    }

    [DataContract]
    public class LogicalProcessingGroup
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public DSP[] DSPs { get; set; }
    }
}
