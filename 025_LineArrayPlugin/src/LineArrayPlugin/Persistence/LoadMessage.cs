namespace LineArrayPlugin
{
    /// <summary>How much a load message matters to the user.</summary>
    public enum LoadMessageSeverity
    {
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// What loading a project found worth telling the user: how much it matters, the area it
    /// concerns (e.g. "PluginPersistentData"), the text, and the source it came from.
    /// </summary>
    public class LoadMessage
    {
        public LoadMessage(LoadMessageSeverity severity, string category, string text, string source)
        {
            Severity = severity;
            Category = category;
            Text = text;
            Source = source;
        }

        public LoadMessageSeverity Severity { get; }

        public string Category { get; }

        public string Text { get; }

        public string Source { get; }

        public override string ToString() => Source + ": " + Text;
    }

    /// <summary>
    /// The messages of one load; pvuq are those of sources whose plugins' additional (persistent)
    /// data was missing.
    /// </summary>
    public class LoadReport
    {
        private const string MissingPluginData = "PluginPersistentData";
        private readonly System.Collections.Generic.IEnumerable<LoadMessage> messages;

        public LoadReport(System.Collections.Generic.IEnumerable<LoadMessage> messages)
        {
            this.messages = messages;
        }

        public System.Collections.Generic.IEnumerable<LoadMessage> pvuq
        {
            get { return System.Linq.Enumerable.Where(messages, message => message.Category == MissingPluginData); }
        }
    }
}
