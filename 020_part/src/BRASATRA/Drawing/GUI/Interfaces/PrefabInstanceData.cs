using BRASATRA.Geometry.Interfaces;

namespace BRASATRA.Drawing.GUI.Interfaces
{
    /// <summary>
    /// Where a prefab instance stands: its pose and, when it has one, its id.
    /// </summary>
    public class PrefabInstanceData
    {
        public PrefabInstanceData(IReadOnlyPositionOrientation positionOrientation, ulong? id)
        {
            PositionOrientation = positionOrientation;
            Id = id;
        }

        public IReadOnlyPositionOrientation PositionOrientation { get; private set; }

        public ulong? Id { get; private set; }
    }
}
