/// <summary>
/// Single-method contract returning the implementer's ShapeBounds.
/// </summary>
public interface IShapeBoundsProvider
{
    ShapeBounds GetBounds();
}
