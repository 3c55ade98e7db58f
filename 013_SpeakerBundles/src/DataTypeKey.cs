namespace SpeakerBundles
{
    /// <summary>
    /// Identifies a data type by name (ywwn, Name) and version (ywwo, Version), and the format of
    /// its content (FormatName, FormatVersion): a file format key ("GLL" "1.0") is its own format,
    /// the line-array program's stored items are "System Definition" "0.2" in the GLL 1.0 format.
    /// 025 calls it IWorkflowContext.
    /// </summary>
    public class DataTypeKey
    {
        protected DataTypeKey(string name, string version)
            : this(name, version, name, version)
        {
        }

        public DataTypeKey(string name, string version, string formatName, string formatVersion)
        {
            this.ywwn = name;
            this.ywwo = version;
            this.FormatName = formatName;
            this.FormatVersion = formatVersion;
        }

        public string ywwn { get; }

        public string ywwo { get; }

        public string Name => ywwn;

        public string Version => ywwo;

        public string FormatName { get; }

        public string FormatVersion { get; }
    }

    /// <summary>
    /// A data format key with its description.
    /// </summary>
    public class DataTypeDescriptor : DataTypeKey
    {
        public DataTypeDescriptor(string name, string version, string description)
            : base(name, version)
        {
            this.Description = description;
        }

        public string Description { get; }
    }
}
