using System.Collections.Generic;
using BRASATRA.VirtualDSP.Schema;

namespace LineArrayPlugin
{
    /// <summary>A schema source that must be set up (types registered, connection opened) before use.</summary>
    internal interface IInitializable
    {
        void Initialize();
    }

    /// <summary>
    /// The names 025 calls 018's schema repositories by: GetSchemas for the descriptors, Publish for
    /// the channel groups, WriteCabinetSet for one group.
    /// </summary>
    internal static class SchemaSourceNames
    {
        public static IEnumerable<DspDescriptor> GetSchemas(this SchemaRepositoryBase source)
        {
            return source.GetDspDescriptors();
        }

        public static void Publish(this SchemaRepositoryBase source, IList<ChannelGroupSource> sets)
        {
            source.SetChannelGroups(sets);
        }

        public static void WriteCabinetSet(this SchemaRepositoryBase source, ChannelGroupSource set)
        {
            source.SetChannelGroup(set);
        }
    }
}
