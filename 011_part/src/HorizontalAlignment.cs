/// <summary>
/// Horizontal text anchor passed to the IGraphicsCanvas aligned-text calls.
/// </summary>
public enum HorizontalAlignment
{
    Left,
    Center,
    Right
}
