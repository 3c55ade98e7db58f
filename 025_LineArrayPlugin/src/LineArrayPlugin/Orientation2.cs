namespace LineArrayPlugin
{
    /// <summary>
    /// The band layout of a background-noise profile (DocumentSettings.Bandwidth): octave bands
    /// (Vertical, the noise-level form's octave button), third octaves or one broadband level;
    /// the report also names Unspecified and Horizontal.
    /// </summary>
    internal enum Orientation2
    {
        Unspecified,
        Vertical,
        Horizontal,
        ThirdOctave,
        Broadband
    }
}
