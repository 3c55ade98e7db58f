namespace S4.Plugin.LineArrayMechanics
{
    /// <summary>
    /// A splay angle as a plugin sees it: the label the system definition gives it and its value
    /// in degrees.
    /// </summary>
    public class Angle
    {
        public Angle(string label, double value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }

        public double Value { get; }
    }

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
