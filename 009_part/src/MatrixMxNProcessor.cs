/*
 * Routes any input to any output: each output takes at most one input, while one input may feed
 * several outputs. The routing is kept in both directions by two position-based maps, which
 * Connect and the unbind helpers update together under one lock. ProcessSignals copies each bound
 * output's source vector and zero-fills the unbound ones. Serialize and Deserialize store the port
 * lists followed by both maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;
using ProcessorFactory = System.Func<IComponent>;

public class MatrixMxNProcessor : IProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
    private List<Output> outputSignals;
    private List<Input> inputSignals;
    private const string Category = "BRASATRA.SignalNetwork.SignalProcessors.MatrixMxN";
    private const string OutputMoniker = "O";
    private const string InputMoniker = "I";
    /// <summary>
    /// OutputPositions is the key suffix for outputDict and InputOutputs for inputDict; each entry
    /// gets a number i, with From holding the port and Index its stored value.
    /// </summary>
    private const string OutputPositions = "OTI";
    private const string InputOutputs = "ITO";
    private const string From = "K";
    private const string Index = "V";
    private readonly object thisLock = new object();
    /// <summary>
    /// Maps an output to the position in inputSignals of its single source; an output with no entry
    /// is unbound.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Output, int> outputDict = new System.Collections.Generic.Dictionary<Output, int>();
    /// <summary>
    /// Maps an input to the positions in outputSignals that it feeds; a key can remain with an
    /// empty list after its outputs are unbound.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Input, List<int>> inputDict = new System.Collections.Generic.Dictionary<Input, List<int>>();
    private readonly Identifier idField = new Identifier();

    #region Constructors

    //For deserialization
    private MatrixMxNProcessor()
    {
    }

    public MatrixMxNProcessor(int inputs, int outputs)
    {
        // Names here start at 1, so 2 inputs give In 1 and In 2.
        var inNames = GenerateNames(inputs, "In ");
        var outNames = GenerateNames(outputs, "Out ");

        Initialize(inNames, outNames);
    }

    /// <summary>
    /// A count of zero or less yields an empty list.
    /// </summary>
    private IList<string> GenerateNames(int count, string mono)
    {
        List<string> retList = new List<string>();
        for (int i = 1; i <= count; i++)
        {
            retList.Add(mono + i);
        }
        return retList;
    }

    public MatrixMxNProcessor(IEnumerable<string> inputs, IEnumerable<string> outputs)
    {
        Initialize(inputs, outputs);
    }
    #endregion

    /// <summary>
    /// Despite the parameter name, the index selects an input. The result is a copy of the output
    /// positions that input feeds, or an empty list when the index is past the end or the input is
    /// unbound.
    /// </summary>
    public ICollection<int> GetOutputIndices(int outputIndex)
    {
        lock (thisLock)
        {
            if (outputIndex >= inputSignals.Count)
                return new List<int>();

            List<int> outs;
            if (inputDict.TryGetValue(inputSignals[outputIndex], out outs))
                return new List<int>(outs);
            else
                return new List<int>();
        }
    }

    /// <summary>
    /// A negative index throws, while an index past the end is ignored without notice.
    /// </summary>
    public void ConnectByIndex(int inputIndex, int outputIndex)
    {
        lock (thisLock)
        {
            if (inputIndex < 0 || outputIndex < 0)
                throw new Exception("Index below zero!");

            if (inputIndex >= inputSignals.Count || outputIndex >= outputSignals.Count)
                return;

            Connect(inputSignals[inputIndex], outputSignals[outputIndex]);
        }
    }
    public void Connect(Input input, Output output)
    {
        lock (thisLock)
        {
            int outIndex;
            // An output already bound to this input is left as it is, so repeated calls add no
            // duplicate position. An output bound to another input is unbound first, so it never
            // has two sources.
            if (outputDict.TryGetValue(output, out outIndex))
            {
                if (inputSignals[outIndex] == input)
                    return;
                else
                    UnbindInputToOutput(output);
            }
            // Both maps store positions found by reference in the current port lists, so they must
            // be kept in step whenever those lists are rebuilt.
            outputDict[output] = inputSignals.FindIndex(x => x == input);

            List<int> ins;
            if (inputDict.TryGetValue(input, out ins))
                ins.Add(outputSignals.FindIndex(x => x == output));
            else
                inputDict.Add(input, new List<int>() { outputSignals.FindIndex(x => x == output) });
        }
    }

    /// <summary>
    /// Out-of-range indices and unbound outputs are ignored.
    /// </summary>
    public void DisconnectOutput(int outputIndex)
    {
        lock (thisLock)
        {
            if (outputIndex < 0 || outputIndex >= outputSignals.Count)
                return;

            if (outputDict.ContainsKey(outputSignals[outputIndex]))
                UnbindInputToOutput(outputSignals[outputIndex]);
        }
    }

    /// <summary>
    /// Runs with the caller holding the lock. Removes the output's position, by value, from its
    /// source input's list and then drops the output's own entry; the input key stays even if its
    /// list empties.
    /// </summary>
    private void UnbindInputToOutput(Output output)
    {
        int index;
        if (outputDict.TryGetValue(output, out index))
        {
            inputDict[inputSignals[index]].Remove(outputSignals.FindIndex(x => x == output));
            outputDict.Remove(output);
        }
    }

    /// <summary>
    /// Drops the input's entry and the entry of every output it fed. The stored positions stay
    /// valid because resizing keeps surviving outputs at their old positions.
    /// </summary>
    private void UnbindOutputToInput(Input input)
    {
        List<int> outs;
        if (inputDict.TryGetValue(input, out outs))
        {
            inputDict.Remove(input);

            foreach (int o in outs)
            {
                outputDict.Remove(outputSignals[o]);
            }
        }
    }

    /// <summary>
    /// Builds the ports from the names in order; both routing maps start empty.
    /// </summary>
    private void Initialize(IEnumerable<string> inputs, IEnumerable<string> outputs)
    {
        outputSignals = new List<Output>();
        foreach (var i in outputs)
        {
            outputSignals.Add(new Output(i));
        }

        inputSignals = new List<Input>();
        foreach (var a in inputs)
        {
            inputSignals.Add(new Input(a));
        }
    }

    public void SetSize(int inputs, int outputs)
    {
        // SetSignalNumbers takes the output names first, so outputs are resized before inputs.
        SetSignalNumbers(GenerateNames(outputs, "Out "), GenerateNames(inputs, "In "));
    }

    public void SetInputCount(int inputs)
    {
        lock (thisLock)
        {
            SetNumberOfInputs(GenerateNames(inputs, "In "));
        }
    }

    public void SetOutputCount(int outputs)
    {
        lock (thisLock)
        {
            SetNumberOfOutputs(GenerateNames(outputs, "Out "));
        }
    }

    private void SetSignalNumbers(IList<string> outputs, IList<string> inputs)
    {
        lock (thisLock)
        {
            SetNumberOfOutputs(outputs);
            SetNumberOfInputs(inputs);
        }
    }

    /// <summary>
    /// Existing ports keep their old names and connections, and only the names at new positions are
    /// used. Resizing 2 ports with the names Out 1 to Out 4 keeps both ports and adds Out 3 and Out
    /// 4.
    /// </summary>
    private void SetNumberOfOutputs(IList<string> outputs)
    {
        List<Output> newOutputs = new List<Output>();
        for (int i = 0; i < outputSignals.Count; i++)
        {
            if (outputs.Count > i)
                newOutputs.Add(outputSignals[i]);
            else
            {
                // Unbinding before outputSignals is replaced lets UnbindInputToOutput find the
                // port's position in the old list; the external connection is cut afterwards.
                UnbindInputToOutput(outputSignals[i]);
                ConnectionHelper.Disconnect(outputSignals[i].Connection);
            }
        }

        for(int i = outputSignals.Count; i < outputs.Count; i++)
            newOutputs.Add(new Output(outputs[i]));

        outputSignals = newOutputs;
    }

    /// <summary>
    /// Follows the same pattern for inputs; a dropped input also unbinds every output it fed, which
    /// leaves those outputs unbound rather than rerouted.
    /// </summary>
    private void SetNumberOfInputs(IList<string> inputs)
    {
        List<Input> newInputs = new List<Input>();
        for (int i = 0; i < inputSignals.Count; i++)
        {
            if (i < inputs.Count)
                newInputs.Add(inputSignals[i]);
            else
            {
                UnbindOutputToInput(inputSignals[i]);
                ConnectionHelper.Disconnect(inputSignals[i].Connection);
            }
        }

        for (int i = inputSignals.Count; i < inputs.Count; i++)
            newInputs.Add(new Input(inputs[i]));

        inputSignals = newInputs;
    }

    #region public SignalProcessor members

    public IList<Output> Outputs
    {
        get
        {
            lock (thisLock)
            {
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

    public bool ProcessSignals(IList<VectorSignal> outputVectors, IList<VectorSignal> inputVectors)
    {
        lock (thisLock)
        {
            // Sources must match the inputs one to one and destinations the outputs; on a mismatch
            // the method returns false and writes nothing.
            if (outputVectors.Count != inputSignals.Count || inputVectors.Count != outputSignals.Count)
                return false;

            for (int i = 0; i < outputSignals.Count; i++)
            {
                int inputIndex;
                if (outputDict.TryGetValue(outputSignals[i], out inputIndex))
                {
                    // Example: with Out 1 and Out 3 bound to In 2 and Out 2 unbound, destinations
                    // 0 and 2 copy source 1 and destination 1 is zeroed.
                    inputVectors[i].CopyFrom(outputVectors[inputIndex]);
                }
                else
                {
                    for (int j = 0; j < inputVectors[i].Length; j++)
                    {
                        // Each sample of an unbound output becomes an interval whose lower and
                        // upper bounds are both zero.
                        inputVectors[i][j] = new IntervalSample(new LowerBound(0d), new UpperBound(0d));
                    }
                }
            }

            return true;
        }
    }

    public bool ProcessSignals(IList<ComplexSignal> outputVectors, IList<ComplexSignal> inputVectors)
    {
        lock (thisLock)
        {
            // Only the source count is checked; the destination list is then grown with signals of
            // the first source's length, or trimmed to the output count.
            if (outputVectors.Count !=  inputSignals.Count)
                return false;

            while (inputVectors.Count < outputSignals.Count)
                inputVectors.Add(new ComplexSignal(outputVectors[0].Length));

            while (inputVectors.Count > outputSignals.Count)
                inputVectors.RemoveAt(inputVectors.Count - 1);

            for (int i = 0; i < outputSignals.Count; i++)
            {
                int inputIndex;
                if (outputDict.TryGetValue(outputSignals[i], out inputIndex))
                {
                    inputVectors[i].CopyFrom(outputVectors[inputIndex]);
                }
                else
                {
                    for (int j = 0; j < inputVectors[i].Length; j++)
                    {
                        // Unbound outputs are filled with complex zero.
                        inputVectors[i][j] = new Complex(0, 0);
                    }
                }
            }

            return true;
        }
    }

    public Metric TryComputeLimit(Input signalInput, ComplexSignal signalVector, out bool equal)
    {
        // Ignores its arguments and always reports not equal, with the largest double as the
        // metric.
        equal = false;
        return new Metric( double.MaxValue);
    }

    /// <summary>
    /// Rebuilds the ports and then both maps; a missing count reads as 0 and leaves that map empty.
    /// The stored ports become dictionary keys, so lookups in ProcessSignals match only if they
    /// equal the instances now in the port lists.
    /// </summary>
    public void Deserialize(Archive scope, KeyPrefix prefix, ReadContext context)
    {
        outputSignals = new List<Output>();
        SerializationHelper.Exchange<Output>(outputSignals, scope, prefix + OutputMoniker, context);

        inputSignals = new List<Input>();
        SerializationHelper.Exchange<Input>(inputSignals, scope, prefix + InputMoniker, context);

        int size;
        scope.TryGet(prefix + InputOutputs, out size, 0);

        inputDict.Clear();
        for (int i = 0; i < size; i++)
        {
            List<int> outdexes = new List<int>();
            scope.TryGet(prefix + InputOutputs + Index + i, outdexes, (ICollection<int>)null);
            inputDict.Add((Input)SerializationHelper.Exchange(scope, prefix + InputOutputs + From + i, context), outdexes);
        }

        scope.TryGet(prefix + OutputPositions, out size, 0);

        outputDict.Clear();
        for (int i = 0; i < size; i++)
        {
            int val;
            scope.TryGet(prefix + OutputPositions + Index + i, out val, 0);

            outputDict.Add((Output)SerializationHelper.Exchange(scope, prefix + OutputPositions + From + i, context), val);
        }
    }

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

    /// <summary>
    /// Writes each map as a count plus numbered entries in enumeration order, with value and port
    /// sharing a number; the first inputDict entry uses the prefix plus InputOutputs followed by
    /// Index and 0, or by From and 0.
    /// </summary>
    public void Serialize(Archive scope, KeyPrefix prefix, WriteContext context)
    {
        SerializationHelper.Exchange<Output>(outputSignals, scope, prefix + OutputMoniker, context);
        SerializationHelper.Exchange<Input>(inputSignals, scope, prefix + InputMoniker, context);

        int size = inputDict.Count;
        scope.Set(prefix + InputOutputs, size);

        int i = 0;
        foreach (var kvp in inputDict)
        {
            scope.Set(prefix + InputOutputs + Index + i, kvp.Value);
            SerializationHelper.Exchange((IStorable)kvp.Key, scope, prefix + InputOutputs + From + i, context);
            i++;
        }

        size = outputDict.Count;
        scope.Set(prefix + OutputPositions, size);

        i = 0;
        foreach (var kvp in outputDict)
        {
            scope.Set(prefix + OutputPositions + Index + i, kvp.Value);
            SerializationHelper.Exchange((IStorable)kvp.Key, scope, prefix + OutputPositions + From + i, context);
            i++;
        }
    }
    #endregion

    internal static void Register()
    {
        // Registers the category, version and factory so that a stored instance can be rebuilt
        // through Create and then Deserialize.
        SerializationHelper.Exchange(Category, version, new ProcessorFactory(Create));
    }

    private static IComponent Create()
    {
        return new MatrixMxNProcessor();
    }

    private static readonly VersionInfo version = new VersionInfo(1, 0);
}
