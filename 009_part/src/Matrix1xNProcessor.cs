/*
 * Fans one input out to a configurable number of outputs: both ProcessSignals overloads copy the
 * single source vector into every destination. One lock guards the port lists during resizing,
 * reading and processing. An instance made by the registered factory has null port lists until
 * Deserialize fills them, and Serialize writes the same keys back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

public class Matrix1xNProcessor : IProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
    private List<Output> outputSignals;
    private List<Input> inputSignals;
    /// <summary>
    /// Serves both as TypeName and as the registration key passed to SerializationHelper with the
    /// version.
    /// </summary>
    private const string Category = "BRASATRA.SignalNetwork.SignalProcessors.Matrix1xN";
    private const string OutputMoniker = "O";
    private const string InputMoniker = "I";
    private readonly object thisLock = new object();
    private readonly Identifier idField = new Identifier();

    #region Constructors

    //For deserialization
    private Matrix1xNProcessor()
    {
    }

    /// <summary>
    /// Outputs are numbered from zero, so 3 gives Out 0, Out 1 and Out 2, while zero or a negative
    /// count gives none; there is always exactly one input, named In.
    /// </summary>
    public Matrix1xNProcessor(int outputs)
    {
        this.outputSignals = new List<Output>();
        for (int i = 0; i < outputs; i++)
        {
            outputSignals.Add(new Output("Out " + i));
        }

        inputSignals = new List<Input>();
        inputSignals.Add(new Input("In"));
    }
    #endregion

    /// <summary>
    /// Keeps existing outputs, with their connections, up to the new count, appends new outputs
    /// named by position and disconnects the surplus.
    /// </summary>
    public void Resize(int outputs)
    {
        lock (thisLock)
        {
            if (outputs == outputSignals.Count)
                return;

            List<Output> newOutputs = new List<Output>();
            var e = outputSignals.GetEnumerator();
            for(int i=0; i < outputs; i++)
            {
                // Once the enumerator runs past the end, Current is null for a list of references,
                // so resizing 3 outputs to 5 keeps Out 0 to Out 2 and creates Out 3 and Out 4.
                e.MoveNext();
                if (e.Current != null)
                {
                    newOutputs.Add(e.Current);
                }
                else
                    newOutputs.Add(new Output("Out " + i));
            }

            // Runs only when shrinking: resizing 3 to 2 leaves the enumerator on the second item,
            // so only the third output is disconnected.
            while (e.MoveNext())
            {
                ConnectionHelper.Disconnect(e.Current.Connection);
            }

            outputSignals = newOutputs;
        }
    }

    #region public SignalProcessor members

    public IList<Output> Outputs
    {
        get
        {
            lock (thisLock)
            {
                // The wrapper shows the list held at this moment; after Resize swaps in a new
                // list, a wrapper taken earlier still shows the old outputs.
                return outputSignals.AsReadOnly();
            }
        }
    }

    public IList<Input> Inputs
    {
        get
        {
            lock (thisLock)
            {
                return inputSignals.AsReadOnly();
            }
        }
    }

    /// <summary>
    /// Requires exactly one source vector and one destination per output, otherwise returns false
    /// before writing anything; each destination then receives a copy of the single source.
    /// </summary>
    public bool ProcessSignals(IList<VectorSignal> outputVectors, IList<VectorSignal> inputVectors)
    {
        lock (thisLock)
        {
            if (outputVectors.Count != 1)
                return false;

            if (inputVectors.Count != outputSignals.Count)
                return false;

            foreach (var inVector in inputVectors)
            {
                inVector.CopyFrom(outputVectors[0]);
            }
            return true;

        }
    }

    /// <summary>
    /// Unlike the vector overload, this one fixes the destination count itself: with 3 outputs and
    /// 1 destination passed in, it adds two signals of the source's length, then copies the source
    /// into all three.
    /// </summary>
    public bool ProcessSignals(IList<ComplexSignal> outputVectors, IList<ComplexSignal> inputVectors)
    {
        lock (thisLock)
        {
            if (outputVectors.Count != 1)
                return false;

            while (inputVectors.Count < outputSignals.Count)
                inputVectors.Add(new ComplexSignal(outputVectors[0].Length));

            while (inputVectors.Count > outputSignals.Count)
                inputVectors.RemoveAt(inputVectors.Count-1);

            foreach (var inVector in inputVectors)
                inVector.CopyFrom(outputVectors[0]);
            return true;
        }
    }

    /// <summary>
    /// Ignores its arguments and always reports not equal, with the largest double as the metric.
    /// </summary>
    public Metric TryComputeLimit(Input signalInput, ComplexSignal signalVector, out bool equal)
    {
        equal = false;
        return new Metric(Double.MaxValue);
    }

    /// <summary>
    /// Replaces both port lists with what is stored under the prefix plus O and plus I, the same
    /// keys Serialize writes.
    /// </summary>
    public void Deserialize(Archive scope, KeyPrefix prefix, ReadContext context)
    {
        outputSignals = new List<Output>();
        SerializationHelper.Exchange<Output>(outputSignals, scope, prefix + OutputMoniker, context);

        inputSignals = new List<Input>();
        SerializationHelper.Exchange<Input>(inputSignals, scope, prefix + InputMoniker, context);
    }

    /// <summary>
    /// These explicit interface members wrap the store key in a KeyPrefix and forward it to
    /// Deserialize or Serialize.
    /// </summary>
    void IStateful.Load(Archive store, StoreKey key, ReadContext context) => Deserialize(store, new KeyPrefix(key), context);
    void ISaveable.Save(Archive store, StoreKey key, WriteContext context) => Serialize(store, new KeyPrefix(key), context);

    public Identifier Id
    {
        get { return idField; }
    }

    public string TypeName
    {
        get { return Category; }
    }

    public VersionInfo Version
    {
        get { return version; }
    }

    public void Serialize(Archive scope, KeyPrefix prefix, WriteContext context)
    {
        SerializationHelper.Exchange<Output>(outputSignals, scope, prefix + OutputMoniker, context);
        SerializationHelper.Exchange<Input>(inputSignals, scope, prefix + InputMoniker, context);
    }
    #endregion


    internal static void Register()
    {
        SerializationHelper.Exchange(Category, version, new ProcessorFactory(Create));
    }

    /// <summary>
    /// Uses the parameterless constructor, whose port lists stay null until Deserialize runs.
    /// </summary>
    private static IComponent Create()
    {
        return new Matrix1xNProcessor();
    }

    private static readonly VersionInfo version = new VersionInfo(1, 0);
}
