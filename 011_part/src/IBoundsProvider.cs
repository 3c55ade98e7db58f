/// <summary>
/// Single-method contract returning the implementer's Bounds.
/// </summary>
public interface IShapeBoundsProvider
{
    Bounds GetBounds();
}
