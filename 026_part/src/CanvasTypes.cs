using System;
using System.Drawing;

/// <summary>
/// Base of CanvasController.
/// </summary>
public abstract class ViewBase
{
}

/// <summary>
/// The background of the canvas.
/// </summary>
public class BrushStyle
{
    public BrushStyle(Color color)
    {
        Color = color;
    }

    public Color Color { get; }
}

public class ColorBrush : BrushStyle
{
    public ColorBrush(Color color) : base(color)
    {
    }
}

/// <summary>
/// What an item hands the view to attach (ItemGroup: a menu of ItemEntry).
/// </summary>
public abstract class AttachOptions
{
}

/// <summary>
/// Base of the tree items (ItemEntry).
/// </summary>
public abstract class brii
{
}

/// <summary>
/// Base of the frame settings (ChartFrame).
/// </summary>
public abstract class brik
{
}

/// <summary>
/// An edit mode of an editor.
/// </summary>
public class lwep
{
}

/// <summary>
/// The mode an editor is in.
/// </summary>
public class lwek
{
}

/// <summary>
/// Base of the editors (EditorBase).
/// </summary>
public abstract class lwej
{
}

/// <summary>
/// How the model box is fitted into the view.
/// </summary>
public enum PlacementInfo
{
    Uniform,
    Fixed,
    FixedX,
    FixedY,
    Stretch,
    FitWidth,
    FitHeight,
    UniformToFill
}

/// <summary>
/// Page margins in metres (Left..Bottom: left, right, top, bottom).
/// </summary>
public class PageMargins
{
    public PageMargins(double left, double right, double top, double bottom)
    {
        Left = left;
        Right = right;
        Top = top;
        Bottom = bottom;
    }

    public double Left { get; }

    public double Right { get; }

    public double Top { get; }

    public double Bottom { get; }
}

/// <summary>
/// View margins in pixels (MargineLeft..MargineBottom: left, right, top, bottom). 002 calls it PixelBounds.
/// </summary>
public class FillStyle
{
    public FillStyle(int left, int right, int top, int bottom)
    {
        MargineLeft = left;
        MargineRight = right;
        MargineTop = top;
        MargineBottom = bottom;
    }

    public int MargineLeft { get; }

    public int MargineRight { get; }

    public int MargineTop { get; }

    public int MargineBottom { get; }
}

/// <summary>
/// Pixels per inch of the screen (coqu, also Ratio), read from the screen once; 002 calls it lrfa,
/// 005 Conversion.
/// </summary>
public static class Units
{
    public static readonly double coqu = ReadScreenDpi();

    public static readonly double Ratio = coqu;

    private static double ReadScreenDpi()
    {
        // A window of its own: Mono opens no display for the desktop handle (IntPtr.Zero) before
        // a window exists.
        using (var control = new System.Windows.Forms.Control())
        using (var graphics = control.CreateGraphics())
        {
            return graphics.DpiX;
        }
    }
}
