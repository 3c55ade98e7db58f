/*
 * Represents one link from a source processor's Output to a target processor's Input, holding both
 * ports and both processors. The constructor wires the link into both ports by setting their
 * Connection properties. Detach clears both sides and then its own references. Read and Write
 * round-trip the mDelay string and the four referenced objects under keys built from the prefix
 * plus short suffixes. RegisterType gives SerializationHelper a factory that builds an empty
 * instance for Read to fill.
 */
using System;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

public class Connection : IComponent, IDescribable, IConfigurable, IStorable
{
  string mDelay;

  public Output Output { get; private set; }
  public Input Input { get; private set; }
  public IProcessor Target { get; private set; }
  public IProcessor Source { get; private set; }

  private const string LoadSaveOffset = "L";
  private const string IOffset = "I";
  private const string OOffset = "O";
  private const string SiOffset = "Si";
  private const string SoOffset = "So";

  private readonly Identifier mId = new Identifier();

  private Connection() { }

  /// <summary>
  /// ConnectionHelper.Connect calls this only after detaching any earlier link on either port, so
  /// an Output or Input refers to at most one Connection.
  /// </summary>
  internal Connection(IProcessor source, Output output, IProcessor target, Input input)
  {
    Source = source;
    Output = output;
    Target = target;
    Input = input;
    // These back-references let each port find its link; Solver follows Output.Connection to reach
    // the Target processor and its Input.
    Output.Connection = this;
    Input.Connection = this;
    mDelay = "";
  }

  internal void Detach()
  {
    // Detach to Garbage Collect
    Output.Connection = null;
    Input.Connection = null;
    // Detach runs once per link: a second call would dereference the Output that was just set to
    // null.
    Source = null;
    Output = null;
    Target = null;
    Input = null;
  }

  public void Read(Archive dataStore, KeyPrefix prefix, ReadContext context)
  {
    // mDelay falls back to an empty string when the key is absent.
    dataStore.TryData(prefix + LoadSaveOffset, ref mDelay, "");
    Output = (Output)SerializationHelper.ReadObject(dataStore, prefix + OOffset, context);
    Input = (Input)SerializationHelper.ReadObject(dataStore, prefix + IOffset, context);
    // Target is keyed by Si and Source by So, matching Write; keep both methods aligned if a
    // suffix changes.
    Target = (IProcessor)SerializationHelper.ReadObject(dataStore, prefix + SiOffset, context);
    Source = (IProcessor)SerializationHelper.ReadObject(dataStore, prefix + SoOffset, context);
  }

  public void Write(Archive dataStore, KeyPrefix prefix, WriteContext context)
  {
    dataStore.StoreData(prefix + LoadSaveOffset, mDelay);
    SerializationHelper.WriteObject(Output, dataStore, prefix + OOffset, context);
    SerializationHelper.WriteObject(Input, dataStore, prefix + IOffset, context);
    // Both processors must implement IStorable, or this cast throws InvalidCastException.
    SerializationHelper.WriteObject((IStorable)Target, dataStore, prefix + SiOffset, context);
    SerializationHelper.WriteObject((IStorable)Source, dataStore, prefix + SoOffset, context);
  }

  void IStateful.Load(Archive store, StoreKey key, ReadContext context) => Read(store, new KeyPrefix(key), context);
  void ISaveable.Save(Archive store, StoreKey key, WriteContext context) => Write(store, new KeyPrefix(key), context);

  public Identifier Id => mId;

  public string TypeName => ClassId;

  public VersionInfo Version => ClassVersion;

  private const string ClassId = "BRASATRA.SignalNetwork.Connection";

  private static readonly VersionInfo ClassVersion = new VersionInfo(1, 0);

  #region LoadSave
  /// <summary>
  /// This must run before any stored Connection is read, so a blank instance can be created for
  /// Read; TypeRegistrar.Initialize calls it.
  /// </summary>
  static internal void RegisterType()
  {
    SerializationHelper.RegisterType(ClassId, ClassVersion, new ProcessorFactory(DfCreateInstance));
  }

  private static IComponent DfCreateInstance()
  {
    return new Connection();
  }
  #endregion
}
