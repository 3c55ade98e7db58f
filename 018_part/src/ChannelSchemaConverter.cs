/*
 * Turns one SDK ChannelSchema into VirtualDSP channel configs by converting its sample rates, its
 * FIR block and its delay block.
 */
using System.Collections.Generic;
using System.Linq;

using PowersoftSDK.Audio.Common.WCFService;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;
using ChannelConfig = BRASATRA.VirtualDSP.Schema.ChannelSchema;
using ChannelKind = BRASATRA.VirtualDSP.Schema.crmy;
using DelayConfig = BRASATRA.VirtualDSP.Schema.DelaySchema;
using ExtraChannelInfo = BRASATRA.VirtualDSP.Schema.MultiFirSchema;
using FirConfig = BRASATRA.VirtualDSP.Schema.FirSchema;
using SampleRate = BRASATRA.VirtualDSP.Schema.nssz;

internal class ChannelSchemaConverter
{
    public static IEnumerable<ChannelConfig> ToChannelConfigs(ChannelSchema channelSchema)
    {
        // Each integer rate is wrapped one to one in the SampleRate type, keeping order, so 44100
        // and 48000 give two entries in that order.
        List<SampleRate> sampleRates = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(channelSchema.SampleRates, (int rate) => new SampleRate(rate)));
        List<FirConfig> list = new List<FirConfig> { FirSchemaConverter.ToFirConfig(channelSchema.FIR) };
        List<DelayConfig> list2 = new List<DelayConfig> { DelaySchemaConverter.ToDelayConfig(channelSchema.Delay) };

        // The result is always a single config of kind AdvanceDevice, with one FIR entry, one
        // delay entry and an empty MultiFir list. Gain, IIR and polarity settings of the input are
        // not carried over.
        return new ChannelConfig[1]
        {
            new ChannelConfig(0, ChannelKind.AdvanceDevice, sampleRates, 0, list, new List<ExtraChannelInfo>(), list2)
        };
    }
}
