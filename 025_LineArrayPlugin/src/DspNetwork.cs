using System;
using System.Collections.Generic;
using System.Linq;
using LineArrayPlugin;

/// <summary>
/// A block of 025's signal network as the wiring sees it: its outputs (Results) and inputs
/// (Sources), which are 009's Output and Input, and the processing of spectra from inputs to
/// outputs.
/// </summary>
public interface SimulationSource
{
    IList<Output> Results { get; }

    /// <summary>The block's outputs (the same as Results).</summary>
    IList<Output> Outputs { get; }

    IList<Input> Sources { get; }

    /// <summary>The keys of the block's inputs (a sound source's boxes; one a channel).</summary>
    IList<SurfaceMaterial> Surfaces { get; }

    void Process(List<SoundPath> inputs, List<SoundPath> outputs);
}

/// <summary>A 009 processor (IProcessor) seen as a block of 025's network.</summary>
public sealed class ProcessorPorts : SimulationSource
{
    public ProcessorPorts(IProcessor processor)
    {
        Processor = processor;
    }

    public IProcessor Processor { get; private set; }

    public IList<Output> Results
    {
        get { return Processor.Outputs; }
    }

    public IList<Output> Outputs
    {
        get { return Results; }
    }

    public IList<Input> Sources
    {
        get { return Processor.Inputs; }
    }

    public IList<SurfaceMaterial> Surfaces
    {
        get { return NetworkSignals.SurfacesOf(Sources); }
    }

    public void Process(List<SoundPath> inputs, List<SoundPath> outputs)
    {
        NetworkSignals.Process(Processor, inputs, outputs);
    }
}

internal static class NetworkSignals
{
    /// <summary>
    /// Runs the processor over the spectra: outputs are sized to its output count, each on the
    /// grid of the first input.
    /// </summary>
    public static void Process(IProcessor processor, List<SoundPath> inputs, List<SoundPath> outputs)
    {
        outputs.Clear();
        for (int i = 0; i < processor.Outputs.Count; i++)
        {
            outputs.Add(new SoundPath(inputs.Count > 0 ? inputs[0].Length : 0));
        }
        processor.ProcessSignals(inputs.Cast<ComplexSignal>().ToList(), outputs.Cast<ComplexSignal>().ToList());
    }

    private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Input, SurfaceMaterial> Keys =
        new System.Runtime.CompilerServices.ConditionalWeakTable<Input, SurfaceMaterial>();

    /// <summary>The key of each input: one SurfaceMaterial an input, kept for as long as the input lives.</summary>
    public static IList<SurfaceMaterial> SurfacesOf(IList<Input> inputs)
    {
        return inputs.Select(input => Keys.GetValue(input, i => new SurfaceMaterial(i.Name))).ToList().AsReadOnly();
    }

    public static IProcessor ProcessorOf(SimulationSource block)
    {
        ProcessorPorts ports = block as ProcessorPorts;
        return ports != null ? ports.Processor : block as IProcessor;
    }
}

/// <summary>Links an output of one block to an input of another (009's ConnectionHelper).</summary>
public static class Connector
{
    public static Connection Connect(SimulationSource source, Output output, SimulationSource target, Input input)
    {
        return ConnectionHelper.Connect(NetworkSignals.ProcessorOf(source), output, NetworkSignals.ProcessorOf(target), input);
    }

    public static bool Disconnect(Connection connection)
    {
        return ConnectionHelper.Disconnect(connection);
    }
}

/// <summary>
/// A block of 025's signal network that is saved with the model and reports its changes: its
/// processing block is Storage.
/// </summary>
public interface IDataObjectSource : IMatrixContainer
{
    SimulationSource Storage { get; }

    /// <summary>Raised when the block's data or structure changed.</summary>
    event Action StructureChanged;
}

/// <summary>
/// Base of 025's network blocks that wrap one of 009's observable processors (ChangeableDelay,
/// ChangeableGain, ChangeableFilter, ChangeableMatrix): the 009 object does the processing and is
/// saved below the block's key.
/// </summary>
public abstract class ObservableBlock<TInner> : IDataObjectSource where TInner : class, IObservableProcessor
{
    private const string InnerKey = "P";
    private readonly FrameInfo id = new FrameInfo();
    private TInner inner;

    static ObservableBlock()
    {
        TypeRegistrar.Initialize();
    }

