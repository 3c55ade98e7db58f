/// <summary>
/// The extent of a 3-D shape: the corners with the smallest and the largest components.
/// </summary>
public class ShapeBounds
{
    public ShapeBounds(IAudioBlock min, IAudioBlock max)
    {
        Min = min;
        Max = max;
    }

    public IAudioBlock Min { get; }

    public IAudioBlock Max { get; }
}
