/// <summary>
/// Opens connections to the Armonia service, one for each call.
/// </summary>
public interface ChannelProvider
{
    IArmoniaChannel CreateChannel();
}