    protected ObservableBlock(TInner inner)
    {
        Inner = inner;
    }

    public event Action Changed;

    public event Action StructureChanged;

    public FrameInfo Id
    {
        get { return id; }
    }

    public abstract string TypeName { get; }

    public string Name
    {
        get { return TypeName; }
    }

    public ModelVersion Version
    {
        get { return new ModelVersion(1, 0); }
    }

    public SimulationSource Storage
    {
        get { return new ProcessorPorts(inner.Processor); }
    }

    protected TInner Inner
    {
        get
        {
            return inner;
        }
        set
        {
            if (inner != null)
            {
                inner.Changed -= OnInnerChanged;
            }
            inner = value;
            if (inner != null)
            {
                inner.Changed += OnInnerChanged;
            }
        }
    }

    public virtual void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
    {
        Inner = (TInner)SerializationHelper.ReadObject(source.AsStore(), prefix + InnerKey, callback ?? new LoadCallback());
    }

    public virtual void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
    {
        SerializationHelper.WriteObject(inner, source.AsStore(), prefix + InnerKey, callback ?? new SaveCallback());
    }

    protected void OnChanged()
    {
        Action handler = Changed;
        if (handler != null)
        {
            handler();
        }
        Action structureHandler = StructureChanged;
        if (structureHandler != null)
        {
            structureHandler();
        }
    }

    private void OnInnerChanged()
    {
        OnChanged();
    }
}

/// <summary>A delay block of one channel (009's ChangeableDelay); Delay in ms.</summary>
public class MappingPoint : ObservableBlock<ChangeableDelay>
{
    public MappingPoint() : base(new ChangeableDelay())
    {
    }

    public override string TypeName
    {
        get { return "S4.Focus.Model.DelayBlock"; }
    }

    public double Delay
    {
        get { return Inner.Delay; }
        set { Inner.Delay = value; }
    }
}

/// <summary>A gain block of one channel (009's ChangeableGain); Gain is the linear factor.</summary>
public class SimulationOutput : ObservableBlock<ChangeableGain>
{
    public SimulationOutput() : base(new ChangeableGain())
    {
    }

    public override string TypeName
    {
        get { return "S4.Focus.Model.GainBlock"; }
    }

    public LowerBound Gain
    {
        get { return Inner.Gain; }
        set { Inner.Gain = value; }
    }
}

/// <summary>
/// The splitter at the network's input (009's ChangeableMatrix): one input fed to ChannelCount
/// outputs.
/// </summary>
public class InMatrixBlock : ObservableBlock<ChangeableMatrix>
{
    private InMatrixBlock() : base(null)
    {
    }

    public InMatrixBlock(int channelCount) : base(new ChangeableMatrix(channelCount))
    {
    }

    public override string TypeName
    {
        get { return "S4.Focus.Model.InMatrixBlock"; }
    }

    public int ChannelCount
    {
        get { return Inner.Width; }
        set { Inner.Width = value; }
    }

    internal static void Register()
    {
        FileStore.Register("S4.Focus.Model.InMatrixBlock", new ModelVersion(1, 0), () => new InMatrixBlock());
    }
}

/// <summary>The filter of one channel: its response (Filter) and its lasting id.</summary>
public class FilterSource
{
    private PathAttenuation filter;

    public FilterSource(PathAttenuation filter) : this(filter, IdGenerator.NewId())
    {
    }

    protected FilterSource(PathAttenuation filter, FrameInfo id)
    {
        this.filter = filter;
        Id = id;
    }

    public event Action Changed;

    public FrameInfo Id { get; private set; }

    public PathAttenuation Filter
    {
        get
        {
            return filter;
        }
        set
        {
            filter = value;
            Action handler = Changed;
            if (handler != null)
            {
                handler();
            }
        }
    }
}

/// <summary>A channel filter under an id given by the network (IdGenerator).</summary>
public class FilterWrapper : FilterSource
{
    public FilterWrapper(PathAttenuation filter, FrameInfo id) : base(filter, id)
    {
    }
}

/// <summary>The ids the network gives its filters.</summary>
public static class IdGenerator
{
    public static FrameInfo NewId()
    {
        return new FrameInfo();
    }
}

