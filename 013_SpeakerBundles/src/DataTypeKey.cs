namespace SpeakerBundles
{
    /// <summary>
    /// Identifies a data format by name (ywwn) and version (ywwo).
    /// </summary>
    public abstract class DataTypeKey
    {
        protected DataTypeKey(string name, string version)
        {
            this.ywwn = name;
            this.ywwo = version;
        }

        public string ywwn { get; }

        public string ywwo { get; }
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
