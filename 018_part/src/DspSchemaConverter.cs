/*
 * Converts an SDK DSPSchema into a DspDescriptor holding the output count, the converted
 * output-channel configs, the type's unique name and the output names in order. Inputs and input
 * channels are not used.
 */
using System.Linq;
using PowersoftSDK.Audio.Common.WCFService;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;
using DspDescriptor = BRASATRA.VirtualDSP.Schema.DspDescriptor;
using ProcessorFactory = ObjectIdentity;

internal class DspSchemaConverter
{
    public static DspDescriptor ToDspConfig(DSPSchema schema)
    {
        int outputCount = schema.Outputs.Length;
        return new DspDescriptor(
            ProcessorFactory.vuqk().gyap,
            outputCount,
            ChannelSchemaConverter.ToChannelConfigs(schema.OutputChannels),
            schema.DSPType.UniqueTypeName,
            schema.Outputs.Select((OutputSchema o) => o.Name).ToList()
        );
    }
}
