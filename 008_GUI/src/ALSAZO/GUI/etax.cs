/*
 * Declares the delegate types, enumerations and listener interface that the GUI controls share for
 * progress, mouse, paint and animation callbacks, chart layers, directions, alignment and button
 * symbols. It holds no logic. Each delegate only fixes the sender-plus-argument signature that
 * handlers must match, and each enumeration fixes the integer values stored and compared
 * elsewhere. GeoOrientation, LayerType, PolarDirection and PolarLayerType sit in ALSAZO.GUI, and
 * the rest sit in the global namespace.
 */
using System;
using ALSAZO.GUI;

public interface IProgressListener
{
    void Start(CurtainForm form);
    void Update(CurtainForm form, int current, int total);
    void End(CurtainForm form);
}

public delegate void ProgressHandler(object sender, SliderState e);
public delegate void ItemHandler(object sender, ExtendedSliderState e);
public delegate void RangeHandler(object sender, MouseEventInfo e);

public enum Priority
{
    Low = 0,
    Middle = 1,
    High = 2,
}

public enum Mode
{
    Off = 0,
    On = 1,
    Auto = 2,
}

[Flags()]
public enum Features
{
    Flag1 = 1,
    Flag2 = 2,
    Flag3 = 4,
    Flag4 = 8,
    Flag5 = 16,
    /// <summary>
    /// Flag1 through Flag5 are single bits, but All is 255 and so also sets the bits above Flag5;
    /// Flag1 through Flag5 combined give 31, which does not equal All.
    /// </summary>
    All = 255,
}

/// <summary>
/// Values start at 1, so the default value 0 of a Stage variable matches no named step.
/// </summary>
public enum Stage
{
    Step1 = 1,
    Step2 = 2,
    Step3 = 3,
    Step4 = 4,
    Step5 = 5,
    Step6 = 6,
}

public delegate void SelectionHandler(object sender, FlagEventArgs e);
public delegate void StateChangeHandler(object sender, ChartMouseEventArgs e);

public enum Direction
{
    North = 0,
    East = 1,
    South = 2,
    West = 3,
    Up = 4,
    Down = 5,
}
namespace ALSAZO.GUI
{
    public enum GeoOrientation
    {
        Top = 0,
        Right = 1,
        Bottom = 2,
        Left = 3,
    }
    //
    // Summary:
    //     Determines the layers of a chart.
    public enum LayerType
    {
        Independent = 0,
        Plot1 = 1,
        Plot2 = 2,
        /// <summary>
        /// Bar, Shape, BackgroundLight, Underlay and Overlay all share the value 1 with Plot1, so
        /// at run time they cannot be told apart, and turning one into text may give any of these
        /// names.
        /// </summary>
        Bar = Plot1,
        Shape = Plot1,
        BackgroundLight = Plot1,
        Underlay = Plot1,
        Overlay = Plot1,
    }
    public enum PolarDirection
    {
        ClockWise = 0,
        CounterClockWise = 1,
    }
    public enum PolarLayerType
    {
        Plot = 0,
        Independent = 1,
    }
}
public enum Alignment
{
    Start = 0,
    Center = 1,
    End = 2,
}
public enum Kind
{
    Point = 0,
    Line = 1,
    Curve = 2,
    Area = 3,
    Label = 4,
    Marker = 5,
}
public delegate void DataHandler(object sender, UserControlMouseEventArgs e);
public delegate void ErrorHandler(object sender, MainViewMouseEventArgs e);
public delegate void ValueHandler(object sender, PaintContentEventArgs e);
public delegate void CommandHandler(object sender, CursorQueryEventArgs e);
public delegate void LayerHandler(object sender, AnimationProgressEventArgs e);
public delegate void ResultHandler(object sender, LayerPaintArgs e);
/// <summary>
/// Each mark is its own bit, so marks can be combined; for example Degrees30 | Degrees90 is 4 + 32
/// = 36.
/// </summary>
[Flags]
public enum AngleMarks
{
    [EnumText("10°")]
    Degrees10 = 1,
    [EnumText("15°")]
    Degrees15 = 2,
    [EnumText("30°")]
    Degrees30 = 4,
    [EnumText("45°")]
    Degrees45 = 8,
    [EnumText("60°")]
    Degrees60 = 16,
    [EnumText("90°")]
    Degrees90 = 32,
}
public delegate void PlotHandler(object sender, ChartMouseEventArgs2 e);
public delegate void ChangeHandler(object sender, LayerPaintArgs2 e);
public enum Visibility
{
    Hidden = 0,
    Visible = 1,
}
//
// Summary:
//     Types of symbols to draw.
public enum ButtonContent
{
    ArrowLeft = 0,
    ArrowDown = 1,
    ArrowRight = 2,
    ArrowUp = 3,
    Cross = 4,
    Maximize = 5,
    Minimize = 6,
    Plus = 7,
    Minus = 8,
}
public enum ButtonSize
{
    Small = 0,
    Medium = 1,
}
internal static class BuildInfo
{
    internal const string Version = "1.1.2.17066";
    internal const string Suffix = "";
}
