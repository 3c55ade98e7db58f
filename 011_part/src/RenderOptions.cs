/// <summary>
/// The unit a length or point is given in when it is drawn: World is model units (scaled by the
/// view), Device is pixels, Physical is inches on the output. The drawables of 011 receive it in
/// Draw; 026's AxisScaler converts with it.
/// </summary>
public enum RenderOptions
{
    World,
    Device,
    Physical
}
