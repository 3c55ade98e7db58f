/// <summary>
/// Exposes a read-only ResolutionLevel: Low, Medium or High.
/// </summary>
public interface IHasResolution
{
    ResolutionLevel Resolution { get; }
}
