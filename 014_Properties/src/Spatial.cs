/// <summary>
/// The base of the spatial property values (<see cref="Point3D"/>, <see cref="Orientation"/>), each of
/// which loads from and saves to a <see cref="SettingsStore"/> under a key.
/// </summary>
public abstract class Spatial
{
}
