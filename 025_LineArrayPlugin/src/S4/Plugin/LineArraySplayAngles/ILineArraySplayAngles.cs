namespace S4.Plugin.LineArraySplayAngles
{
    using S4.Plugin.LineArrayMechanics;
    using Angle = S4.Plugin.LineArrayMechanics.Angle;

    /// <summary>
    /// Reads and sets the splay angle from one box to the next.
    /// </summary>
    public interface ILineArraySplayAngles
    {
        void SetAngleToNextElement(IElement element, Angle angle);

        System.Collections.Generic.IEnumerable<Angle> GetAvailableAnglesToNextElement(IElement element);
    }
}
