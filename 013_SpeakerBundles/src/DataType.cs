namespace SpeakerBundles
{
    /// <summary>
    /// Source types used by the speaker descriptor file formats.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Contains the SPK speaker descriptor source type.
        /// </summary>
        Spk,

        /// <summary>
        /// Contains the GLL loudspeaker descriptor source type.
        /// </summary>
        Gll,

        /// <summary>
        /// Contains the DLL loudspeaker descriptor source type.
        /// </summary>
        Dll,

        /// <summary>
        /// Contains the proprietary loudspeaker source type.
        /// </summary>
        ProprietaryLoudspeaker,

        /// <summary>
        /// Contains the proprietary speaker preset source type.
        /// </summary>
        ProprietaryPreset
    }

}
