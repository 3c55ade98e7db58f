// Singular line segment
public class LineSegment : SegmentBase, IRenderable, IDrawable, IReportSink
{
    private ColorPen pen = new ColorPen( System.Drawing.Color.Black );

    public LineSegment( double width )
        : base( width )
    {
    }

    public LineSegment( IAudioBlock start, IAudioBlock end )
        : base( start, end )
    {

    }

    /// <summary>
    /// Replaces the pen that later Draw calls pass to FillPath.
    /// </summary>
    public ColorPen Color
    {
        get { return pen; }
        set { pen = value; }
    }

    /// <summary>
    /// Draws one line from emhp[0] to emhp[1], using only components 0 and 2 of each end.
    /// </summary>
    public void Draw( IGraphicsCanvas canvas, RenderOptions options )
    {
        canvas.FillPath( pen, emhp[0][0], emhp[0][2], emhp[1][0], emhp[1][2] );
    }
}
