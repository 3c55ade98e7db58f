namespace SpeakerBundles
{
    /// <summary>
    /// Contains file extensions for the different type of sources.
    /// </summary>
    public static class FileExtensions
	{
        /// <summary>
        /// File extension for GLL files.
        /// </summary>
        public const string GllExtension = ".gll";

        /// <summary>
        /// The speaker descriptor file extention.
        /// </summary>
        public const string SpkExtension = ".spk";

        /// <summary>
        /// File extension for DLL files.
        /// </summary>
        public const string DllExtension = ".dll";

        /// <summary>
        /// File extension for MAT files.
        /// </summary>
        public const string MatExtension = ".mat";
    }
}
