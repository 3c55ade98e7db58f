/*
 * Defines the load statuses and the result contract that source factories return for each load
 * request.
 */
namespace S4Fs.Adapters
{
    using s4fs;

    public enum LoadStatus { Success = 0, DllNotFound = 1, BadImageFormat = 2, InstantiationFailed = 3, UnexpectedError = 4 }

    public interface ILoadResult
    {
        IMaybe<SourceData> Instance { get; }

        LoadStatus Status { get; }

        string Message { get; }
    }
}
