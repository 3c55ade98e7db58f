/*
 * Scales a signal by a constant gain held as a LowerBound. The complex overload copies its first
 * input to its first output and multiplies by the coefficient's Value. The vector overload copies
 * the input, then rebuilds each interval sample with a scaled lower bound and the original upper
 * bound. No counts are checked and no lock is taken. The coefficient and the slot lists are saved
 * and loaded under prefixed keys, with a gain of 1.0 used when the gain key is absent.
 */
using System;
using System.Collections.Generic;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

class GainProcessor : IProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
    /// <summary>
    /// Gain factor; only its Value is used during processing.
    /// </summary>
    private LowerBound coefficient;
    private List<Output> outputSlots;
    private List<Input> inputSlots;
    private const string className = "BRASATRA.SignalNetwork.SignalProcessors.Gain";
    private const string outSlotTag = "O";
    private const string inSlotTag = "I";
    private const string localUniqueFilterTag = "G";
    private readonly Identifier id = new Identifier();

    public event Action Changed;

    private GainProcessor()
    {
    }

    public GainProcessor(LowerBound coeff)
    {
        coefficient = coeff;
        outputSlots = new List<Output> { new Output("Gain Output") };
        inputSlots = new List<Input> { new Input("Gain Input") };
    }

    /// <summary>
    /// A plain replacement; the next ProcessSignals call uses the new value.
    /// </summary>
    public LowerBound Gain
    {
        get { return coefficient;  }
        set { coefficient = value; }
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

    public bool ProcessSignals(IList<ComplexSignal> inputs, IList<ComplexSignal> outputs)
    {
        // Only the first entry of each list is read or written; an empty list throws at the index.
        outputs[0].CopyFrom(inputs[0]);
        outputs[0].MultiplyWith(coefficient.Value);

        return true;
    }

    public bool ProcessSignals(IList<VectorSignal> inputs, IList<VectorSignal> outputs)
    {
        // The magnitude is scaled by the coefficient's Value; the phase passes unchanged.
        outputs[0].CopyFrom(inputs[0]);
        for (int i = 0; i < outputs[0].NumSamples; i++)
            outputs[0][i] = new IntervalSample(new LowerBound(outputs[0][i].Lower.Value * coefficient.Value), outputs[0][i].Upper);

        return true;
    }

    /// <summary>
    /// Reports no limit: valid is false and the metric is positive infinity.
    /// </summary>
    public Metric TryComputeLimit(Input input, ComplexSignal dir, out bool valid)
    {
        valid = false;
        return new Metric(double.PositiveInfinity);
    }

    public void Deserialize(Archive archive, KeyPrefix prefix, ReadContext context)
    {
        outputSlots = new List<Output>();
        SerializationHelper.ReadAll(outputSlots, archive, prefix + outSlotTag, context);

        inputSlots = new List<Input>();
        SerializationHelper.ReadAll(inputSlots, archive, prefix + inSlotTag, context);

        // A missing gain key leaves the processor at unity gain, new LowerBound(1.0).
        archive.Read<LowerBound>(prefix + localUniqueFilterTag, ref coefficient, new LowerBound(1.0));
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
    public string TypeName
    {
        get { return className; }
    }

    public VersionInfo Version
    {
        get { return ver; }
    }

    public void Serialize(Archive archive, KeyPrefix prefix, WriteContext context)
    {
        SerializationHelper.WriteAll(outputSlots, archive, prefix + outSlotTag, context);
        SerializationHelper.WriteAll(inputSlots, archive, prefix + inSlotTag, context);

        archive.Write<LowerBound>(prefix + localUniqueFilterTag, coefficient);
    }

    internal static void RegisterType()
    {
        SerializationHelper.RegisterFactory(className, ver, new ProcessorFactory(VoidConstructor));
    }

    private static IComponent VoidConstructor()
    {
        return new GainProcessor();
    }
}