/// <summary>
/// A filter block of one channel (009's ChangeableFilter): the channel's FilterSource response is
/// the kernel its FilterProcessor multiplies with.
/// </summary>
public class FilterEntry : ObservableBlock<ChangeableFilter>
{
    private const string FilterKey = "F";
    private FilterSource source;

    private FilterEntry() : base(null)
    {
    }

    public FilterEntry(FilterSource source) : base(new ChangeableFilter(new FilterProcessor(source.Filter)))
    {
        Source = source;
    }

    public override string TypeName
    {
        get { return "S4.Focus.Model.FilterBlock"; }
    }

    public FilterSource Source
    {
        get
        {
            return source;
        }
        set
        {
            if (source != null)
            {
                source.Changed -= OnFilterChanged;
            }
            source = value;
            source.Changed += OnFilterChanged;
            OnFilterChanged();
        }
    }

    public override void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
    {
        base.Load(source, prefix, callback);
        Source = new FilterSource((PathAttenuation)FileStore.Load(source, prefix + FilterKey, callback));
    }

    public override void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
    {
        base.Save(source, prefix, callback);
        FileStore.Save(this.source.Filter, source, prefix + FilterKey, callback);
    }

    private void OnFilterChanged()
    {
        if (Inner != null && source.Filter != null)
        {
            Inner.Filter.Kernel = source.Filter;
        }
    }

    internal static void Register()
    {
        FileStore.Register("S4.Focus.Model.FilterBlock", new ModelVersion(1, 0), () => new FilterEntry());
    }
}

/// <summary>
/// The blocks of one kind, one a channel (009's ProcessorArray): block k reads input k and writes
/// output k.
/// </summary>
public interface MappingPointCollection<T> : IDataObjectSource, SimulationSource where T : class, IDataObjectSource
{
    int Count { get; }

    T this[int index] { get; set; }

    void Add(T item);

    void RemoveLast(int count);
}

/// <summary>Makes the block arrays of the network.</summary>
public interface IArrayFactory
{
    MappingPointCollection<T> Create<T>() where T : class, IDataObjectSource;
}

public class ArrayFactory : IArrayFactory
{
    public MappingPointCollection<T> Create<T>() where T : class, IDataObjectSource
    {
        return new FilterList<T>();
    }
}

/// <summary>
/// 025's block array: the blocks side by side, each with its own input and output (block k reads
/// input k and writes output k), saved as the list of its blocks. It is a 009 processor too, so
/// that 009's connections and solver run through it.
/// </summary>
public class FilterList<T> : MappingPointCollection<T>, IProcessor where T : class, IDataObjectSource
{
    private const string ItemsKey = "I";
    private static readonly Dictionary<Type, string> TypeNames = new Dictionary<Type, string>();
    private readonly FrameInfo id = new FrameInfo();
    private readonly List<T> items = new List<T>();
    private readonly List<Input> inputs = new List<Input>();
    private readonly List<Output> outputs = new List<Output>();

    public int Count
    {
        get { return items.Count; }
    }

    public T this[int index]
    {
        get
        {
            return items[index];
        }
        set
        {
            items[index].StructureChanged -= OnStructureChanged;
            items[index] = value;
            value.StructureChanged += OnStructureChanged;
            OnStructureChanged();
        }
    }

    public FrameInfo Id
    {
        get { return id; }
    }

    ObjectIdentity IIdentifiable.Id
    {
        get { return id; }
    }

    public string TypeName
    {
        get
        {
            string name;
            lock (TypeNames)
            {
                return TypeNames.TryGetValue(typeof(T), out name) ? name : "S4.Focus.Model.FilterList." + typeof(T).Name;
            }
        }
    }

    public ModelVersion Version
    {
        get { return new ModelVersion(1, 0); }
    }

    public SimulationSource Storage
    {
        get { return this; }
    }

    public IList<Output> Results
    {
        get { return outputs.AsReadOnly(); }
    }

    public IList<Input> Sources
    {
        get { return inputs.AsReadOnly(); }
    }

    public IList<Output> Outputs
    {
        get { return Results; }
    }

    IList<Input> IProcessor.Inputs
    {
        get { return Sources; }
    }

    public IList<SurfaceMaterial> Surfaces
    {
        get { return NetworkSignals.SurfacesOf(Sources); }
    }

    public event Action StructureChanged;

