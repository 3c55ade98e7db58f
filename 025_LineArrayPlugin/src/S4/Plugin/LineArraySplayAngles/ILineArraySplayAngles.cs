using S4.Plugin.LineArrayMechanics;

namespace S4.Plugin.LineArraySplayAngles
{
    /// <summary>
    /// Reads and sets the splay angle from one box to the next.
    /// </summary>
    public interface ILineArraySplayAngles
    {
        void SetAngleToNextElement(IElement element, Angle angle);

        System.Collections.Generic.IEnumerable<Angle> GetAvailableAnglesToNextElement(IElement element);
    }
}
