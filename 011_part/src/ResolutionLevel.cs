/// <summary>
/// Three detail levels, Low through High, exposed by IHasResolution.
/// </summary>
public enum ResolutionLevel
{
    Low,
    Medium,
    High
}
