namespace SpeakerBundles
{
  using System.Collections.Generic;
  using System.Linq;
  using FormatVersion = SchemaVersion;
  using UniqueIdGenerator = ObjectIdentity;
  using ISerializationStream = IPropertyStore;
  using SerializationPath = StoreKey;
  using ISerializationWriter = SaveContext;
  using ISerializationReader = LoadContext;

  /// <summary>
  /// Load and save a speaker settings.
  /// </summary>
  public class SystemDefinitionWrapper : ISystemDefinition
  {
    /// <summary>
    /// TypeName and FormatVersion return the same values that RegisterWrapper registers, so the two
    /// must change together.
    /// </summary>
    private const string WrapperTypeName = "BRASATRA.Focus.Model.SystemDefinitionLoadSaveWrapper";
    private const string DataKey = "Data";
    private const string DependenciesKey = "Dependencies";
    private static readonly FormatVersion CurrentVersion = new FormatVersion(0, 1);
    private Dictionary<string, byte[]> dependencies;
    private byte[] data;
    /// <summary>
    /// A new UniqueIdGenerator is created on every construction, including the one used for
    /// loading.
    /// </summary>
    private readonly UniqueIdGenerator id;

    /// <summary>
    /// Standard constructor for serialization.
    /// </summary>
    private SystemDefinitionWrapper()
    {
      // Leaves data and dependencies null until Load fills them. RegisterWrapper passes this
      // constructor as the factory.
      this.id = new UniqueIdGenerator();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SystemDefinitionWrapper" /> class.
    /// </summary>
    /// <param name="systemDescription">The system description.</param>
    /// <param name="dependencies">The dependencies.</param>
    public SystemDefinitionWrapper(byte[] systemDescription, Dictionary<string, byte[]> dependencies)
      : this()
    {
      this.data = systemDescription;
      this.dependencies = dependencies;
    }

    /// <summary>
    /// Registers the system definition wrapper.
    /// </summary>
    public static void RegisterWrapper()
    {
      SerializationHelper.atku(WrapperTypeName, CurrentVersion, () => new SystemDefinitionWrapper());
    }

    /// <summary>
    /// Gets the system description.
    /// </summary>
    /// <value>
    /// The system description.
    /// </value>
    public byte[] Data
    {
      get
      {
        return this.data;
      }
    }

    /// <summary>
    /// Gets the dependencies.
    /// </summary>
    /// <value>
    /// The dependencies.
    /// </value>
    public Dictionary<string, byte[]> Dependencies
    {
      get
      {
        return this.dependencies;
      }
    }

    /// <summary>
    /// Gets the identifier.
    /// </summary>
    /// <value>
    /// The identifier.
    /// </value>
    public UniqueIdGenerator Id
    {
      get
      {
        return this.id;
      }
    }

    /// <summary>
    /// Gets the object description identifier.
    /// </summary>
    /// <value>
    /// The object description identifier.
    /// </value>
    public string TypeName
    {
      get
      {
        return WrapperTypeName;
      }
    }

    /// <summary>
    /// Gets the object description version.
    /// </summary>
    /// <value>
    /// The object description version.
    /// </value>
    public FormatVersion FormatVersion
    {
      get
      {
        return CurrentVersion;
      }
    }

    /// <summary>
    /// Saves the state of the object to the serialization stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="path">The prefix.</param>
    /// <param name="writer">The serialization writer.</param>
    public void Save(ISerializationStream stream, SerializationPath path, ISerializationWriter writer)
    {
      stream.trfh(path + DataKey, this.Data);
      // Each dependency is saved as its own wrapper with an empty dependency map, so nesting is
      // one level deep. ToDictionary requires Dependencies to be non-null.
      var references = this.Dependencies.ToDictionary(entry => entry.Key, entry => new SystemDefinitionWrapper(entry.Value, new Dictionary<string, byte[]>()));
      SerializationHelper.atku(references, stream, path + DependenciesKey, writer);
    }

    /// <summary>
    /// Loads the state of the object from the serialization stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="path">The prefix.</param>
    /// <param name="reader">The serialization reader.</param>
    public void Load(ISerializationStream stream, SerializationPath path, ISerializationReader reader)
    {
      stream.trhd(path + DataKey, ref this.data, new byte[0]);
      var references = SerializationHelper.atku<SystemDefinitionWrapper>(stream, path + DependenciesKey, reader);

      // Each nested wrapper's own dependencies are dropped. Only its Data is kept, under the entry
      // key.
      this.dependencies = references.ToDictionary(entry => entry.Key, entry => entry.Value.Data);
    }
  }
}
