namespace SpeakerBundles
{
  using System.Collections.Generic;
  using ISerializableObject = IPersistableObject;
  using IDependencyContainer = IIdentifiable;
  using IWritableObject = ISaveable;
  using IReadableObject = IStateful;

  /// <summary>
  /// Contains a system definition with its dependencies.
  /// </summary>
  public interface ISystemDefinition : ISerializableObject, IDependencyContainer, IWritableObject, IReadableObject
  {
    /// <summary>
    /// Gets the system description.
    /// </summary>
    /// <value>
    /// The system description.
    /// </value>
    byte[] Data { get; }

    /// <summary>
    /// Gets the dependencies.
    /// </summary>
    /// <value>
    /// The dependencies.
    /// </value>
    Dictionary<string, byte[]> Dependencies { get; }
  }
}
