/*
 * Wraps a WCF service proxy and shuts it down. A faulted proxy is aborted, because Close on a
 * faulted communication object throws, and a null proxy is ignored.
 */
using System.ServiceModel;
using PowersoftSDK.Audio.Common.WCFService;

public class ArmoniaChannel : IArmoniaChannel
{
    private readonly IArmoniaWCFService service;

    public ArmoniaChannel(IArmoniaWCFService service)
    {
        this.service = service;
    }

    public void CloseChannel()
    {
        if (this.service == null)
        {
            return;
        }

        var communicationObject = (ICommunicationObject)this.service;
        if (communicationObject.State == CommunicationState.Faulted)
        {
            communicationObject.Abort();
        }
        else
        {
            communicationObject.Close();
        }
    }

    public IArmoniaWCFService Service => this.service;
}
