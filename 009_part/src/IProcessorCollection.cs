/*
 * Declares a collection of observable processors that is itself an observable processor. It is
 * reached by index, with Count, Add and RemoveAt, and it restates the processor, identity, version
 * and storage members. The aliases rename the store and context types that Serialize and
 * Deserialize use.
 */
using System;
using System.Collections.Generic;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using Identifier = ObjectIdentity;

/// <summary>
/// Since this interface is itself an observable processor, a collection can hold other collections.
/// </summary>
public interface IProcessorCollection<T> : IObservableProcessor, IComponent, IDescribable, IConfigurable, IStorable, IProcessor where T : class, IObservableProcessor
{
    T this[int i]
    {
        get;
        set;
    }

    int Count
    {
        get;
    }

    Identifier Identifier { get; }
    IList<Input> Inputs { get; }
    IList<Output> Outputs { get; }
    IProcessor Processor { get; }

    String TypeName { get; }

    VersionInfo Version { get; }

    Metric TryComputeLimit(Input input, ComplexSignal outputSignalVector, out bool equal);

    void Deserialize(Archive scope, KeyPrefix prefix, ReadContext context);

    void Add(T device);

    bool ProcessSignals(IList<VectorSignal> outputVectors, IList<VectorSignal> inputVectors);

    bool ProcessSignals(IList<ComplexSignal> outputVectors, IList<ComplexSignal> inputVectors);

    void RemoveAt(int index);

    void Serialize(Archive scope, KeyPrefix prefix, WriteContext context);

    event Action Changed;
}
