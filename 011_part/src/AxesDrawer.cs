/*
 * Draws three lines from the point jlaw to jlax, jlay and jlaz in red, green and blue, passing
 * only components 0 and 2 of each point to the canvas.
 */
using System.Drawing;

// Red, Green, and Blue axis indicators
public class AxesDrawer : AxisBase, IRenderable, IDrawable, IReportSink
{
    public AxesDrawer()
    {
    }

    public void Draw( IGraphicsCanvas canvas, RenderOptions options )
    {
        canvas.FillPath( new ColorPen( Color.Red ), jlaw[0], jlaw[2], jlax[0], jlax[2] );
        canvas.FillPath( new ColorPen( Color.Green ), jlaw[0], jlaw[2], jlay[0], jlay[2] );
        canvas.FillPath( new ColorPen( Color.Blue ), jlaw[0], jlaw[2], jlaz[0], jlaz[2] );
    }
}
