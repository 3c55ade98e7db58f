/*
 * Models a named input port that a Connection can attach to. Read and Write save the name and the
 * attached Connection under prefix keys. Read falls back to the name "In" when none is stored. Any
 * exception while reading the connection is swallowed, so Connection keeps its prior value, which
 * is null for factory-built instances. Write omits the connection key when the port is
 * unconnected.
 */
using System;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

public class Input : IComponent, IDescribable, IConfigurable, IStorable
{
  private string mName;

  public string Name
  {
    get => mName;
    set => mName = value;
  }
  /// <summary>
  /// The Connection constructor assigns this and Detach clears it; ConnectionHelper.Connect checks
  /// it to drop an earlier link before making a new one.
  /// </summary>
  public Connection Connection { get; set; }
  #region Load Save
  // ReSharper disable once InconsistentNaming

  private const string ClassId = "BRASATRA.SignalNetwork.Input";

  private const string LoadSaveOffset = "L";
  private const string OOffset = "C";

  private readonly Identifier mId = new Identifier();

  /// <summary>
  /// Factory-only constructor: Name stays null until Read supplies a stored value or "In".
  /// </summary>
  private Input() { }

  public Input(string name)
  {
    Name = name;
    Connection = null;
  }

  public void Read(Archive dataStore, KeyPrefix prefix, ReadContext context)
  {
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
    return new Input();
  }
  #endregion

}
