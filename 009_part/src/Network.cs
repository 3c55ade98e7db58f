/*
 * Holds the one-time type registration for the signal network, plus the Output port type.
 * TypeRegistrar.Initialize registers a factory for each stored component type with
 * SerializationHelper, then initializes signal types. A static flag makes later calls return at
 * once. Output mirrors Input: a named port with an optional Connection, saved under the same
 * suffixes, with the same fallback name and the same ignored failure when reading the connection.
 */
using System;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

public static class TypeRegistrar
{
  static bool mInitialized;
  /// <summary>
  /// Call this before reading stored components, so every ClassId listed below has a factory that
  /// can rebuild it.
  /// </summary>
  public static void Initialize()
  {
    // The flag is set before any registration runs, so a second call returns without registering
    // again, even if the first call threw partway.
    if (mInitialized) return;
    mInitialized = true;
    DelayProcessor.RegisterType();
    FilterProcessor.RegisterType();
    ResamplingFilter.Register();
    GainProcessor.RegisterType();
    Matrix1xNProcessor.Register();
    Connection.RegisterType();
    Input.RegisterType();
    Output.RegisterType();
    MatrixMxNProcessor.Register();
    ChangeableFilter.RegisterType();
    ChangeableDelay.RegisterType();
    ChangeableGain.RegisterType();
    ChangeableMatrix.RegisterType();
    ContinuousFilterProcessor.RegisterType();
    SignalTypeRegistrar.Initialize();
  }
}

public class Output : IComponent, IDescribable, IConfigurable, IStorable
{
  private string mName;

  public string Name
  {
    get => mName;
    set => mName = value;
  }
  /// <summary>
  /// Same lifecycle as Input.Connection: set by the Connection constructor, cleared by Detach;
  /// Solver follows it to find downstream processors.
  /// </summary>
  public Connection Connection { get; set; }

  #region LoadSave

  // ReSharper disable once InconsistentNaming
  private const string ClassId = "BRASATRA.SignalNetwork.Output";

  private const string LoadSaveOffset = "L";
  private const string OOffset = "C";

  private readonly Identifier mId = new Identifier();

  private Output() { }

  public Output(string name)
  {
    Name = name;
    Connection = null;
  }

  public void Read(Archive dataStore, KeyPrefix prefix, ReadContext context)
  {
    // The fallback name for an output is also "In" when no name is stored.
    dataStore.TryData(prefix + LoadSaveOffset, ref mName, "In");
    try
    {
      Connection = (Connection)SerializationHelper.ReadObject(dataStore, prefix + OOffset, context);
    }
    catch
    {
      // ignored
    }
  }

  public void Write(Archive dataStore, KeyPrefix prefix, WriteContext context)
  {
    dataStore.StoreData(prefix + LoadSaveOffset, Name);
    if (Connection != null)
    {
      SerializationHelper.WriteObject(Connection, dataStore, prefix + OOffset, context);
    }
  }

  void IStateful.Load(Archive store, StoreKey key, ReadContext context) => Read(store, new KeyPrefix(key), context);
  void ISaveable.Save(Archive store, StoreKey key, WriteContext context) => Write(store, new KeyPrefix(key), context);

  public Identifier Id => mId;

  public string TypeName => ClassId;

  public VersionInfo Version => ClassVersion;

  private static readonly VersionInfo ClassVersion = new VersionInfo(1, 0);

  internal static void RegisterType()
  {
    SerializationHelper.RegisterType(ClassId, ClassVersion, new ProcessorFactory(DfCreateInstance));
  }

  private static IComponent DfCreateInstance()
  {
    return new Output();
  }

  #endregion
}
