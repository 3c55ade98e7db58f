namespace S4Fs.Adapters
{
    /// <summary>
    /// These are compile-time constants, so changed values take effect only after a rebuild.
    /// </summary>
    internal static class BuildInfo
    {
        /// <summary>
        /// The full version (major.minor.build.revision) expressed as a string.
        /// </summary>
        internal const string FullVersion = "0.31.0.62";

        internal const string BuildSuffix = "";

        internal const string CopyrightYear = "2022";

        internal const string BuildMonth = "10";

        internal const string BuildDay = "14";
    }
}
