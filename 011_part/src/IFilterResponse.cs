/// <summary>
/// Declares frequency-response queries: magnitude and phase, or magnitude from a reference array
/// and a flag.
/// </summary>
public interface IFilterResponse
{
    void GetMagnitudeAndPhase(double[] frequencies, out double[] magnitude, out double[] phase);
    void GetMagnitudeWithFlag(double[] frequencies, double[] reference, bool flag, out double[] magnitude);
}
