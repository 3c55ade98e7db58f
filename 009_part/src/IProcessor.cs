/*
 * Describes a signal processor by its input and output port lists, two ProcessSignals overloads
 * for vector and complex signals, and a limit query.
 */
using System.Collections.Generic;

public interface IProcessor : IComponent, IDescribable, IConfigurable, IStorable
{
    IList<Output> Outputs
    {
        get;
    }

    IList<Input> Inputs
    {
        get;
    }

    /// <summary>
    /// In the implementations shown, the first list holds the source vectors and the second is
    /// written to; false means the counts did not fit.
    /// </summary>
    bool ProcessSignals(IList<ComplexSignal> outputVectors, IList<ComplexSignal> inputVectors);
    bool ProcessSignals(IList<VectorSignal> outputVectors, IList<VectorSignal> inputVectors);

    Metric TryComputeLimit(Input signalInput, ComplexSignal signalVector, out bool equal);
}
