/*
 * Reads DSP device schemas from the Armonia WCF service and writes channel groups back to it.
 * Every service call goes through Execute, which opens a fresh channel from the provider, runs one
 * operation, throws on any Error-level return message and closes the channel even on failure.
 * GetSchemas first fetches the supported type list and then one schema per type, so n types cost n
 * + 1 channels, and both the read and the write path call it. Writing matches each group node to a
 * schema by unique type name before sending the whole configuration in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PowersoftSDK.Audio.Common.WCFService;
using PowersoftSDK.Audio.Common.WCFService.Common;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;
using DspDescriptor = BRASATRA.VirtualDSP.Schema.DspDescriptor;

/// <summary>
/// Repositorio de esquemas DSP usando el servicio WCF Armonia.
/// </summary>
public class DspSchemaRepository : SchemaRepositoryBase, IDisposable
{
    private readonly ChannelProvider channelProvider;

    public DspSchemaRepository(ChannelProvider channelFactory)
    {
        if (channelFactory == null)
        {
            throw new ArgumentNullException(nameof(channelFactory));
        }

        this.channelProvider = channelFactory;
    }

    /// <summary>
    /// The schemas are fetched when this is called, but each one is converted only as the result is
    /// enumerated.
    /// </summary>
    public IEnumerable<DspDescriptor> GetDspDescriptors()
    {
        return GetSchemas().Select(DspSchemaConverter.ToDspConfig);
    }

    public void SetChannelGroups(IList<ChannelGroupSource> groups)
    {
        // Schemas are fetched fresh on every write, and the groups are built before the write
        // channel opens, so if building throws, nothing is sent.
        DSPSchema[] schemas = GetSchemas().ToArray();
        LogicalProcessingGroup[] lPGroups = BuildGroups(groups, schemas).ToArray();

        Execute(delegate (IArmoniaWCFService svc)
        {
            return svc.SetProcessingConfiguration(lPGroups);
        });
    }

    public void SetChannelGroup(ChannelGroupSource group)
    {
        SetChannelGroups(new List<ChannelGroupSource> { group });
    }

    public IEnumerable<ChannelGroupSource> GetChannelGroups()
    {
        return new List<ChannelGroupSource>();
    }

    public void RemoveChannelGroup(long groupId)
    {
    }

    public void Dispose()
    {
    }

    /// <summary>Ejecuta una llamada al servicio y gestiona la conexión.</summary>
    private void Execute(Func<IArmoniaWCFService, ReturnMessage[]> operation)
    {
        // Stays null until CreateChannel succeeds, so the finally closes only a channel that was
        // actually opened.
        IArmoniaChannel channel = null;
        try
        {
            channel = channelProvider.CreateChannel();
            // Return messages are checked while the channel is still open. An Error message
            // throws, and the finally then closes the channel.
            CheckReturnMessages(operation(channel.Service));
        }
        finally
        {
            channel?.CloseChannel();
        }
    }

    /// <summary>Obtiene los esquemas de los tipos de dispositivo soportados por el servidor Armonia.</summary>
    private IEnumerable<DSPSchema> GetSchemas()
    {
        // Captured by the delegate and set through the service's out parameter.
        DSPTypeInfo[]? supportedDeviceTypes = null;

        Execute(delegate (IArmoniaWCFService svc)
        {
            return svc.GetSupportedDeviceTypes(out supportedDeviceTypes);
        });

        // A null type list from the service counts as no supported types and gives an empty
        // result.
        supportedDeviceTypes ??= Array.Empty<DSPTypeInfo>();

        var schemas = new List<DSPSchema>();

        foreach (DSPTypeInfo dspTypeInfo in supportedDeviceTypes)
        {
            DSPTypeInfo tempInfo = dspTypeInfo!;
            DSPSchema? dspSchema = null;

            Execute(delegate (IArmoniaWCFService svc)
            {
                return svc.GetDeviceTypeSchema(tempInfo, out dspSchema);
            });

            // Types whose schema comes back null are dropped, so the result can be shorter than
            // the type list.
            if (dspSchema != null)
            {
                schemas.Add(dspSchema);
            }
        }

        return schemas;
    }

    /// <summary>Comprueba si alguno de los mensajes de respuesta indica un error.</summary>
    private static void CheckReturnMessages(IEnumerable<ReturnMessage> returnMessages)
    {
        // Only Error-level messages matter, and other levels pass silently. The first error
        // throws, so any later ones are not reported.
        foreach (ReturnMessage errorMessage in returnMessages.Where(rm => rm.Level == ErrorLevel.Error))
        {
            throw new ArmoniaServiceException(ArmoniaServiceException.ErrorCode.Operation, $"ArmoniaService: {errorMessage.Level} : {errorMessage.Code} : {errorMessage.Message}");
        }
    }

    /// <summary>
    /// Builds one group per source, in source order, and applies each source's node settings to its
    /// group.
    /// </summary>
    private static List<LogicalProcessingGroup> BuildGroups(IList<ChannelGroupSource> sources, DSPSchema[] schemas)
    {
        var groups = new List<LogicalProcessingGroup>();

        foreach (ChannelGroupSource source in sources)
        {
            LogicalProcessingGroup group = CreateGroup(source, schemas);
            ApplyNodeSettings(group, source);
            groups.Add(group);
        }

        return groups;
    }

    private static LogicalProcessingGroup CreateGroup(ChannelGroupSource source, DSPSchema[] schemas)
    {
        // Looks up one schema per node, in node order. A node whose type name matches no schema
        // gets null, and two schemas with that name make SingleOrDefault throw.
        IEnumerable<DSPSchema> dspSchemas = source.tcfu.Select(node => FindSchema(node, schemas));
        return ProcessingGroupFactory.rhbk(source.Name, source.tcfu, dspSchemas);
    }

    private static void ApplyNodeSettings(LogicalProcessingGroup group, ChannelGroupSource source)
    {
        // Pairs DSP i with node i and applies settings only where the DSP's type name equals the
        // node's.
        for (int i = 0; i < group.DSPs.Count(); i++)
        {
            DSP dsp = group.DSPs[i];
            DspNode node = source.tcfu[i];

            if (dsp.DSPType.UniqueTypeName == node.yxvr.pesn)
            {
                DspSettingsApplier.gbho(node, dsp);
            }
        }
    }

    private static DSPSchema FindSchema(DspNode node, IEnumerable<DSPSchema> schemas)
    {
        return schemas.SingleOrDefault(schema => schema.DSPType.UniqueTypeName == node.yxvr.pesn);
    }
}
