namespace BRASATRA.Geometry.Interfaces
{
    /// <summary>
    /// A pose (position and orientation) that can be read but not changed.
    /// </summary>
    public interface IReadOnlyPositionOrientation
    {
    }
}
