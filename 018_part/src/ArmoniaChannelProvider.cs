using System;
using System.ServiceModel;
using PowersoftSDK.Audio.Common.WCFService;

public class ArmoniaChannelProvider : ChannelProvider
{
    /// <summary>
    /// Created on the first CreateChannel call and reused for every later channel.
    /// </summary>
    private ChannelFactory<IArmoniaWCFService>? channelFactory;

    // Configura el canal con tamaños de mensaje y cuotas de lectura máximos
    private void InitializeFactory()
    {
        var address = new EndpointAddress(new Uri(ArmoniaSettings.Default.ServiceAddress));
        
        // The int.MaxValue limits lift WCF's default message size and reader quotas, so large
        // schema responses are not rejected.
        var binding = new WSHttpBinding
        {
            MaxBufferPoolSize = int.MaxValue,
            MaxReceivedMessageSize = int.MaxValue,
            ReaderQuotas =
            {
                MaxArrayLength = int.MaxValue,
                MaxBytesPerRead = int.MaxValue,
                MaxDepth = int.MaxValue,
                MaxNameTableCharCount = int.MaxValue,
                MaxStringContentLength = int.MaxValue
            }
        };
        // The security mode is a setting, as the address is: message security unless set otherwise.
        binding.Security.Mode = ArmoniaSettings.Default.SecurityMode;

        channelFactory = new ChannelFactory<IArmoniaWCFService>(binding, address);

        // Ampliar el número máximo de objetos serializables en cada operación del contrato
        foreach (System.ServiceModel.Description.OperationDescription operation in channelFactory.Endpoint.Contract.Operations)
        {
            // Find returns null for operations without a data contract serializer behavior, and
            // those operations are left unchanged.
            var behavior = operation.Behaviors.Find<System.ServiceModel.Description.DataContractSerializerOperationBehavior>();
            if (behavior != null)
            {
                behavior.MaxItemsInObjectGraph = int.MaxValue;
            }
        }
    }

    public IArmoniaChannel CreateChannel()
    {
        if (channelFactory == null)
        {
            InitializeFactory();
        }

        // The null-forgiving operator holds because InitializeFactory either assigns
        // channelFactory or throws.
        return new ArmoniaChannel(channelFactory!.CreateChannel());
    }
}
