namespace Geometry
{
    /// <summary>
    /// The strategy of the area selection (auto splay): its angle-limit choices, which the area
    /// selection stores as the codes 0 to 2 (the current limits, the tilt angle kept, user-defined
    /// limits), are, in that order, the system modes EnumMapping maps to gteu (Equal, FSUnequal,
    /// RESUnequal): one value under both names.
    /// </summary>
    public enum SelectionStrategy
    {
        currentAngleLimits,
        tiltAngleKept,
        userDefinedLimits,
        Equal = currentAngleLimits,
        FSUnequal = tiltAngleKept,
        RESUnequal = userDefinedLimits
    }
}