    public void Add(T item)
    {
        item.StructureChanged += OnStructureChanged;
        items.Add(item);
        inputs.Add(new Input("Input " + (inputs.Count + 1)));
        outputs.Add(new Output("Output " + (outputs.Count + 1)));
        OnStructureChanged();
    }

    /// <summary>Drops the last <paramref name="count"/> blocks with their ports and links.</summary>
    public void RemoveLast(int count)
    {
        for (int i = 0; i < count && items.Count > 0; i++)
        {
            int last = items.Count - 1;
            ConnectionHelper.Disconnect(inputs[last].Connection);
            ConnectionHelper.Disconnect(outputs[last].Connection);
            items[last].StructureChanged -= OnStructureChanged;
            items.RemoveAt(last);
            inputs.RemoveAt(last);
            outputs.RemoveAt(last);
        }
        if (count > 0)
        {
            OnStructureChanged();
        }
    }

    private void OnStructureChanged()
    {
        Action handler = StructureChanged;
        if (handler != null)
        {
            handler();
        }
    }

    public void Process(List<SoundPath> inputSignals, List<SoundPath> outputSignals)
    {
        outputSignals.Clear();
        for (int i = 0; i < items.Count; i++)
        {
            outputSignals.Add(new SoundPath(inputSignals[i].Length));
        }
        ((IProcessor)this).ProcessSignals(inputSignals.Cast<ComplexSignal>().ToList(), outputSignals.Cast<ComplexSignal>().ToList());
    }

    bool IProcessor.ProcessSignals(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals)
    {
        if (inputSignals.Count != items.Count || outputSignals.Count != items.Count)
        {
            return false;
        }
        bool done = true;
        for (int i = 0; i < items.Count; i++)
        {
            done &= BlockOf(i).ProcessSignals(new List<ComplexSignal> { inputSignals[i] }, new List<ComplexSignal> { outputSignals[i] });
        }
        return done;
    }

    bool IProcessor.ProcessSignals(IList<VectorSignal> inputSignals, IList<VectorSignal> outputSignals)
    {
        if (inputSignals.Count != items.Count || outputSignals.Count != items.Count)
        {
            return false;
        }
        bool done = true;
        for (int i = 0; i < items.Count; i++)
        {
            done &= BlockOf(i).ProcessSignals(new List<VectorSignal> { inputSignals[i] }, new List<VectorSignal> { outputSignals[i] });
        }
        return done;
    }

    Metric IProcessor.TryComputeLimit(Input signalInput, ComplexSignal signalVector, out bool equal)
    {
        int index = inputs.IndexOf(signalInput);
        if (index < 0)
        {
            equal = false;
            return new Metric(double.MaxValue);
        }
        IProcessor block = BlockOf(index);
        return block.TryComputeLimit(block.Inputs[0], signalVector, out equal);
    }

    public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
    {
        List<T> loaded = new List<T>();
        FileStore.Load(loaded, source, prefix + ItemsKey, callback);
        RemoveLast(items.Count);
        foreach (T item in loaded)
        {
            Add(item);
        }
    }

    public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
    {
        FileStore.Save(items, source, prefix + ItemsKey, callback);
    }

    void IStateful.Load(IPropertyStore store, StoreKey key, LoadContext context)
    {
        Load(StoreSource.Of(store), new KeyPrefix(key), context as LoadCallback);
    }

    void ISaveable.Save(IPropertyStore store, StoreKey key, SaveContext context)
    {
        Save(StoreSource.Of(store), new KeyPrefix(key), context as SaveCallback);
    }

    /// <summary>Registers the array of blocks whose type id is <paramref name="itemTypeName"/>.</summary>
    public static void Register(string itemTypeName)
    {
        DspTypes.Register();
        string name = "S4.Focus.Model.FilterList." + itemTypeName;
        lock (TypeNames)
        {
            TypeNames[typeof(T)] = name;
        }
        FileStore.Register(name, new ModelVersion(1, 0), () => new FilterList<T>());
    }

    private IProcessor BlockOf(int index)
    {
        return NetworkSignals.ProcessorOf(items[index].Storage);
    }
}

/// <summary>A property store seen as an IDataSource (for 025 objects saved through 009's calls).</summary>
internal sealed class StoreSource : PropertyStoreView, IDataSource
{
    private StoreSource(IPropertyStore store) : base(store)
    {
    }

