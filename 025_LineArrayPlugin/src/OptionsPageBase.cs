namespace LineArrayPlugin
{
    /// <summary>
    /// Holds the callback type with which a recent-files menu reports the chosen entry.
    /// </summary>
    internal static class OptionsPageBase
    {
        /// <summary>
        /// Called with the entry's position in the list (0 = most recent) and its file name.
        /// </summary>
        public delegate void hoxc(int index, string fileName);
    }
}
