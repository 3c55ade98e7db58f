using System.Collections.Generic;
using System.Linq;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

internal static class ProcessingGroupFactory
{
    /// <summary>
    /// One DSP for each node, paired with the schemas by index, with an output entry for each
    /// output of its schema. A node without a schema keeps its own type name, which the service
    /// then refuses.
    /// </summary>
    public static LogicalProcessingGroup rhbk(string name, IList<DspNode> nodes, IEnumerable<DSPSchema> schemas)
    {
        DSP[] dsps = nodes.Zip(schemas, (node, schema) => new DSP
        {
            DSPType = schema?.DSPType ?? new DSPTypeInfo { UniqueTypeName = node.yxvr.pesn },
            Label = node.Label,
            Outputs = Enumerable.Range(0, schema?.Outputs?.Length ?? 0)
                .Select(i => new OutputProcessing { Index = i })
                .ToArray()
        }).ToArray();

        return new LogicalProcessingGroup { Name = name, DSPs = dsps };
    }
}
