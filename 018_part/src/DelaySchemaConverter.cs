/*
 * Converts an SDK DelaySchema into a VirtualDSP delay config, carrying over its availability and
 * its maximum delay and step in seconds.
 */
using PowersoftSDK.Audio.Common.WCFService;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;
using DelayConfig = BRASATRA.VirtualDSP.Schema.DelaySchema;

internal class DelaySchemaConverter
{
    public static DelayConfig ToDelayConfig(DelaySchema delaySchema)
    {
        return new DelayConfig(BlockFactory.ydlp(1), BlockAvailabilityConverter.ConvertBlockAvailability(delaySchema.BlockAvailable), delaySchema.MaxDelayInSeconds, delaySchema.SteppingInSeconds);
    }
}
