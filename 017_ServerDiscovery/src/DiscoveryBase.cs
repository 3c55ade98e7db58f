/// <summary>
/// Base of the discoveries of DSP servers.
/// </summary>
public abstract class DiscoveryBase
{
}
