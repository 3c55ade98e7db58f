namespace Geometry
{
    /// <summary>
    /// How the views compare or limit things: the system modes of the data comparison (Equal,
    /// FSUnequal, RESUnequal, matching EnumMapping's gteu) and the angle-limit choices of the
    /// area selection (the current limits, the tilt angle kept, user-defined limits).
    /// </summary>
    public enum SelectionStrategy
    {
        Equal,
        FSUnequal,
        RESUnequal,
        currentAngleLimits,
        tiltAngleKept,
        userDefinedLimits
    }
}
