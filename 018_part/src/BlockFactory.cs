using BRASATRA.VirtualDSP.Schema;

/// <summary>
/// Positions of the blocks that the SDK's channel schemas convert to: a FIR may sit on any
/// channel, a delay on the channel at the given index.
/// </summary>
internal static class BlockFactory
{
    public static ChannelPosition ydlp(int index)
    {
        return ChannelPosition.CreateFixedFromBeginAt(index);
    }

    public static ChannelPosition ydlq()
    {
        return ChannelPosition.CreateFree();
    }
}
