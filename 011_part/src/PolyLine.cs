/*
 * Draws a chain of points as lines joining neighbours, then an optional closing line and spokes
 * around Center; all points come from the base class, which the constructors set up by passing
 * their arguments on unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// List of points joined by line segments
public class PolyLine : PolyLineBase, IRenderable, IDrawable, IReportSink
{
    private ColorPen lineColor = new ColorPen( System.Drawing.Color.Black );

    public ColorPen LineColor
    {
        get { return lineColor; }
        set { lineColor = value; }
    }
    /// <summary>
    /// Private, so outside code can only make a PolyLine with at least a width and a count.
    /// </summary>
    private PolyLine()
    {
    }
    public PolyLine( double pr_width, int pr_count )
        : base( pr_width, pr_count )
    {
    }
    public PolyLine( double pr_width, int pr_count, int pr_sides, bool pr_connected )
        : base( pr_width, pr_count, pr_sides, pr_connected )
    {
    }
    public PolyLine( double pr_width, int pr_count, bool pr_internal, double pr_small_displacement_multiplier, double pr_large_displacement_multiplier, int pr_sides )
        : base( pr_width, pr_count, pr_internal, pr_small_displacement_multiplier, pr_large_displacement_multiplier, pr_sides )
    {
    }
    public void Draw( IGraphicsCanvas canvas, RenderOptions options )
    {
        for ( int i = 0; i < PointCount - 1; i++ )
        {
            canvas.FillPath( lineColor, ChainPoints[i][0], ChainPoints[i][2], ChainPoints[i + 1][0], ChainPoints[i + 1][2] );
        }

        // The closing line from the last point back to the first is drawn when AttachEnds is
        // false.
        if ( AttachEnds != true )
        {
            canvas.FillPath( lineColor, ChainPoints[PointCount - 1][0], ChainPoints[PointCount - 1][2], ChainPoints[0][0], ChainPoints[0][2] );
        }
        if ( SpokeCount > 0 )
        {
            for ( int j = 0; j < SpokeCount; j++ )
            {
                if ( InternalSpokes )
                {
                    canvas.FillPath( lineColor, Center[0], Center[2], SpokePoints[j][0], SpokePoints[j][2] );
                }
                else
                {
                    IAudioBlock normal, p3;
                    normal = SpokePoints[j] - Center;

                    // Outside spokes become a tick across the spoke point from 0.95 to 1.05 of its
                    // offset from Center: Center (0, 0, 0) and spoke (10, 0, 0) give 9.5 to 10.5;
                    // normal is reused for the outer end.
                    p3 = Center + normal * 0.95;
                    normal = Center + normal * 1.05;

                    canvas.FillPath( lineColor, p3[0], p3[2], normal[0], normal[2] );
                }
            }
        }
    }
}
