/*
 * Wraps delay, filter, gain and 1xN matrix processors in objects that raise Changed when their
 * parameter is set through the wrapper. Each wrapper owns one inner processor, exposed through
 * Processor. Saving and loading cover only that processor, under a single-letter key. Each wrapper
 * registers a factory with SerializationHelper that builds an empty wrapper for Read to fill. Only
 * the filter wrapper also forwards notifications raised by its inner processor; the others report
 * only edits made through their own setters.
 */
using System;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

/// <summary>
/// Raises Changed only for delays set through this wrapper. Edits made directly on Processor raise
/// nothing.
/// </summary>
public class ChangeableDelay : IObservableProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
  /// <summary>
  /// Read replaces this whole object; the constructor starts it with a delay of 0.0.
  /// </summary>
  private DelayProcessor mBlock;

  public event Action Changed;

  public IProcessor Processor => mBlock;

  public double Delay
  {
    get => mBlock.Delay;
    set
    {
      mBlock.Delay = value;
      // Changed fires on every set, even when the new delay equals the old one, because the values
      // are never compared.
      OnDataFlowModified();
    }
  }

  private void OnDataFlowModified()
  {
    Changed?.Invoke();
  }

  public ChangeableDelay()
  {
    mBlock = new DelayProcessor(0.0);
  }
  #region LoadSave
  // ReSharper disable once InconsistentNaming
  private const string ClassId = "BRASATRA.SignalNetwork.Simulation.DataFlow.ChangeableDelay";

  private const string LoadSaveOffset = "D";

  private readonly Identifier mId = new Identifier();

  /// <summary>
  /// This factory-only constructor leaves mBlock null, so Delay throws NullReferenceException until
  /// Read has assigned a block.
  /// </summary>
  private ChangeableDelay(bool empty) { }      // ReSharper disable once UnusedParameter.Local

  public void Read(Archive dataStore, KeyPrefix prefix, ReadContext context)
  {
    // The stored object must be a DelayProcessor; any other type fails this cast.
    mBlock = (DelayProcessor)SerializationHelper.ReadObject(dataStore, prefix + LoadSaveOffset, context);
  }

  public void Write(Archive dataStore, KeyPrefix prefix, WriteContext context)
  {
    SerializationHelper.WriteObject(mBlock, dataStore, prefix + LoadSaveOffset, context);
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
    return new ChangeableDelay(true);
  }
  #endregion
}

//////////////////////////////////////////////////////////////////////////////

public class ChangeableFilter : IObservableProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
  /// <summary>
  /// The wrapper subscribes ReceivedOnChange to this block's Changed, so whenever the field is
  /// replaced the subscription has to move with it.
  /// </summary>
  private FilterProcessor mBlock;
  public event Action Changed;

  /// <summary>
  /// Factory-only constructor: mBlock stays null and nothing is subscribed until Read runs.
  /// </summary>
  private ChangeableFilter()
  {
  }

  public ChangeableFilter(FilterProcessor filter)
  {
    mBlock = filter;
    mBlock.Changed += ReceivedOnChange;
  }

  private void ReceivedOnChange()
  {
    OnDataFlowModified();
  }

  public IProcessor Processor => mBlock;

  public FilterProcessor Filter
  {
    get => mBlock;

    set
    {
      // This is a reference comparison, so assigning the same instance neither resubscribes nor
      // fires Changed.
      if (value != mBlock)
      {
        // Unsubscribing from the old block first stops it from still raising this wrapper's
        // Changed after the swap; a null value would throw on the subscribe two lines below.
        mBlock.Changed -= ReceivedOnChange;
        mBlock = value;
        mBlock.Changed += ReceivedOnChange;
        OnDataFlowModified();
      }
    }
  }

  private void OnDataFlowModified()
  {
    Changed?.Invoke();
  }

  public void Read(Archive dataStore, KeyPrefix prefix, ReadContext context)
  {
    mBlock = (FilterProcessor)SerializationHelper.ReadObject(dataStore, prefix + LoadSaveOffset, context);
    // Read must subscribe here because the factory constructor does not, or edits made on the
    // loaded filter would never reach Changed.
    mBlock.Changed += ReceivedOnChange;
  }

  public void Write(Archive dataStore, KeyPrefix prefix, WriteContext context)
  {
    SerializationHelper.WriteObject(mBlock, dataStore, prefix + LoadSaveOffset, context);
  }

  #region LoadSave

  // ReSharper disable once InconsistentNaming
  private const string ClassId = "BRASATRA.SignalNetwork.Simulation.DataFlow.ChangeableFilter";

  private const string LoadSaveOffset = "F";

  private readonly Identifier mId = new Identifier();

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
    return new ChangeableFilter();
  }
  #endregion
}

