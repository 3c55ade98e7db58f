namespace S4.Plugin.LineArrayElements
{
    /// <summary>
    /// A box a plugin asks for: its type and the angle in degrees to the box that follows it.
    /// </summary>
    public interface IElementWithAngle
    {
        string TypeId { get; }

        double AngleToNextElement { get; }
    }

    /// <summary>
    /// Lets a plugin replace the boxes of the line array it is bound to.
    /// </summary>
    public interface ILineArrayElements
    {
        void SetElements(System.Collections.Generic.IEnumerable<IElementWithAngle> elements);
    }
}
