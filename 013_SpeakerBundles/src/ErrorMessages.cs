namespace SpeakerBundles
{
    /// <summary>
    /// Contains constants for logging messages of this assembly.
    /// </summary>
    public static class ErrorMessages
    {
        /// <summary>
        /// Contains the log message for there is no suitable ItemLoader to load a given file.
        /// </summary>
        /// <example>ValueOne is a path under which a file has been attempted to be loaded.</example>
        public const string NoValidFileBundleUnderPath = "BRASATRA.FormatSpecs.NoValidFileBundleUnderPath";
    }
}
