/*
 * Passes one complex or vector signal through a fixed transfer function. Each ProcessSignals
 * overload copies its single input into its single output and multiplies it by the stored
 * TransferFunctionData, under one lock. An instance is either built with the data directly, or
 * created empty by the registered factory and then filled by Deserialize. Deserialize reads the
 * slot lists and the transfer function from the same prefixed keys that Serialize writes.
 */
using System;
using System.Collections.Generic;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

public class ContinuousFilterProcessor : IProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
    /// <summary>
    /// Multiplier applied to every signal. It is null after the private constructor until
    /// Deserialize sets it.
    /// </summary>
    private TransferFunctionData impulse;
    private List<Output> outputSlots;
    private List<Input> inputSlots;
    /// <summary>
    /// Keeps the two ProcessSignals overloads and TryComputeLimit from running at the same time;
    /// Serialize and Deserialize do not take it.
    /// </summary>
    private readonly Object locker = new Object();
    private readonly Identifier id = new Identifier();
    private const string className = "BRASATRA.SignalNetwork.SignalProcessors.ContinuousFilter";
    private const string outSlotTag = "O";
    private const string inSlotTag = "I";
    private const string localUniqueFilterTag = "TF";

    /// <summary>
    /// Used only by VoidConstructor for the factory path; slot lists and impulse stay null, so
    /// Deserialize must run before the slots or processing are used.
    /// </summary>
    private ContinuousFilterProcessor()
    {

    }

    public ContinuousFilterProcessor(TransferFunctionData imp)
    {
        impulse = imp;
        outputSlots = new List<Output> { new Output("Filter Output") };
        inputSlots = new List<Input> { new Input("Filter Input") };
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
        lock (locker)
        {
            // Exactly one input and one output are required; any other count returns false without
            // touching outputs.
            if (inputs.Count != 1)
                return false;

            if (outputs.Count != 1)
                return false;

            // Copying first means the product lands in outputs[0] rather than in the caller's
            // input.
            outputs[0].CopyFrom(inputs[0]);
            outputs[0].MultiplyWith(impulse);

            return true;
        }
    }

    public bool ProcessSignals(IList<VectorSignal> inputs, IList<VectorSignal> outputs)
    {
        lock (locker)
        {
            if (inputs.Count != 1 || outputs.Count != 1)
                return false;

            outputs[0].CopyFrom(inputs[0]);
            outputs[0].MultiplyWith(impulse);

            return true;
        }
    }

    public Metric TryComputeLimit(Input input, ComplexSignal dir, out bool valid)
    {
        lock (locker)
        {
            // Reports no limit whatever input or direction is passed: valid is false and the
            // metric is positive infinity.
            valid = false;
            return new Metric(double.PositiveInfinity);
        }
    }

    /// <summary>
    /// Replaces both slot lists with those stored under prefix+"O" and prefix+"I", then reads the
    /// transfer function from prefix+"TF"; these keys must match Serialize.
    /// </summary>
    public void Deserialize(Archive archive, KeyPrefix prefix, ReadContext context)
    {
        outputSlots = new List<Output>();
        SerializationHelper.ReadAll(outputSlots, archive, prefix + outSlotTag, context);

        inputSlots = new List<Input>();
        SerializationHelper.ReadAll(inputSlots, archive, prefix + inSlotTag, context);

        impulse = (TransferFunctionData)SerializationHelper.Read(archive, prefix + localUniqueFilterTag, context);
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
        SerializationHelper.Write(impulse, archive, prefix + localUniqueFilterTag, context);
    }

    internal static void RegisterType()
    {
        // Registers the class name and version 1.0 with a factory that builds an empty instance
        // for Deserialize to fill.
        SerializationHelper.RegisterFactory(className, ver, new ProcessorFactory(VoidConstructor));
    }

    private static IComponent VoidConstructor()
    {
        return new ContinuousFilterProcessor();
    }
}
