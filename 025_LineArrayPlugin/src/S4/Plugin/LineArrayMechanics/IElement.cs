using System;

namespace S4.Plugin.LineArrayMechanics
{
    /// <summary>
    /// One element of a line array as a mechanics plugin sees it: its type, label, whether it
    /// carries an acoustic source, and the angle to the next element.
    /// </summary>
    public interface IElement
    {
        string TypeId { get; }

        string Label { get; }

        bool HasAcousticSource { get; }

        Angle AngleToNextElement { get; }

        event Action AngleChanged;
    }
}
