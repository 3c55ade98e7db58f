/*
 * Creates an OutputChannelsAccess for a workspace item. Every instance it returns shares the
 * single IOpener2 injected at construction.
 */
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using S4.Plugin.VirtualDSP.OutputFilters;


namespace LineArrayPlugin
{
    [Export]
    internal class OutputChannelsAccessFactory : IOutputChannelProvider
    {
        private readonly IOpener2 opener;


        public OutputChannelsAccessFactory([NotNull] IOpener2 channelOpener)
        {
            opener = channelOpener;
        }


        [NotNull]
        public IOutputChannelsAccess GetChannels([NotNull] IWorkspaceItem item)
        {
            // A new object is built on each call, and nothing is cached per item.
            return new OutputChannelsAccess(item, opener);
        }
    }
}
