namespace SpeakerBundles
{
    /// <summary>
    /// Represents a named metadata value of a file bundle.
    /// </summary>
    public class MetadataEntry
	{
        private readonly string name;

        private readonly string value;

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataEntry"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="value">
        /// The parameter value.
        /// </param>
        public MetadataEntry(string name, string value)
        {
            // Both strings are stored as given. Null and empty are not rejected, and entries with
            // the same name are not merged.
            this.name = name;
            this.value = value;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Gets the parameter value.
        /// </summary>
        /// <value>
        /// The parameter value.
        /// </value>
        public string Value
        {
            get
            {
                return this.value;
            }
        }
    }
}
