/*
 * Builds SDK ChannelSchema objects for a few channel shapes. Each builder starts from
 * CreateDefault, where all five processing blocks are HiddenAndImmutable and no sample rate is
 * set. It then opens only the blocks its shape needs and sets the sample rates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

/// <summary>
/// Clase de ayuda para construir ChannelSchema.
/// </summary>
public static class ChannelSchemaFactory
{
    /// <summary>
    /// Leaves every block hidden and immutable and only sets the rates, which are copied into a new
    /// array.
    /// </summary>
    public static ChannelSchema CreateWithSampleRates(IEnumerable<int> sampleRates)
    {
        ChannelSchema schema = CreateDefault();
        schema.SampleRates = sampleRates.ToArray();
        return schema;
    }

    /// <summary>
    /// Opens gain, FIR and delay and keeps polarity and IIR hidden and immutable.
    /// </summary>
    public static ChannelSchema CreateFirChannel(double maxGainFactor, double maxTapValue, int sampleRate, int taps, double maxDelay, double delayStep)
    {
            ChannelSchema schema = CreateDefault();
            schema.Gain.BlockAvailable = BlockAvailability.Unrestricted;
            schema.Gain.MaxFactor = maxGainFactor;
            schema.PolarityInverter.BlockAvailable = BlockAvailability.HiddenAndImmutable;
            schema.FIR.BlockAvailable = BlockAvailability.Unrestricted;
            schema.FIR.MaxTapValue = maxTapValue;
            // There is exactly one FIR limit, for the channel's single sample rate.
            schema.FIR.Limits = new PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.FIRLimits[1];
            // Min and max taps are both taps, so the tap count is fixed. For example, taps 512 at
            // 44100 gives MinTaps = MaxTaps = 512 for that one rate.
            schema.FIR.Limits[0] = FirLimitsFactory.CreateFirLimits(sampleRate, taps, taps);
            schema.Delay.BlockAvailable = BlockAvailability.Unrestricted;
            schema.Delay.MaxDelayInSeconds = maxDelay;
            schema.Delay.SteppingInSeconds = delayStep;
            // The rate list holds only the rate the FIR limit was built for.
            schema.SampleRates = [sampleRate];
            return schema;
    }
  
    /// <summary>
    /// Opens gain, polarity and delay, while IIR stays hidden and immutable.
    /// </summary>
    public static ChannelSchema CreateDelayChannel(double maxGainFactor, double maxDelay, double delayStep, int sampleRate)
    {
        ChannelSchema schema = CreateDefault();
        schema.Gain.BlockAvailable = BlockAvailability.Unrestricted;
        schema.Gain.MaxFactor = maxGainFactor;
        // Unlike the FIR channel, polarity inversion is exposed here.
        schema.PolarityInverter.BlockAvailable = BlockAvailability.Unrestricted;
        // FIR no se modifica: BlockAvailable = HiddenAndImmutable
        schema.Delay.BlockAvailable = BlockAvailability.Unrestricted;
        schema.Delay.MaxDelayInSeconds = maxDelay;
        schema.Delay.SteppingInSeconds = delayStep;
        schema.SampleRates = [sampleRate];
        return schema;
    }

    /// <summary>
    /// Each block gets its own new object, so changing one schema's blocks leaves schemas from
    /// other calls untouched.
    /// </summary>
    private static ChannelSchema CreateDefault()
    {
        return new ChannelSchema
        {
            Delay = new DelaySchema { BlockAvailable = BlockAvailability.HiddenAndImmutable },
            FIR = new FIRSchema { BlockAvailable = BlockAvailability.HiddenAndImmutable },
            Gain = new GainSchema { BlockAvailable = BlockAvailability.HiddenAndImmutable },
            IIR = new IIRCascadeSchema { BlockAvailable = BlockAvailability.HiddenAndImmutable },
            PolarityInverter = new PolarityInverterSchema { BlockAvailable = BlockAvailability.HiddenAndImmutable },
            SampleRates = Array.Empty<int>()
        };
    }
}
