using System;
using System.Collections.Generic;
using S4.Plugin.TransferFunction;

namespace S4.Plugin.VirtualDSP.OutputFilters
{
    /// <summary>One output channel of a sound source: the box it belongs to and its input there.</summary>
    public interface IChannel
    {
        int InputIndex { get; }

        int BoxIndex { get; }
    }

    /// <summary>The output channels of a sound source as a plugin sees them.</summary>
    public interface IOutputChannelsAccess
    {
        event Action ChannelInfosChanged;

        IReadOnlyList<IChannel> ChannelInfos { get; }
    }

    /// <summary>Sets the output filter of a sound source's channel.</summary>
    public interface IOutputFilterAccess
    {
        void SetFilter(int channelIndex, ITransferFunction transferFunction);
    }
}