    public static IDataSource Of(IPropertyStore store)
    {
        return store as IDataSource ?? new StoreSource(store);
    }
}

/// <summary>Forwards every entry to another property store.</summary>
internal class PropertyStoreView : IPropertyStore
{
    private readonly IPropertyStore store;

    public PropertyStoreView(IPropertyStore store)
    {
        this.store = store;
    }

    public bool Contains(StoreKey key)
    {
        return store.Contains(key);
    }

    public void Write<T>(StoreKey key, T value)
    {
        store.Write(key, value);
    }

    public void Read<T>(StoreKey key, ref T value, T defaultValue)
    {
        store.Read(key, ref value, defaultValue);
    }

    public void Read<T>(StoreKey key, ICollection<T> target, ICollection<T> defaultValue)
    {
        store.Read(key, target, defaultValue);
    }
}

/// <summary>
/// The routing matrix of a sound source's inputs to its channels (009's MatrixMxNProcessor): an
/// input feeds any number of outputs, an output is fed by one input.
/// </summary>
public class MatrixData : MatrixMxNProcessor, SimulationSource, IMatrixContainer
{
    private const string TypeId = "S4.Focus.Model.MatrixData";
    private static readonly ModelVersion CurrentVersion = new ModelVersion(1, 0);
    private MatrixData() : base(0, 0)
    {
    }

    public MatrixData(int inputs, int outputs) : base(inputs, outputs)
    {
    }

    public IList<Output> Results
    {
        get { return Outputs; }
    }

    public IList<Input> Sources
    {
        get { return Inputs; }
    }

    public IList<SurfaceMaterial> Surfaces
    {
        get { return NetworkSignals.SurfacesOf(Inputs); }
    }

    FrameInfo IKeyed.Id
    {
        get { return Id; }
    }

    string IPersistable.TypeName
    {
        get { return TypeId; }
    }

    ModelVersion IContainer2.Version
    {
        get { return CurrentVersion; }
    }

    public void Resize(int inputs)
    {
        SetInputCount(inputs);
    }

    public void Resize(int inputs, int outputs)
    {
        SetSize(inputs, outputs);
    }

    public void ResizeOutputs(int outputs)
    {
        SetOutputCount(outputs);
    }

    public void Connect(int input, int output)
    {
        ConnectByIndex(input, output);
    }

    public void Disconnect(int output)
    {
        DisconnectOutput(output);
    }

    /// <summary>
    /// The smallest level change (dB) the matrix gives <paramref name="path"/> on the way from
    /// the channel <paramref name="material"/>: a routing matrix passes levels unchanged, so it is
    /// 0 dB for one of its channels; <paramref name="found"/> tells whether it is one.
    /// </summary>
    public SimulationResult Locate(SurfaceMaterial material, SoundPath path, out bool found)
    {
        found = Surfaces.Contains(material);
        return new SimulationResult(found ? 0d : double.MaxValue);
    }

    /// <summary>The outputs that input <paramref name="input"/> feeds.</summary>
    public ICollection<int> GetLinks(int input)
    {
        return GetOutputIndices(input);
    }

    public void Process(List<SoundPath> inputs, List<SoundPath> outputs)
    {
        NetworkSignals.Process(this, inputs, outputs);
    }

    void IPersistable.Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
    {
        Deserialize(source.AsStore(), prefix, callback ?? new LoadCallback());
    }

    void IMatrixContainer.Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
    {
        Serialize(source.AsStore(), prefix, callback ?? new SaveCallback());
    }

    internal static void Register()
    {
        FileStore.Register(TypeId, CurrentVersion, () => new MatrixData());
    }
}

/// <summary>Registers the network's saved types for loading (once).</summary>
internal static class DspTypes
{
    private static bool registered;

    public static void Register()
    {
        if (registered)
        {
            return;
        }
        registered = true;
        TypeRegistrar.Initialize();
        FileStore.Register(new MappingPoint().TypeName, new ModelVersion(1, 0), () => new MappingPoint());
        FileStore.Register(new SimulationOutput().TypeName, new ModelVersion(1, 0), () => new SimulationOutput());
        FilterEntry.Register();
        InMatrixBlock.Register();
        MatrixData.Register();
        Spectrum.Register();
        PathAttenuation.Register();
        FilterCache.Register();
    }
}
