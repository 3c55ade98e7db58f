namespace LineArrayPlugin
{
    /// <summary>
    /// How strongly a drag snaps: the snap grid keeps an angle tolerance, an angle step and a
    /// snap style for each mode.
    /// </summary>
    internal enum SizeMode
    {
        None,
        Small,
        Medium,
        Large
    }
}
