/*
 * Assembles SDK DSPSchema objects and defines a few fixed device schemas. Each fixed schema names
 * its inputs in0, in1… and its outputs out0, out1…, uses one sample rate, and gives its output
 * channels a FIR block with a fixed tap count.
 */
using System.Collections.Generic;

using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

public static class DspSchemaFactory
{
    /// <summary>
    /// Copies the arguments as given, without checking the per-input bounds against each other or
    /// against the number of outputs.
    /// </summary>
    public static DSPSchema CreateDsp(InputSchema[] inputs, OutputSchema[] outputs, ChannelSchema inputChannels, ChannelSchema outputChannels, int minOutputsPerInput, int maxOutputsPerInput, string label, DSPTypeInfo? typeInfo)
    {
        return new DSPSchema
        {
            Inputs = inputs,
            Outputs = outputs,
            InputChannels = inputChannels,
            OutputChannels = outputChannels,
            Label = label,
            MaxOutputsPerInput = maxOutputsPerInput,
            MinOutputsPerInput = minOutputsPerInput,
            DSPType = typeInfo
        };
    }

    internal static DSPSchema CreateBelrerexTestDspA()
    {
        List<int> list = new List<int> { 44100 };
        // Has 4 inputs and 4 outputs at 44100 Hz with exactly one output per input. The outputs
        // use a 512-tap FIR, a 10 s maximum delay and a zero delay step.
        return DspSchemaFactory.CreateDsp(InputSchemaFactory.CreateInputs("in", 4), OutputSchemaFactory.CreateOutputs("out", 4), ChannelSchemaFactory.CreateWithSampleRates(list), ChannelSchemaFactory.CreateFirChannel(1d, 1d, list[0], 512, 10d, 0d), 1, 1, "BELREREXTestADSP", DspTypeInfoFactory.CreateBelrerexTestTypeA());
    }

    internal static DSPSchema CreateBelrerexTestDspB()
    {
        List<int> list = [48000];
        // Has one input feeding up to 8 outputs at 48000 Hz, with a 309-tap FIR on the outputs.
        return DspSchemaFactory.CreateDsp(InputSchemaFactory.CreateInputs("in", 1), OutputSchemaFactory.CreateOutputs("out", 8), ChannelSchemaFactory.CreateWithSampleRates(list), ChannelSchemaFactory.CreateFirChannel(1d, 1d, list[0], 309, 10d, 0d), 1, 8, "BELREREXTestB_DSP", DspTypeInfoFactory.CreateBelrerexTestTypeB());
    }
    
    internal static DSPSchema CreateKh8Dsp()
    {
        List<int> list = [48000];
        // The input channel is a delay channel at 48000 Hz with a 0 s maximum delay in 0.001 s
        // steps. The outputs use a 384-tap FIR, and one input feeds up to 7 outputs.
        return DspSchemaFactory.CreateDsp(InputSchemaFactory.CreateInputs("in", 1), OutputSchemaFactory.CreateOutputs("out", 7), ChannelSchemaFactory.CreateDelayChannel(1d, 0d, 0.001, 48000), ChannelSchemaFactory.CreateFirChannel(1d, 1d, list[0], 384, 10d, 0d), 1, 7, "KH8_DSP", DspTypeInfoFactory.CreateKh6Type());
    }

    internal static DSPSchema CreateKh82Dsp()
    {
        List<int> list = [48000];
        // Like CreateKh8Dsp but with two outputs, and its type info is also named KH6 with version
        // 1.0.0.0.
        return DspSchemaFactory.CreateDsp(InputSchemaFactory.CreateInputs("in", 1), OutputSchemaFactory.CreateOutputs("out", 2), ChannelSchemaFactory.CreateDelayChannel(1d, 0d, 0.001, 48000), ChannelSchemaFactory.CreateFirChannel(1d, 1d, list[0], 384, 10d, 0d), 1, 7, "KH8-2_DSP", DspTypeInfoFactory.CreateKh6TypeAlt());
    }

    internal static DSPSchema CreateNamedDsp(string name, int outputChannels)
    {
        List<int> list = [48000];
        // Uses the CreateKh8Dsp layout with a caller-chosen name and output count. The name also
        // serves as the type's unique name, with version 1.0.0.0.
        return DspSchemaFactory.CreateDsp(InputSchemaFactory.CreateInputs("in", 1), OutputSchemaFactory.CreateOutputs("out", outputChannels), ChannelSchemaFactory.CreateDelayChannel(1d, 0d, 0.001, 48000), ChannelSchemaFactory.CreateFirChannel(1d, 1d, list[0], 384, 10d, 0d), 1, outputChannels, name,
            DspTypeInfoFactory.CreateTypeInfo(name, 1, 0, 0, 0)
        );
    }
}
