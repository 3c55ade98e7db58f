/// <summary>
/// Vertical text anchor passed together with HorizontalAlignment to the canvas aligned-text calls.
/// </summary>
public enum VerticalAlignment
{
    Top,
    Middle,
    Bottom
}
