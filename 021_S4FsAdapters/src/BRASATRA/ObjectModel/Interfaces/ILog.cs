namespace BRASATRA.ObjectModel.Interfaces
{
    using BRASATRA.ObjectModel.Logging;

    /// <summary>
    /// Collects what goes wrong while files are loaded, for the user to read afterwards.
    /// </summary>
    public interface ILog
    {
        void AddEntry(LogEntry entry);
    }
}
