/// <summary>
/// Keys of the scene model that KeyMap translates Windows Forms key codes to. 026 calls it KeyInfo.
/// </summary>
public enum Key
{
    Key_0, Key_1, Key_2, Key_3, Key_4, Key_5, Key_6, Key_7, Key_8, Key_9,
    Key_A, Key_B, Key_C, Key_D, Key_E, Key_F, Key_G, Key_H, Key_I, Key_J, Key_K, Key_L, Key_M,
    Key_N, Key_O, Key_P, Key_Q, Key_R, Key_S, Key_T, Key_U, Key_V, Key_W, Key_X, Key_Y, Key_Z,
    Key_Alt, Key_Control, Key_Shift, Key_Space
}

/// <summary>
/// Mouse buttons and wheel directions. Undefined, the value for unmapped buttons, is none, which
/// the control drops. 026 calls it DragMode; a right-button release (Attach) opens the context
/// menu.
/// </summary>
public enum MouseButtonIndex
{
    none,
    Left,
    Right,
    Middle,
    wheel_up,
    wheel_down,
    Undefined = none,
    None = none,
    Attach = Right
}

/// <summary>
/// Cursors the scene model can ask for; 026 calls it ChangeRequest.
/// </summary>
public enum CursorKind
{
    CursorDefault,
    CursorAppStarting, CursorArrow, CursorCross, CursorHand, CursorHelp, CursorHSplit, CursorIBeam,
    CursorNo, CursorNoMove2D, CursorNoMoveHoriz, CursorNoMoveVert, CursorPanEast, CursorPanNE,
    CursorPanNorth, CursorPanNW, CursorPanSE, CursorPanSouth, CursorPanSW, CursorPanWest,
    CursorSizeAll, CursorSizeNESW, CursorSizeNS, CursorSizeNWSE, CursorSizeWE, CursorUpArrow,
    CursorVSplit, CursorWaitCursor, CursorMoveGrab, CursorMoveGrabbed,

    // The names 025's tools use for the same cursors: the zoom tools show the cross, a view
    // starts with the arrow (sfts).
    Default = CursorDefault, Hand = CursorHand, SizeAll = CursorSizeAll, SizeNESW = CursorSizeNESW,
    SizeNS = CursorSizeNS, SizeNWSE = CursorSizeNWSE, SizeWE = CursorSizeWE,
    Zoom = CursorCross, ZoomDrag = CursorCross, sfts = CursorArrow
}

/// <summary>
/// How a node is drawn; 005 calls it NodeKind, and gtdp, GraphicNode's default, is the first.
/// </summary>
public enum RenderQuality
{
    RenderQuality_Performance,
    RenderQuality_HighQuality,
    gtdp = RenderQuality_Performance
}

public enum FontFamilyKind
{
    Arial
}

/// <summary>
/// Dash pattern of a line as the WinForms renderer draws it (not 010's LineStyle).
/// </summary>
public enum LineStyle
{
    LnTtPn_Solid,
    LnTtPn_Dot,
    LnTtPn_Dash,
    LnTtPn_DashDot
}

/// <summary>
/// Which point of a text or image box its anchor is; 026 calls it PageSetup.
/// </summary>
public enum TextAlignment
{
    TopLeft,
    TopCenter,
    TopRight,
    MiddleLeft,
    MiddleCenter,
    MiddleRight,
    BottomLeft,
    BottomCenter,
    BottomRight
}
