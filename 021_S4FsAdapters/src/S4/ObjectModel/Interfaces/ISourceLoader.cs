namespace S4.ObjectModel.Interfaces
{
    using BRASATRA.ObjectModel.Interfaces;
    using S4Fs.Adapters;
    using SpeakerBundles;

    /// <summary>
    /// Turns a system-definition file on disk into a request for its decoder.
    /// </summary>
    public interface ISourceLoader
    {
        IMaybe<IFileBundle> LoadGll(string filePath, ILog log);
    }
}