//////////////////////////////////////////////////////////////////////////////

public class ChangeableGain : IObservableProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
  /// <summary>
  /// Starts at LowerBound(1.0). Changed fires on every Gain set, but not for edits made directly on
  /// Processor.
  /// </summary>
  private GainProcessor mBlock;
  public event Action Changed;

  public ChangeableGain()
  {
    mBlock = new GainProcessor(new LowerBound(1.0));
  }
  public IProcessor Processor => mBlock;

  public LowerBound Gain
  {
    get => mBlock.Gain;

    set
    {
      // As with delay, Changed fires on every set with no comparison against the previous gain.
      mBlock.Gain = value;
      OnDataFlowModified();
    }
  }

  private void OnDataFlowModified()
  {
    Changed?.Invoke();
  }

  #region LoadSave

  // ReSharper disable once InconsistentNaming
  private const string ClassId = "BRASATRA.SignalNetwork.Simulation.DataFlow.ChangeableGain";

  private const string LoadSaveOffset = "G";

  private readonly Identifier mId = new Identifier();

  /// <summary>
  /// Factory-only constructor: mBlock stays null until Read, so Gain throws before then.
  /// </summary>
  private ChangeableGain(bool empty) { }        // ReSharper disable once UnusedParameter.Local
  public void Read(Archive dataStore, KeyPrefix prefix, ReadContext context)
  {
    mBlock = (GainProcessor)SerializationHelper.ReadObject(dataStore, prefix + LoadSaveOffset, context);
  }

  public void Write(Archive dataStore, KeyPrefix prefix, WriteContext context)
  {
    SerializationHelper.WriteObject(mBlock, dataStore, prefix + LoadSaveOffset, context);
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
    return new ChangeableGain(true);
  }

  #endregion
}

//////////////////////////////////////////////////////////////////////////////

public class ChangeableMatrix : IObservableProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
  private Matrix1xNProcessor mBlock;
  private ChangeableMatrix()
  {
  }

  /// <summary>
  /// Width later reports the Outputs.Count of the block built here.
  /// </summary>
  public ChangeableMatrix(int size)
  {
    mBlock = new Matrix1xNProcessor(size);
  }

  private void OnDataFlowModified()
  {
    Changed?.Invoke();
  }

  public int Width
  {
    get => mBlock.Outputs.Count;
    set
    {
      // Resize and notification happen only on a real change: setting Width 4 when it is already 4
      // does nothing, while setting it to 6 resizes once and fires Changed once.
      if (mBlock.Outputs.Count != value)
      {
        mBlock.Resize(value);
        OnDataFlowModified();
      }
    }
  }

  public event Action Changed;

  public IProcessor Processor => mBlock;

  #region LoadSave

  // ReSharper disable once InconsistentNaming
  private const string ClassId = "BRASATRA.SignalNetwork.Simulation.DataFlow.ChangeableMatrix1xN";

  private const string LoadSaveOffset = "M";

  private readonly Identifier mId = new Identifier();

  public void Read(Archive dataStore, KeyPrefix prefix, ReadContext context)
  {
    // Loading swaps in the stored block without raising Changed.
    mBlock = (Matrix1xNProcessor)SerializationHelper.ReadObject(dataStore, prefix + LoadSaveOffset, context);
  }

  public void Write(Archive dataStore, KeyPrefix prefix, WriteContext context)
  {
    SerializationHelper.WriteObject(mBlock, dataStore, prefix + LoadSaveOffset, context);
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
    // The factory returns a wrapper with a null block; Width throws until Read fills it.
    return new ChangeableMatrix();
  }
  #endregion
}
