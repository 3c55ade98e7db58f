namespace BRASATRA.Focus.Sync
{
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Text;

    /// <summary>
    /// Plugin metadata as persisted with a system definition.
    /// </summary>
    [DataContract]
    public class PersistedPluginMetadata
    {
        /// <summary>
        /// Gets or sets the default plugin name.
        /// </summary>
        [DataMember(Name = "DefaultName", IsRequired = true)]
        public string DefaultName { get; set; }

        /// <summary>
        /// Gets or sets the plugin version.
        /// </summary>
        [DataMember(Name = "Version", IsRequired = true)]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plugin is necessary for the Gll.
        /// </summary>
        [DataMember(Name = "NecessaryForGll")]
        public bool NecessaryForGll { get; set; }

        /// <summary>
        /// Gets or sets the mandatory modules.
        /// </summary>
        [DataMember(Name = "MandatoryModules")]
        public IEnumerable<string> MandatoryModules { get; set; }

        /// <summary>
        /// Gets or sets the optional modules.
        /// </summary>
        [DataMember(Name = "OptionalModules")]
        public IEnumerable<string> OptionalModules { get; set; }

        /// <summary>
        /// Gets or sets the products that invert the necessity for the Gll.
        /// </summary>
        [DataMember(Name = "ExceptionsFromNecessityForGll")]
        public IEnumerable<string> ExceptionsFromNecessityForGll { get; set; }

        /// <summary>
        /// Parses a JSON serialized set of plugin metadata.
        /// </summary>
        /// <param name="json">JSON-Serialized plugin metadata.</param>
        /// <returns>The plugin metadata.</returns>
        public static IEnumerable<PersistedPluginMetadata> ParseJson(string json)
        {
            // The JSON must be an array of metadata objects. A missing DefaultName or Version
            // fails deserialization, because both members are marked as required.
            var serializer = new DataContractJsonSerializer(typeof(IEnumerable<PersistedPluginMetadata>));
            IEnumerable<PersistedPluginMetadata> result;

            // Input is read as UTF-8, the same encoding SerializeToJson writes, so text
            // round-trips between the two methods.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                result = (IEnumerable<PersistedPluginMetadata>)serializer.ReadObject(stream);
            }

            return result;
        }

        /// <summary>
        /// Serializes a set of plugin metadata to JSON.
        /// </summary>
        /// <param name="metadata">Plugin metadata.</param>
        /// <returns>JSON-Serialized plugin metadata.</returns>
        public static string SerializeToJson(IEnumerable<PersistedPluginMetadata> metadata)
        {
            string result;
            var serializer = new DataContractJsonSerializer(typeof(IEnumerable<PersistedPluginMetadata>));

            using (var stream = new MemoryStream())
            {
                // If metadata is a lazy sequence, it is enumerated here. Exceptions raised while
                // producing its items therefore surface from this call.
                serializer.WriteObject(stream, metadata);
                result = Encoding.UTF8.GetString(stream.ToArray());
            }

            return result;
        }

        /// <summary>
        /// DataContract deserialization runs no constructors or field initializers, so lists absent
        /// from the JSON arrive as null. Replacing them with empty arrays lets callers use Any, All
        /// and Contains without null checks. A missing NecessaryForGll stays false.
        /// </summary>
        [OnDeserialized]
        internal void EnsureModuleLists(StreamingContext context)
        {
            if (this.MandatoryModules == null)
            {
                this.MandatoryModules = new string[0];
            }

            if (this.OptionalModules == null)
            {
                this.OptionalModules = new string[0];
            }

            if (this.ExceptionsFromNecessityForGll == null)
            {
                this.ExceptionsFromNecessityForGll = new string[0];
            }
        }
    }
}
