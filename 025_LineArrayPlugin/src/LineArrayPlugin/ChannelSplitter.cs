using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>Turns a sound source's channel filters into the FIR filters that are written or sent.</summary>
    internal static class ChannelSplitter
    {
        /// <summary>One FIR a channel, designed with the export settings, in channel order.</summary>
        public static List<ChannelTarget> tbrx(IEnumerable<PathAttenuation> channels, IParameterSet2 settings)
        {
            return channels.Select(channel => FirFilterDesigner.DesignFir(channel, settings)).ToList();
        }
    }
}
