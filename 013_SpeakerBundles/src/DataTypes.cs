namespace SpeakerBundles
{
    /// <summary>
    /// Contains the format definitions.
    /// </summary>
    public static class DataTypes
    {
        /// <summary>
        /// Contains the GLL loudspeaker data type identifier.
        /// </summary>
        public static readonly DataTypeKey Gll = new DataTypeDescriptor("GLL", "1.0", string.Empty);

        /// <summary>
        /// Contains the DLL loudspeaker data type identifier.
        /// </summary>
        public static readonly DataTypeKey Dll = new DataTypeDescriptor("DLL", "1.0", string.Empty);

        /// <summary>
        /// Contains the SPK loudspeaker data type identifier.
        /// </summary>
        public static readonly DataTypeKey Spk = new DataTypeDescriptor("SPK", "1.0", string.Empty);
    }
}
