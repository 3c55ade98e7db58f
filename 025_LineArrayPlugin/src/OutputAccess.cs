/*
 * Exposes a sound source's output channels and per-channel output filters to the plugin SDK.
 * OutputChannelsAccess builds one channel descriptor per surface of the owning simulation source.
 * It rebuilds that list whenever the opened observer raises Opened and announces each rebuild
 * through ChannelInfosChanged. FilterAccess turns a transfer function into a path attenuation and
 * stores it on the filter entry at a channel index. InstanceModuleBinder and ModuleAttacher are
 * exported bindings whose two Bind overloads forward to one helper each, BindChannels or
 * AttachFilter.
 */
using S4.Plugin;
using S4.Plugin.TransferFunction;
using S4.Plugin.VirtualDSP.OutputFilters;
using S4.SoundSources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace LineArrayPlugin
{
    /// <summary>
    /// Provides access to the output channels of a sound source.
    /// </summary>
    internal class OutputChannelsAccess : IOutputChannelsAccess, IDisposable
    {
        /// <summary>
        /// Raised after every rebuild of the channel list. The first rebuild runs inside the
        /// constructor, before any caller could have subscribed.
        /// </summary>
        public event Action ChannelInfosChanged;
        /// <summary>
        /// Each rebuild replaces the list instead of changing it, so a reference taken earlier
        /// keeps showing the old channels.
        /// </summary>
        public IReadOnlyList<IChannel> ChannelInfos => this.channelInfos;
        /// <summary>
        /// The order matters here: the observer is opened and subscribed before the first build, so
        /// ChannelInfos is never null once construction returns.
        /// </summary>
        public OutputChannelsAccess(IWorkspaceItem soundSource, IOpener2 inputsChangeObserverFactory)
        {
            Guard.NotNull(soundSource, "soundSource");
            Guard.NotNull(inputsChangeObserverFactory, "soundSourceProcessorInputsChangeObserverFactory");
            this.soundSource = soundSource;
            this.inputsChangeObserver = inputsChangeObserverFactory.Open(soundSource);
            this.inputsChangeObserver.Opened += new Action(this.UpdateChannelInfos);
            this.UpdateChannelInfos();
        }
        /// <summary>
        /// Removing a freshly created delegate works because delegate equality compares target and
        /// method, so it matches the handler added in the constructor. After this call no further
        /// rebuilds happen.
        /// </summary>
        public void Dispose()
        {
            this.inputsChangeObserver.Opened -= new Action(this.UpdateChannelInfos);
        }
        /// <summary>
        /// Casts Owner3 to SimulationSource, so any other owner type makes the cast throw
        /// InvalidCastException. A source with no surfaces yields an empty list, and the event is
        /// still raised.
        /// </summary>
        private void UpdateChannelInfos()
        {
            this.channelInfos = new List<IChannel>();
            foreach (SurfaceMaterial key in ((SimulationSource)this.soundSource.Owner3).Surfaces)
            {
                // ChannelInfo takes the box index first and the input index second, so IndexOf gives
                // BoxIndex and Find gives InputIndex.
                this.channelInfos.Add(new ChannelInfo(this.soundSource.Owner3.IndexOf(key), this.soundSource.Owner3.Find(key)));
            }
            EventHelper.Raise(this.ChannelInfosChanged);
        }
        private readonly IWorkspaceItem soundSource;
        private readonly IOpenHandle inputsChangeObserver;
        private List<IChannel> channelInfos;

        private class ChannelInfo : IChannel
        {
            private readonly int inputIndex;
            private readonly int boxIndex;
            /// <summary>
            /// Immutable pair, holding the values exactly as UpdateChannelInfos computed them.
            /// </summary>
            public ChannelInfo(int boxIndex, int inputIndex)
            {
                this.boxIndex = boxIndex;
                this.inputIndex = inputIndex;
            }
            public int InputIndex => this.inputIndex;
            public int BoxIndex => this.boxIndex;
        }
    }
    [System.ComponentModel.Composition.Export]
    internal partial class InstanceModuleBinder : IModuleBinding<IToolWorkspace>, IModuleBinding<IDocumentEditor>
    {
        private readonly IOutputChannelProvider factory;
        public InstanceModuleBinder(IOutputChannelProvider factory)
        {
            Guard.NotNull(factory, "factory");
            this.factory = factory;
        }
        /// <summary>
        /// Both overloads do the same work, so a tool workspace and a document editor receive the
        /// same channel binding.
        /// </summary>
        public void Bind(PluginRegistration registration, IToolWorkspace workspace)
        {
            this.BindChannels(registration, workspace);
        }
        public void Bind(PluginRegistration registration, IDocumentEditor editor)
        {
            this.BindChannels(registration, editor);
        }
        /// <summary>
        /// Returns the enum's default value, the member whose underlying value is zero.
        /// </summary>
        public PluginInstanceModuleType ModuleType => default(PluginInstanceModuleType);
    }
    internal class FilterAccess : IOutputFilterAccess
    {
        public FilterAccess(IWorkspaceItem soundSource)
        {
            Guard.NotNull(soundSource, "soundSource");
            this.soundSource = soundSource;
        }
        /// <summary>
        /// After the range checks, replaces the Filter of the entry's Source with a new
        /// PathAttenuation. A null transferFunction at a valid index ends in a
        /// NullReferenceException when Frequencies is read.
        /// </summary>
        public void SetFilter(int channelIndex, ITransferFunction transferFunction)
        {
            if (channelIndex < 0)
                return;
            // Valid indices run from 0 to Count - 1; for example, with Count = 4 the indices 0 to 3
            // are accepted. Indices outside that range are ignored without an error, and
            // transferFunction is not read.
            if (channelIndex > this.Filters.Count - 1)
                return;

            // ToList copies both sequences, so later changes to the transfer function's sequences
            // do not reach the stored filter.
            this.Filters[channelIndex].Source.Filter = new PathAttenuation
                (
                    new FrequencyGrid(transferFunction.Frequencies.ToList()),
                    transferFunction.Values.ToList()
                );
        }
        /// <summary>
        /// The collection with output filters.
        /// </summary>
        private MappingPointCollection<FilterEntry> Filters => this.soundSource.Surface.Cache;
        private readonly IWorkspaceItem soundSource;
    }
    [System.ComponentModel.Composition.Export]
    internal partial class ModuleAttacher : IModuleBinding<IToolWorkspace>, IModuleBinding<IDocumentEditor>
    {
        /// <summary>
        /// Provider kept for AttachFilter, which both Bind overloads call.
        /// </summary>
        private readonly IOutputFilterProvider factory;
        public ModuleAttacher(IOutputFilterProvider factory)
        {
            this.factory = factory;
        }
        public void Bind(PluginRegistration registration, IToolWorkspace workspace)
        {
            this.AttachFilter(registration, workspace);
        }
        public void Bind(PluginRegistration registration, IDocumentEditor editor)
        {
            this.AttachFilter(registration, editor);
        }
        public PluginInstanceModuleType ModuleType => default(PluginInstanceModuleType);
    }
}
