/*
 * Draws a box as twelve lines: corners gdrn[0] to gdrn[3] form one closed ring, gdrn[4] to gdrn[7]
 * a second, and four lines join matching corners, using only components 0 and 2 of each.
 */
using System.Drawing;

// Box drawn as the twelve edges between its eight corners
public class WireBox : BoxBase, IRenderable, IDrawable, IReportSink
{
    private ColorPen edgeColor = new ColorPen( System.Drawing.Color.Black );
    public ColorPen EdgeColor
    {
        get { return edgeColor; }
        set { edgeColor = value; }
    }

    public WireBox()
    {
    }

    public WireBox( double x, double y, double z )
        : base( x, y, z )
    {
    }

    /// <summary>
    /// Draw indexes gdrn 0 through 7, so eight points must be there by the time it runs.
    /// </summary>
    public WireBox( IAudioBlock[] corners )
        : base( corners )
    {
    }

    public void Draw( IGraphicsCanvas canvas, RenderOptions options )
    {
        canvas.FillPath( edgeColor, gdrn[0][0], gdrn[0][2], gdrn[1][0], gdrn[1][2] );
        canvas.FillPath( edgeColor, gdrn[1][0], gdrn[1][2], gdrn[2][0], gdrn[2][2] );
        canvas.FillPath( edgeColor, gdrn[2][0], gdrn[2][2], gdrn[3][0], gdrn[3][2] );
        canvas.FillPath( edgeColor, gdrn[3][0], gdrn[3][2], gdrn[0][0], gdrn[0][2] );
        // Second ring, in the same order as the first.
        canvas.FillPath( edgeColor, gdrn[4][0], gdrn[4][2], gdrn[5][0], gdrn[5][2] );
        canvas.FillPath( edgeColor, gdrn[5][0], gdrn[5][2], gdrn[6][0], gdrn[6][2] );
        canvas.FillPath( edgeColor, gdrn[6][0], gdrn[6][2], gdrn[7][0], gdrn[7][2] );
        canvas.FillPath( edgeColor, gdrn[7][0], gdrn[7][2], gdrn[4][0], gdrn[4][2] );

        // Joins each corner k to corner k + 4; this gives box edges only if gdrn[4] to gdrn[7]
        // list the far face in the same order as gdrn[0] to gdrn[3].
        canvas.FillPath( edgeColor, gdrn[0][0], gdrn[0][2], gdrn[4][0], gdrn[4][2] );
        canvas.FillPath( edgeColor, gdrn[1][0], gdrn[1][2], gdrn[5][0], gdrn[5][2] );
        canvas.FillPath( edgeColor, gdrn[2][0], gdrn[2][2], gdrn[6][0], gdrn[6][2] );
        canvas.FillPath( edgeColor, gdrn[3][0], gdrn[3][2], gdrn[7][0], gdrn[7][2] );
    }
}
