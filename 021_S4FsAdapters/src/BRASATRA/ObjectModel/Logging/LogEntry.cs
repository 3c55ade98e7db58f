namespace BRASATRA.ObjectModel.Logging
{
    public enum LogEntryType
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// One entry of a load log: its kind, the message, what it is about (a path, a name) and
    /// further details.
    /// </summary>
    public class LogEntry
    {
        public LogEntry(LogEntryType type, string message, string source, string details)
        {
            Type = type;
            Message = message;
            Source = source;
            Details = details;
        }

        public LogEntryType Type { get; }

        public string Message { get; }

        public string Source { get; }

        public string Details { get; }
    }
}
