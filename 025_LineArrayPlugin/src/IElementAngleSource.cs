using System.Collections.Generic;

namespace LineArrayPlugin
{
    // Inside the namespace, so its Angle is found before 014's global Angle.
    using S4.Plugin.LineArrayMechanics;

    /// <summary>
    /// Changes to the element list and changes to angles are reported through separate events.
    /// </summary>
    internal interface IElementAngleSource
    {
        IEnumerable<IElement> Elements
        {
            get;
        }

        /// <summary>Whether the array hangs (is flown) rather than stands.</summary>
        bool IsFlown
        {
            get;
        }

        event System.Action ElementsChanged;

        event System.Action AnglesChanged;

        void SetAngle(IElement element, Angle angle);

        /// <summary>
        /// Returns a sequence, so one element can report more than one angle, while SetAngle sets a
        /// single one.
        /// </summary>
        IEnumerable<Angle> GetAngles(IElement element);
    }
}
