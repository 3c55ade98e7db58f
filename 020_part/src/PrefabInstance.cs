/*
 * Combines per-instance data with a prefab reference. The second constructor builds the instance
 * data from a position and orientation plus an optional id, then forwards to the first
 * constructor.
 */
using BRASATRA.Drawing.GUI.Interfaces;
using BRASATRA.Geometry.Interfaces;

/// <summary>
/// Prefab instance implementation.
/// </summary>
public class PrefabInstance
    : IPrefabInstance
{
    private readonly PrefabInstanceData instanceData;
    private readonly IPrefab sharedGeometry;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PrefabInstance"/> class.
    /// </summary>
    public PrefabInstance(
        PrefabInstanceData data,
        IPrefab prefab)
    {
        instanceData = data;
        // The prefab is held by reference, so instances constructed with the same prefab all point
        // at one object.
        sharedGeometry = prefab;
    }

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PrefabInstance"/> class.
    /// </summary>
    public PrefabInstance(
        IReadOnlyPositionOrientation positionOrientation,
        ulong? id,
        IPrefab prefab)
        : this(
            new PrefabInstanceData(positionOrientation, id),
            prefab)
    {
    }

    public PrefabInstanceData InstanceData
    {
        get
        {
            return instanceData;
        }
    }

    public IPrefab SharedGeometry
    {
        get
        {
            return sharedGeometry;
        }
    }
}
