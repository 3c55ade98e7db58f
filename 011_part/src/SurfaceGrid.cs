// Grid of points (indexed [i][j])
public class SurfaceGrid : GridBase, IRenderable, IDrawable, IReportSink
{
    /// <summary>
    /// Pen and both line switches start as black and on; the properties only swap these fields.
    /// </summary>
    private ColorPen gridColor = new ColorPen( System.Drawing.Color.Black );
    private bool showRowLines = true;
    private bool showColumnLines = true;

    public bool ShowRowLines
    {
        get { return showRowLines; }
        set { showRowLines = value; }
    }
    public bool ShowColumnLines
    {
        get { return showColumnLines; }
        set { showColumnLines = value; }
    }

    public ColorPen GridColor
    {
        get { return gridColor; }
        set { gridColor = value; }
    }

    private SurfaceGrid()
    {
    }

    /// <summary>
    /// Width and height go to the base unchanged.
    /// </summary>
    public SurfaceGrid( int width, int height )
        : base( width, height )
    {
    }


    public void Draw( IGraphicsCanvas canvas, RenderOptions options )
    {
        be();

        // Dimension 0 of walj is taken as rows and dimension 1 as columns; with either at 0,
        // neither loop draws anything.
        int rows = walj.GetLength( 0 );
        int columns = walj.GetLength( 1 );

        if ( showRowLines == true )
            for ( int i = 0; i < rows; i++ )
                for ( int j = 1; j < columns; j++ )
                {
                    // j starts at 1, so k is j - 1 and a row of 4 points gets the segments 1-0,
                    // 2-1 and 3-2, with no wrap from 3 back to 0.
                    int k = ( columns + j - 1 ) % columns;
                    canvas.FillPath( gridColor, walj[i, j][0], walj[i, j][2], walj[i, k][0], walj[i, k][2] );
                }

        if ( showColumnLines == true )
            for ( int i = 1; i < rows; i++ )
                for ( int j = 0; j < columns; j++ )
                {
                    // Since i starts at 1, k is always i-1. Column lines join neighbours and never
                    // wrap.
                    int k = ( rows + i - 1 ) % rows;
                    canvas.FillPath( gridColor, walj[i, j][0], walj[i, j][2], walj[k, j][0], walj[k, j][2] );
                }
    }
}
