/*
 * Exported factory that returns a new, empty ProcessorArray for the requested processor type.
 */
using System.ComponentModel.Composition;

[Export]
public class ProcessorArrayFactory : IProcessorCollectionFactory
{
    public IProcessorCollection<T> CreateCollection<T>() where T : class, IObservableProcessor
    {
        return new ProcessorArray<T>();
    }
}
