/*
 * Applies a filter kernel that is held in two forms, a SampledSignal and a FilterSpec. Complex
 * signals are multiplied by the sampled form and vector signals by the FilterSpec form. If the
 * needed form is missing, it is derived from the other on first use and kept, so both fields can
 * end up set and both are serialized. Setting either form through Kernel or
 * FilterDefinitionUniform clears the other and raises Changed. State changes and processing share
 * the SyncRoot lock, which subclasses can reach. Deserialize accepts a store holding either form
 * and fails only when neither loads.
 */
using System;
using System.Collections.Generic;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

public class FilterProcessor : IFilterProcessor, IProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
    /// <summary>
    /// Sampled form of the kernel. It is null when only filterU was supplied, until a cast from
    /// filterU fills it.
    /// </summary>
    private SampledSignal filter;
    /// <summary>
    /// FilterSpec form of the kernel. It is null when only filter was supplied, until the vector
    /// path converts filter with ToUniform.
    /// </summary>
    private FilterSpec filterU;
    private List<Output> outputSlots;
    private List<Input> inputSlots;
    public event Action Changed;
    private readonly Object locker = new Object();
    private readonly Identifier id = new Identifier();

    /// <summary>
    /// Gives subclasses the same lock, so overriding members can synchronize with this class.
    /// </summary>
    protected Object SyncRoot
    {
        get
        {
            return locker;
        }
    }
    private const string className = "BRASATRA.SignalNetwork.SignalProcessors.Filter";
    private const string outSlotTag = "O";
    private const string inSlotTag = "I";
    private const string localUniqueFilterTag = "TF";
    private const string localUniqueUniformFilterTag = "TFU";

    /// <summary>
    /// Protected so that subclasses and the factory can create an instance with null fields for
    /// Deserialize to fill.
    /// </summary>
    protected FilterProcessor()
    {

    }

    public FilterProcessor(SampledSignal dt)
    {
        filter = dt;
        outputSlots = new List<Output> { new Output("Filter Output") };
        inputSlots = new List<Input> { new Input("Filter Input") };
    }

    public FilterProcessor(FilterSpec dt)
    {
        filterU = dt;
        outputSlots = new List<Output> { new Output("Filter Output") };
        inputSlots = new List<Input> { new Input("Filter Input") };
    }

    public void ApplyFilterTo(SampledSignal dt)
    {
        lock (SyncRoot)
        {
            // Falls back to casting filterU, so one of the two forms must be set before this call.
            if (filter == null)
                filter = (SampledSignal)filterU;
            dt.OwnedBy(filter);
        }
    }

    /// <summary>
    /// The setter stores the kernel and drops filterU under the lock, then raises Changed after
    /// leaving it, so handlers never run while SyncRoot is held. The getter fills filter from
    /// filterU without locking and returns a new SampledSignal built from filter, not the field
    /// itself.
    /// </summary>
    public virtual SampledSignal Kernel
    {
        set
        {
            lock (SyncRoot)
            {
                filter = value;
                filterU = null;
            }
            InitFilter();
        }
        get
        {
            if (filter == null)
            {
                filter = (SampledSignal)filterU;
            }
            return new SampledSignal(filter);
        }
    }

    public FilterSpec FilterDefinitionUniform
    {
        set
        {
            lock (SyncRoot)
            {
                filterU = value;
                filter = null;
            }
            InitFilter();
        }
    }

    private void InitFilter()
    {
        Changed?.Invoke();
    }

    public IList<Output> Outputs
    {
        get
        {
            return outputSlots.AsReadOnly();
        }
    }

    public IList<Input> Inputs
    {
        get
        {
            return inputSlots.AsReadOnly();
        }
    }

    /// <summary>
    /// Requires exactly one input and one output, otherwise returns false. It is virtual so
    /// subclasses can replace the complex path.
    /// </summary>
    public virtual bool ProcessSignals(IList<ComplexSignal> inputs, IList<ComplexSignal> outputs)
    {
        lock (SyncRoot)
        {
            if (inputs.Count != 1)
                return false;

            if (outputs.Count != 1)
                return false;

            if (filter == null)
                filter = (SampledSignal)filterU;

            outputs[0].CopyFrom(inputs[0]);
            outputs[0].MultiplyWith(filter);

            return true;
        }
    }

    public bool ProcessSignals(IList<VectorSignal> inputs, IList<VectorSignal> outputs)
    {
        lock (SyncRoot)
        {
            if (inputs.Count != 1)
                return false;

            if (outputs.Count != 1)
                return false;

            // Converts the sampled kernel once and caches it in filterU. Any positive t_res throws
            // before filterU is set, so a later call tries the conversion again.
            if (filterU == null)
            {
                double t_res;
                FilterSpec uniform = filter.ToUniform(out t_res);
                if (t_res > 0)
                    throw new Exception("Filter was initialized with wrapped spectrum. Unwraping not possible due to low resolution. If you still want to use the filter with unwrapped signals either increase resolution of the TF or initialize the filter with an unwrapped tf! (Then you can control the unwrapping error yourself. This class defaults to zero error tolerance!)");
                filterU = uniform;
            }

            outputs[0].CopyFrom(inputs[0]);
            outputs[0].MultiplyWith(filterU);

            return true;
        }
    }

    public Metric TryComputeLimit(Input input, ComplexSignal dir, out bool valid)
    {
        lock (SyncRoot)
        {
            valid = false;
            return new Metric(double.PositiveInfinity);
        }
    }

    public virtual void Deserialize(Archive archive, KeyPrefix prefix, ReadContext context)
    {
        outputSlots = new List<Output>();
        SerializationHelper.ReadAll(outputSlots, archive, prefix + outSlotTag, context);

        inputSlots = new List<Input>();
        SerializationHelper.ReadAll(inputSlots, archive, prefix + inSlotTag, context);

        // Both forms are cleared first and a failed read of either is swallowed, so a store
        // holding only one form still loads. The method throws only when neither form loads.
        filter = null;
        filterU = null;
        try
        {
            filter = (SampledSignal)SerializationHelper.Read(archive, prefix + localUniqueFilterTag, context);
        }
        catch { }

        try
        {
            filterU = (FilterSpec)SerializationHelper.Read(archive, prefix + localUniqueUniformFilterTag, context);
        }
        catch { }

        if (filter == null && filterU == null)
            throw new Exception("failed to load filter!");
    }

    void IStateful.Load(Archive store, StoreKey key, ReadContext context) => Deserialize(store, new KeyPrefix(key), context);
    void ISaveable.Save(Archive store, StoreKey key, WriteContext context) => Serialize(store, new KeyPrefix(key), context);

    public Identifier Id
    {
        get
        {
            return id;
        }
    }

    private static readonly VersionInfo ver = new VersionInfo(1, 0);
    public virtual string TypeName
    {
        get { return className; }
    }

    public virtual VersionInfo Version
    {
        get { return ver; }
    }


    public virtual void Serialize(Archive archive, KeyPrefix prefix, WriteContext context)
    {
        SerializationHelper.WriteAll(outputSlots, archive, prefix + outSlotTag, context);
        SerializationHelper.WriteAll(inputSlots, archive, prefix + inSlotTag, context);
        // Writes only the forms that are set, under "TF" and "TFU"; Deserialize reads each key on
        // its own.
        if (filter != null)
            SerializationHelper.Write(filter, archive, prefix + localUniqueFilterTag, context);
        if (filterU != null)
            SerializationHelper.Write(filterU, archive, prefix + localUniqueUniformFilterTag, context);
    }

    internal static void RegisterType()
    {
        SerializationHelper.RegisterFactory(className, ver, new ProcessorFactory(VoidConstructor));
    }

    private static IComponent VoidConstructor()
    {
        return new FilterProcessor();
    }
}
