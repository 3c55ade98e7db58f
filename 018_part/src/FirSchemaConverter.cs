/*
 * Converts an SDK FIRSchema into a VirtualDSP FIR config, turning each per-rate FIRLimits into a
 * FirLimit with the same sample rate and tap bounds.
 */
using System.Collections.Generic;

using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;
using FirConfig = BRASATRA.VirtualDSP.Schema.FirSchema;
using FirLimit = BRASATRA.VirtualDSP.Schema.FirLimit;
using SampleRate = BRASATRA.VirtualDSP.Schema.nssz;

public class FirSchemaConverter
{
    /// <summary>
    /// The latency and phase-derivation limits are not part of FIRLimits, so the caller supplies
    /// them.
    /// </summary>
    private static FirLimit ToFirLimit(FIRLimits limits, double maxLatencyInSeconds, double maxAccumulatedPhaseDerivationInRadians)
    {
        return new FirLimit(
            new SampleRate(limits.SampleRate),
            limits.MinTaps,
            limits.MaxTaps,
            maxLatencyInSeconds,
            maxAccumulatedPhaseDerivationInRadians);
    }

    public static FirConfig ToFirConfig(FIRSchema firSchema)
    {
        List<FirLimit> list = new ();

        // Limits keep their order, and an empty Limits array gives a config with no limits.
        foreach (FIRLimits limits in firSchema.Limits)
        {
            // Every sample-rate limit gets a fixed latency limit of 1 and the schema-wide
            // MaxTapValue as its phase-derivation limit.
            list.Add(ToFirLimit(limits, 1d, firSchema.MaxTapValue));
        }

        return new FirConfig(BlockFactory.ydlq(), BlockAvailabilityConverter.ConvertBlockAvailability(firSchema.BlockAvailable), list);
    }
}
