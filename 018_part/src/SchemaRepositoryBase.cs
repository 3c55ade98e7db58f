using System.Collections.Generic;
using DspDescriptor = BRASATRA.VirtualDSP.Schema.DspDescriptor;

/// <summary>
/// Where the descriptors of the DSP types a server supports come from, and where channel groups
/// are set.
/// </summary>
public interface SchemaRepositoryBase
{
    IEnumerable<DspDescriptor> GetDspDescriptors();

    void SetChannelGroups(IList<ChannelGroupSource> groups);

    void SetChannelGroup(ChannelGroupSource group);

    IEnumerable<ChannelGroupSource> GetChannelGroups();

    void RemoveChannelGroup(long groupId);
}
