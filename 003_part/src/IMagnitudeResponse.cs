/// <summary>
/// Exposes a band's underlying filter and its magnitude in decibels at a frequency.
/// </summary>
public interface IMagnitudeResponse
{
    FilterCore Response { get; }
    double MagnitudeDb(double frequency);
    double MagnitudeDbRounded(double frequency, int digits);
}
