namespace LineArrayPlugin
{
    /// <summary>
    /// Contains string literal names of views and tasks.
    /// </summary>
    internal class ViewNames
    {
        /// <summary>
        /// Side view diagram task.
        /// </summary>
        public const string SideViewName = "SideView";

        /// <summary>
        /// Filter project properties playback task.
        /// </summary>
        public const string GlobalFilterName = "GlobalFilter";

        /// <summary>
        /// Project properties playback task.
        /// </summary>
        public const string ProjectPropertiesName = "ProjectProperties";

        /// <summary>
        /// Object properties playback task.
        /// </summary>
        public const string ObjectPropertiesName = "ObjectProperties";

        /// <summary>
        /// Top view diagram task.
        /// </summary>
        public const string TopViewName = "TopView";

        /// <summary>
        /// Distribution results diagram task.
        /// </summary>
        public const string DistributionName = "Distribution";

        /// <summary>
        /// Filter results diagram task.
        /// </summary>
        public const string FilterName = "Filter";

        /// <summary>
        /// Rigging results diagram task.
        /// </summary>
        public const string RiggingName = "Rigging";

        /// <summary>
        /// Frequency response results diagram task.
        /// </summary>
        public const string FrequencyResponseName = "FrequencyResponse";

        /// <summary>
        /// Levels results diagram task.
        /// </summary>
        public const string LevelsName = "Levels";

        /// <summary>
        /// Time of arrival diagram task.
        /// </summary>
        public const string TimeOfArrivalName = "TimeOfArrival";

        /// <summary>
        /// Secondary properties playback task.
        /// </summary>
        public const string SecondaryPropertiesName = "SecondaryProperties";
    }
}
