// 002 names this enum ReferenceMode (first-commit SceneDrawer passes one value as both), 005
// Dimension (TransformNode converts Drawing units, Millimeters as metres on the page and Inches as
// pixels, as AxisScaler converts World, Physical and Device).
global using ReferenceMode = RenderOptions;
global using Dimension = RenderOptions;

/// <summary>
/// The space a length or point is given in when it is drawn: World is model units (scaled by the
/// view; Model in 002), Device is pixels (Relative in 002), Physical is metres on the output
/// (Screen in 002; 026's AxisScaler turns them into pixels through the screen's DPI). The
/// drawables of 011 receive it in Draw; 026's AxisScaler converts with it. 005's names: Drawing,
/// Inches, Millimeters, and ppzo, the unset value.
/// </summary>
public enum RenderOptions
{
    World,
    Device,
    Physical,
    Model = World,
    Relative = Device,
    Screen = Physical,
    Drawing = World,
    Inches = Device,
    Millimeters = Physical,
    ppzo = World
}
