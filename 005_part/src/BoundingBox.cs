/// <summary>
/// Axis-aligned box of the drawing library: wovw is the minimum corner and wovx the maximum one,
/// stored as given. 026 calls it Anchor and reads the corners as Min and Max.
/// </summary>
public struct BoundingBox
{
    public BoundingBox(Point2D min, Point2D max)
    {
        wovw = min;
        wovx = max;
    }

    public Point2D wovw { get; }

    public Point2D wovx { get; }

    public Point2D Min => wovw;

    public Point2D Max => wovx;
}
