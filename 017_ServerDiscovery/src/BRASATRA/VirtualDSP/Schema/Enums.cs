namespace BRASATRA.VirtualDSP.Schema
{
    /// <summary>
    /// Whether the user sees and may change a DSP block. Loads read a missing value as
    /// HiddenAndImmutable (2).
    /// </summary>
    public enum BlockAvailability
    {
        Unrestricted = 0,
        HiddenAndMutable = 1,
        HiddenAndImmutable = 2
    }

    /// <summary>
    /// How a FirLimit gives its allowed tap counts.
    /// </summary>
    public enum FIRLimitType
    {
        List = 0,
        Range = 1
    }

    /// <summary>
    /// How a ChannelPosition restricts the channel index of a block.
    /// </summary>
    public enum ChannelPositionType
    {
        Free = 0,
        FixedFromBegin = 1,
        FixedFromEnd = 2,
        RangeFromBegin = 3,
        RangeFromEnd = 4
    }

    /// <summary>
    /// Which remote device channel a channel schema stands for.
    /// </summary>
    public enum crmy
    {
        AdvanceDevice = 0
    }
}
