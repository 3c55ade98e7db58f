/*
 * Enumerations that the document, node, geometry and input interfaces in this namespace use for
 * parameters and properties. No member has an explicit value, so each takes its position counted
 * from zero, and reordering members changes their numbers.
 */
namespace BRASATRA.Drawing.TwoD.GuiInterfaces
{
    /// <summary>
    /// Thirty members with values 0 to 29; IDocumentModel.SetCommand takes one of them.
    /// </summary>
    public enum CommandKind
    {
        Command0,
        Command1,
        Command2,
        Command3,
        Command4,
        Command5,
        Command6,
        Command7,
        Command8,
        Command9,
        Command10,
        Command11,
        Command12,
        Command13,
        Command14,
        Command15,
        Command16,
        Command17,
        Command18,
        Command19,
        Command20,
        Command21,
        Command22,
        Command23,
        Command24,
        Command25,
        Command26,
        Command27,
        Command28,
        Command29
    }

    public enum ItemKind
    {
        /// <summary>
        /// This is the only member and its value is 0, so an unset ItemKind is always Default.
        /// </summary>
        Default
    }

    public enum ToggleState
    {
        /// <summary>
        /// Off is 0, so a default ToggleState reads as Off.
        /// </summary>
        Off,
        On
    }

    public enum AnchorKind
    {
        Start,
        Middle,
        End
    }

    public enum AlignmentKind
    {
        Left,
        Right
    }

    public enum DirectionKind
    {
        North,
        East,
        South,
        West
    }

    public enum StyleKind
    {
        Style0,
        Style1,
        Style2,
        Style3,
        Style4,
        Style5,
        Style6,
        Style7,
        Style8
    }

    /// <summary>
    /// Forty members with values 0 to 39, passed to IInputHandler.OnKeyDown and OnKeyUp.
    /// </summary>
    public enum ToolKind
    {
        Tool0,
        Tool1,
        Tool2,
        Tool3,
        Tool4,
        Tool5,
        Tool6,
        Tool7,
        Tool8,
        Tool9,
        Tool10,
        Tool11,
        Tool12,
        Tool13,
        Tool14,
        Tool15,
        Tool16,
        Tool17,
        Tool18,
        Tool19,
        Tool20,
        Tool21,
        Tool22,
        Tool23,
        Tool24,
        Tool25,
        Tool26,
        Tool27,
        Tool28,
        Tool29,
        Tool30,
        Tool31,
        Tool32,
        Tool33,
        Tool34,
        Tool35,
        Tool36,
        Tool37,
        Tool38,
        Tool39
    }

    public enum MouseButton
    {
        /// <summary>
        /// None is 0, so an uninitialised MouseButton reads as None rather than Left.
        /// </summary>
        None,
        Left,
        Right,
        Middle,
        XButton1,
        XButton2
    }

    /// <summary>
    /// IDocumentModel.Mode and IGeometry.Mode are of this type.
    /// </summary>
    public enum LineStyle
    {
        Solid,
        Dashed,
        Dotted,
        DashDot,
        Thin,
        Medium,
        Thick,
        Double
    }
}
