/*
 * Delays a signal by a fixed time in the frequency domain. The complex overload copies its first
 * input into its first output and multiplies each sample by the phase factor exp(-j·2π·f·delay),
 * where f is that sample's base frequency. The vector overload builds interval samples that keep
 * the input's lower bound and shift its upper bound by the same angle. Neither overload checks
 * signal counts or takes a lock. The delay and the slot lists are saved and loaded under prefixed
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

public class DelayProcessor : IProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
    /// <summary>
    /// Multiplied by each base frequency to form the phase shift. Deserialize sets it to 0 when the
    /// key is absent.
    /// </summary>
    private double delay;
    private List<Output> outputSlots;
    private List<Input> inputSlots;
    private const string className = "BRASATRA.SignalNetwork.SignalProcessors.Delay";
    private const string outSlotTag = "O";
    private const string inSlotTag = "I";
    private const string localUniqueDelayTag = "D";
    private readonly Identifier id = new Identifier();

    public event Action Changed;

    private DelayProcessor()
    {

    }

    public DelayProcessor(double del)
    {
        delay = del;
        outputSlots = new List<Output> { new Output("Delay Output") };
        inputSlots = new List<Input> { new Input("Delay Input") };
    }

    public double Delay
    {
        get
        {
            return delay;
        }
        set
        {
            delay = value;
        }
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
    /// Only inputs[0] and outputs[0] are used; an empty list throws at the index instead of
    /// returning false.
    /// </summary>
    public bool ProcessSignals(IList<ComplexSignal> inputs, IList<ComplexSignal> outputs)
    {
        outputs[0].CopyFrom(inputs[0]);
        for (int i = 0; i < outputs[0].NumSamples; i++)
        {
            double baseFreq = outputs[0].BaseFrequencies[i];
            // Example: baseFreq = 250 and delay = 0.001 give an angle of -π/2, so the sample is
            // multiplied by -j, a quarter-cycle lag with the magnitude unchanged.
            outputs[0][i] *= Complex.Exp(new Complex(0, -2.0 * Math.PI * baseFreq * delay));
        }

        return true;
    }

    public bool ProcessSignals(IList<VectorSignal> inputs, IList<VectorSignal> outputs)
    {
        // outputs[0] is written by index with no CopyFrom first, so it must already have a slot
        // for every input sample.
        for (int i = 0; i < inputs[0].NumSamples; i++)
        {
            double baseFreq = inputs[0].BaseFrequencies[i];
            // The magnitude (lower bound) is kept, and the phase (upper bound) loses 2π·f·delay, as
            // in the complex path. For example, f = 100 and delay = 0.005 subtracts about 3.142.
            IntervalSample pt = new IntervalSample(inputs[0][i].Lower, new UpperBound(inputs[0][i].Upper.Value - 2.0 * Math.PI * baseFreq * delay));
            outputs[0][i] = pt;
        }
        return true;
    }

    /// <summary>
    /// Reports no limit for every input: valid is false and the metric is positive infinity.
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

        // A missing delay key leaves delay at the supplied default of 0d.
        archive.ReadDouble(prefix + localUniqueDelayTag, ref delay, 0d);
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

        archive.WriteDouble(prefix + localUniqueDelayTag, delay);
    }

    internal static void RegisterType()
    {
        SerializationHelper.RegisterFactory(className, ver, new ProcessorFactory(VoidConstructor));
    }

    private static IComponent VoidConstructor()
    {
        return new DelayProcessor();
    }
}
