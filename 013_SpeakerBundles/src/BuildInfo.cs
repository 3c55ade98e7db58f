using System.ComponentModel.Composition;
using System.Resources;

namespace SpeakerBundles
{
    /// <summary>
    /// The version part constants which will be joined together next.
    /// </summary>
    internal static class BuildInfo
    {
        /// <summary>
        /// The compile version.
        /// </summary>
        internal const string Version = "0.31.0.62";

        /// <summary>
        /// The pre-release label.
        /// </summary>
        internal const string PreRelease = "";

        /// <summary>
        /// The build year.
        /// </summary>
        internal const string BuildYear = "2022";

        /// <summary>
        /// The build month.
        /// </summary>
        internal const string BuildMonth = "10";

        /// <summary>
        /// The build day.
        /// </summary>
        internal const string BuildDay = "14";
    }
}
