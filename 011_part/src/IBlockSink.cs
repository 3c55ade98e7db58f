/// <summary>
/// Receiver that takes audio blocks one at a time through Consume.
/// </summary>
public interface IBlockSink
{
    void Consume(IAudioBlock block);
}
