using PowersoftSDK.Audio.Common.WCFService;

/// <summary>
/// An open connection to the Armonia service; CloseChannel ends it.
/// </summary>
public interface IArmoniaChannel
{
    IArmoniaWCFService Service { get; }

    void CloseChannel();
}
