namespace S4.Plugin.LineArrayElements
{
    /// <summary>
    /// An element a plugin hands in to set a line array: its type and the angle in degrees to the
    /// next element.
    /// </summary>
    public interface IElementWithAngle
    {
        string TypeId { get; }

        double AngleToNextElement { get; }
    }
}
