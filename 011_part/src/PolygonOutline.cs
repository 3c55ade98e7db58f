/*
 * Draws a closed outline through the points in fsbx with a System.Drawing Pen, one edge per point.
 */
using System.Drawing;
using System.Windows.Forms;


// Closed list of points joined by line segments
public class PolygonOutline : PolygonBase, IRenderable, IDrawable, IReportSink
{
    private Pen outlinePen = new Pen( Color.Black );

    public Pen OutlinePen
    {
        get { return outlinePen; }
        set { outlinePen = value; }
    }
    private PolygonOutline()
    {
    }
    public PolygonOutline( int numpts )
    {
        outlinePen = new Pen( Color.Black );
        fsbx = new IAudioBlock[numpts];
    }

    public void Draw( IGraphicsCanvas canvas, RenderOptions options )
    {
        bg();

        for ( int index = fsbx.Length, i = 0; i < index; i++ )
        {
            // j is the previous index with wrap-around: with 4 points, i = 0 gives j = 3, closing
            // the ring, and every other i gives i - 1.
            int j = ( index + i - 1 ) % index;

            canvas.FillPenArea( outlinePen, fsbx[i][0], fsbx[i][2], fsbx[j][0], fsbx[j][2] );
        }

    }
}
