/// <summary>
/// How a 2-D shape of the views is stroked and filled: None draws nothing of it, Solid and
/// Outline a plain line (Solid also fills a closed shape), Dotted a dotted line, Hatched a hatched
/// fill, Alternate the alternate (even-odd) fill of a self-crossing outline, Default the shape's
/// own default (a plain line).
/// </summary>
public enum FillMode
{
    None,
    Solid,
    Outline,
    Dotted,
    Hatched,
    Alternate,
    Default
}
