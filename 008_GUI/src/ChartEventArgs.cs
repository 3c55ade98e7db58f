using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ALSAZO.GUI;

/// <summary>
/// What a ChartControl layer paints with: the plot area in pixels, the graphics (already
/// transformed for Plot1/Plot2 layers) and the maps of the left and right axes.
/// </summary>
public class LayerPaintArgs : EventArgs
{
    public LayerPaintArgs(Rectangle area, Graphics graphics, CoordinateMap leftMap, CoordinateMap rightMap)
    {
        Area = area;
        Graphics = graphics;
        LeftMap = leftMap;
        RightMap = rightMap;
    }

    public Rectangle Area { get; }

    public Graphics Graphics { get; }

    public CoordinateMap LeftMap { get; }

    public CoordinateMap RightMap { get; }
}

/// <summary>
/// What a PolarChart2D layer paints with: the graphics and the chart's layout (centre, radius
/// and the value-to-point mapping).
/// </summary>
public class LayerPaintArgs2 : EventArgs
{
    public LayerPaintArgs2(Graphics graphics, PlotLayout layout)
    {
        Graphics = graphics;
        Layout = layout;
    }

    public Graphics Graphics { get; }

    public PlotLayout Layout { get; }
}

/// <summary>
/// A mouse action on a PolarChart2D, with the angle and radius values under the mouse.
/// </summary>
public class ChartMouseEventArgs2 : EventArgs
{
    public Stage Stage;
    public MouseEventArgs MouseArgs;
    public Point ClickLocation;
    public GraphicsPath ChartPath;
    public Rectangle LabelArea;
    public float Angle;
    public float Ypos;

    public ChartMouseEventArgs2(Stage stage, MouseEventArgs mouseArgs, Point clickLocation, GraphicsPath chartPath, Rectangle labelArea, float angle, float ypos)
    {
        Stage = stage;
        MouseArgs = mouseArgs;
        ClickLocation = clickLocation;
        ChartPath = chartPath;
        LabelArea = labelArea;
        Angle = angle;
        Ypos = ypos;
    }
}

/// <summary>Event data of DataHandler.</summary>
public class UserControlMouseEventArgs : EventArgs
{
}

/// <summary>Event data of ErrorHandler.</summary>
public class MainViewMouseEventArgs : EventArgs
{
}

/// <summary>Event data of ValueHandler.</summary>
public class PaintContentEventArgs : EventArgs
{
}

/// <summary>Event data of CommandHandler.</summary>
public class CursorQueryEventArgs : EventArgs
{
}

/// <summary>Event data of LayerHandler.</summary>
public class AnimationProgressEventArgs : EventArgs
{
}
