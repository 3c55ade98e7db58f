namespace S4.SoundSources.DllInterfaceTypes
{
    /// <summary>
    /// How a line array plugin hangs the array: from its bottom (no pin points, the default),
    /// from the highest or the lowest pin point, or at a splay angle between two pin points.
    /// </summary>
    public enum PinPointMode
    {
        Bottom,
        Highest,
        Lowest,
        SplayAngle,
    }
}
