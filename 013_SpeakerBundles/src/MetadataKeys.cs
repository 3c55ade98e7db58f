namespace SpeakerBundles
{
    /// <summary>
    /// The parameter names
    /// </summary>
    public static class MetadataKeys
	{
        /// <summary>
        /// Contains the parameter name for the file name.
        /// </summary>
        public const string FileNameKey = "filename";

        /// <summary>
        /// Contains the parameter name for the enable for sub arrays flag.
        /// </summary>
        public const string EnableForSubArraysKey = "enableForSubArrays";

        /// <summary>
        /// Contains the parameter name for the has external flag.
        /// </summary>
        public const string HasExternalsKey = "hasExternals";

        /// <summary>
        /// Contains the parameter name for the version of the external speaker dll.
        /// </summary>
        public const string ExternalSpeakerDllVersionKey = "ExternalSpeakerDllVersion";

        /// <summary>
        /// Contains the parameter name for the plugin Meta data string.
        /// </summary>
        public const string PluginMetadataKey = "pluginMetadata";

        /// <summary>
        /// Contains the parameter name for the loudspeaker type.
        /// </summary>
        public const string SoundSourceTypeKey = "soundSourceType";

        /// <summary>
        /// Type: Cluster
        /// </summary>
        public const string ClusterValue = "Cluster";

        /// <summary>
        /// Type: Linearray
        /// </summary>
        public const string LineArrayValue = "Line array";

        /// <summary>
        /// Type: Loudspeaker
        /// </summary>
        public const string LoudspeakerValue = "Loudspeaker";

        /// <summary>
        /// Type: Unknown
        /// </summary>
        public const string UnknownValue = "Unknown";

        /// <summary>
        /// True value.
        /// </summary>
        public const string TrueValue = "true";

        /// <summary>
        /// False value.
        /// </summary>
        public const string FalseValue = "false";
    }
}
