/*
 * Runs a list of observable processors side by side, with one input slot and one output slot per
 * processor, and presents the whole list as a single processor. ProcessSignals passes the k-th
 * input and output to the k-th processor through reused one-element lists. The same lock guards
 * processing, Add, the indexer and RemoveAt. The array subscribes to each member's Changed event
 * and relays it, along with its own membership changes, to its own subscribers after the lock is
 * released. Before a closed type's factory exists, that type must be named once through the static
 * Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

public class ProcessorArray<T> : IProcessorCollection<T>, IObservableProcessor, IComponent, IDescribable, IConfigurable, IStorable, IProcessor
    where T : class, IObservableProcessor
{
    /// <summary>
    /// Kept aligned by index with inputSlots and outputSlots: entry k of each list belongs
    /// together.
    /// </summary>
    private List<T> processors = new List<T>();
    private readonly object locker = new object();
    private List<Input> inputSlots = new List<Input>();
    private List<Output> outputSlots = new List<Output>();
    private readonly Identifier id = new Identifier();

    /// <summary>
    /// Handlers of this array's Changed event. Each member's Changed reaches them through
    /// NetworkObjectChangedHelper.
    /// </summary>
    private Action relayedAction;

    public int Count
    {
        get
        {
            lock (locker)
            {
                return processors.Count;
            }
        }
    }

    /// <summary>
    /// Subscribes first, then appends the processor and a numbered slot pair; for example, the
    /// third Add creates "Input 3" and "Output 3". Changed fires after the lock is released.
    /// </summary>
    public void Add(T dp)
    {
        lock (locker)
        {
            dp.Changed += NetworkObjectChangedHelper;
            processors.Add(dp);
            inputSlots.Add(new Input("Input " + (inputSlots.Count + 1)));
            outputSlots.Add(new Output("Output " + (outputSlots.Count + 1)));
        }
        NetworkObjectChangedHelper();
    }

    public T this[int i]
    {
        get
        {
            lock (locker)
            {
                return processors[i];
            }
        }
        // An index at or beyond Count is ignored. The handler moves from the old processor to the
        // new one, and assigning the same instance raises nothing.
        set
        {
            bool raise = false;
            lock(locker)
            { 
                if (i >= processors.Count)
                    return;

                if (processors[i] != value)
                {
                    processors[i].Changed -= (NetworkObjectChangedHelper);
                    processors[i] = value;
                    processors[i].Changed += NetworkObjectChangedHelper;
                    raise = true;
                }
            }
            if (raise)
                NetworkObjectChangedHelper();
        }
    }

    /// <summary>
    /// Counts i down, and each pass disconnects and drops the last slot pair and unhooks and
    /// removes the last processor. Example: with 5 processors, RemoveAt(2) leaves the first 3; zero
    /// or negative i removes nothing.
    /// </summary>
    public void RemoveAt(int i)
    {
        bool raise = false;
        lock(locker)
        { 
            while (i-- > 0 && processors.Count > 0)
            {
                int ii = inputSlots.Count - 1;
                ConnectionHelper.Disconnect(inputSlots[ii].Connection);
                ConnectionHelper.Disconnect(outputSlots[ii].Connection);
                inputSlots.RemoveAt(ii);
                outputSlots.RemoveAt(ii);
                processors[ii].Changed -= NetworkObjectChangedHelper;
                processors.RemoveAt(ii);
                raise = true;
            }
        }
        if (raise)
            NetworkObjectChangedHelper();
    }
    private void NetworkObjectChangedHelper()
    {
        OnNetworkObjectChanged();
    }
    public IList<Output> Outputs
    {
        get
        {
            lock (locker)
            {
                return outputSlots.AsReadOnly();
            }
        }
    }

    public IList<Input> Inputs
    {
        get
        {
            lock (locker)
            {
                return inputSlots.AsReadOnly();
            }
        }
    }

    public bool ProcessSignals(IList<ComplexSignal> inputs, IList<ComplexSignal> outputs)
    {
        lock (locker)
        {
            // The input count must equal the processor count. The outputs list is then grown or
            // trimmed to match, so when counts differ it must accept Add and RemoveAt. A new
            // output takes its size from the input at the same index.
            if (inputs.Count != processors.Count)
                return false;

            // add outputs if there are too few
            while (outputs.Count < processors.Count)
                outputs.Add(new ComplexSignal(inputs[outputs.Count].NumSamples));

            // remove outputs if there are too many
            while (outputs.Count > processors.Count)
                outputs.RemoveAt(outputs.Count - 1);

            // process in/outputs one by one
            List<ComplexSignal> i = new List<ComplexSignal> { null };
            List<ComplexSignal> o = new List<ComplexSignal> { null };
            for (int k = 0; k < processors.Count; k++)
            {
                i[0] = inputs[k];
                o[0] = outputs[k];
                // Members' return values are ignored; the array returns true once the input count
                // has matched.
                processors[k].Processor.ProcessSignals(i, o);
            }
        }
        return true;
    }

    public bool ProcessSignals(IList<VectorSignal> inputs, IList<VectorSignal> outputs)
    {
        lock (locker)
        {
            // Polar signals cannot be made without a grid, so both counts must equal the
            // processor count.
            if (inputs.Count != processors.Count || outputs.Count != processors.Count)
                return false;

            List<VectorSignal> i = new List<VectorSignal> { null };
            List<VectorSignal> o = new List<VectorSignal> { null };
            for (int k = 0; k < processors.Count; k++)
            {
                i[0] = inputs[k];
                o[0] = outputs[k];
                processors[k].Processor.ProcessSignals(i, o);
            }
        }
        return true;
    }

    public Metric TryComputeLimit(Input input, ComplexSignal dir, out bool valid)
    {
       lock (locker)
       {
            // Maps one of the array's input slots to its processor by position and asks that
            // processor about its own first input. An unknown slot gives valid false and a metric
            // of 0.
            if(inputSlots.Contains(input))
            {
                int i = inputSlots.IndexOf(input);
                return processors[i].Processor.TryComputeLimit(processors[i].Processor.Inputs.First(), dir, out valid);
            }
            else
            {
                valid = false;
                return new Metric(0);
            }
        }
    }

    public event Action Changed
    {
        add
        {
            if (relayedAction == null)
                relayedAction = value;
            else
                relayedAction += value;
        }
        remove
        {
            if(relayedAction != null)
                relayedAction -= value;
        }
    }


    public IProcessor Processor
    {
        get
        {
            return this;
        }
    }

    private void OnNetworkObjectChanged()
    {
        Action handler = relayedAction;
        if (handler != null)
            handler();
    }

    /// <summary>
    /// Rebuilds all three lists from the store and subscribes to every loaded processor. The stored
    /// counts are used as found.
    /// </summary>
    public void Deserialize(Archive archive, KeyPrefix prefix, ReadContext context)
    {
        outputSlots = new List<Output>();

        SerializationHelper.ReadAll(outputSlots, archive, prefix + "O", context);

        inputSlots = new List<Input>();
        SerializationHelper.ReadAll(inputSlots, archive, prefix + "I", context);

        processors = new List<T>();
        SerializationHelper.ReadAll(processors, archive, prefix + "P", context);

        foreach (T proc in processors)
            proc.Changed += NetworkObjectChangedHelper;
    }

    void IStateful.Load(Archive store, StoreKey key, ReadContext context) => Deserialize(store, new KeyPrefix(key), context);
    void ISaveable.Save(Archive store, StoreKey key, WriteContext context) => Serialize(store, new KeyPrefix(key), context);

    Identifier IIdentifiable.Id => Identifier;

    public Identifier Identifier
    {
        get
        {
            return id;
        }
    }

    public string TypeName
    {
        get { return (fullName); }
    }

    public VersionInfo Version
    {
        get { return version; }
    }

    public void Serialize(Archive archive, KeyPrefix prefix, WriteContext context)
    {
        SerializationHelper.WriteAll(outputSlots, archive, prefix + "O", context);
        SerializationHelper.WriteAll(inputSlots, archive, prefix + "I", context);
        SerializationHelper.WriteAll(processors, archive, prefix + "P", context);
    }

    /// <summary>
    /// Each closed generic type has its own copy, since static fields are not shared across T. It
    /// stays null, and so does TypeName, until Add(string) runs.
    /// </summary>
    private static string fullName = null;

    /// <summary>
    /// The name becomes the class name followed by the type name in angle brackets. Calling again
    /// with the same name registers the factory again; a different name throws.
    /// </summary>
    public static void Add(string typeName)
    {
        if (fullName == null)
            fullName = className + "<" + typeName + ">";
        else if (fullName != className + "<" + typeName + ">")
            throw new Exception("Generic type was initialized previously with differen name: " + fullName);

        // register the factory
        SerializationHelper.RegisterFactory(fullName, version, new ProcessorFactory(CreateInstance));
    }

    private static IComponent CreateInstance()
    {
        return new ProcessorArray<T>();
    }

    private static readonly string className = "BRASATRA.SignalNetwork.Simulation.DataFlow.ProcessorArray";
    private static readonly VersionInfo version = new VersionInfo(1, 0);
}
