namespace S4.Plugin.LineArrayMechanics
{
    /// <summary>
    /// One box of the line array, with the angle to the box that follows it.
    /// </summary>
    public interface IElement
    {
        string TypeId { get; }

        string Label { get; }

        bool HasAcousticSource { get; }

        Angle AngleToNextElement { get; }

        event System.Action AngleChanged;
    }

    /// <summary>
    /// The boxes of the line array and whether it is flown; raises its events when either changes.
    /// </summary>
    public interface ILineArrayMechanics
    {
        bool IsFlown { get; }

        System.Collections.Generic.IEnumerable<IElement> Elements { get; }

        event System.Action ElementsChanged;

        event System.Action IsFlownChanged;
    }
}
