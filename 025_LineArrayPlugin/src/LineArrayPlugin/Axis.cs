namespace LineArrayPlugin
{
    /// <summary>
    /// The layout and drawing modes of the 2-D visuals and tools: how a visual is aligned and
    /// stretched against its anchor (None, Start, Center, End, Stretch), the layer and order it
    /// draws in (Default, Primary, Overlay, VisualSorting, ObjectSelection), and the units or
    /// directions a hit area or drag is limited to (Horizontal, Vertical, X, Z, Limited).
    /// </summary>
    public enum Axis
    {
        None,
        Default,
        Start,
        Center,
        End,
        Stretch,
        Primary,
        Overlay,
        VisualSorting,
        ObjectSelection,
        Horizontal,
        Vertical,
        X,
        Z,
        Limited,
    }

    /// <summary>
    /// How a chart label's text is set: its font and where it sits against its anchor.
    /// </summary>
    public enum AxisScale
    {
        None,
        Fixed,
        Absolute,
        Centered,
        Center,
        Left,
        Right,
        Primary,
        Secondary,
        Integer,
        Octave,
        ThirdOctave,
        Hidden,
    }

    /// <summary>
    /// Where a chart label's text runs from its anchor: around it (None), or with its top-left
    /// corner on the anchor (BottomRightOnLeftTop).
    /// </summary>
    public enum ChartBorderStyle
    {
        None,
        BottomRightOnLeftTop,
    }
}
