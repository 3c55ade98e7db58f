/// <summary>
/// Builds a processor collection for a given observable processor type.
/// </summary>
public interface IProcessorCollectionFactory
{
    IProcessorCollection<T> CreateCollection<T>() where T : class, IObservableProcessor;
}
