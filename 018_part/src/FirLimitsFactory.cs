using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

/// <summary>
/// Helper class to create FIR limit instances.
/// </summary>
public static class FirLimitsFactory
{
    public static FIRLimits CreateFirLimits(int sampleRate, int minTaps, int maxTaps)
    {
        // Values are stored as given, and the callers here pass equal minimum and maximum taps.
        return new FIRLimits { SampleRate = sampleRate, MinTaps = minTaps, MaxTaps = maxTaps };
    }
}
