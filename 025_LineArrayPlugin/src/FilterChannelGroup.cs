/*
 * Builds a data object for a filter channel group with a single member. That member gathers one
 * filter channel per source key of the given Block, all made for the same legacy sound source and
 * calculation settings. The constructor checks its arguments, stores them, builds the channel
 * sequence and then the member. The channel sequence is a lazy LINQ query handed to uhef
 * unevaluated, so the channel factory runs whenever uhef enumerates it, once per enumeration.
 */
namespace LineArrayPlugin {
    using S4.ObjectModel.Interfaces;
    using System.Collections.Generic;
    using System.Linq;
    using Key = SurfaceMaterial;

    internal class FilterChannelGroup : DataObject2, IFilterChannelGroup, IDataSource {
        private readonly Block signalProcessor;
        private readonly IWorkspaceItem legacySoundSource;
        private readonly IPlacement calculationSettings;
        private readonly IProcessor filterChannelFactory;
        private readonly IFilterChannelGroupFactory filterChannelGroupFactory;

        public FilterChannelGroup(Block signalProcessor, IWorkspaceItem legacySoundSource, IPlacement calculationSettings, IProcessor filterChannelFactory, IFilterChannelGroupFactory filterChannelGroupFactory) : base(DataObjectType.FilterChannelGroup) {
            validateArguments(signalProcessor, legacySoundSource, calculationSettings, filterChannelFactory, filterChannelGroupFactory);
            // The fields must be set before createChannels and createMembers, because those
            // methods read them.
            this.filterChannelGroupFactory = filterChannelGroupFactory;
            this.filterChannelFactory = filterChannelFactory;
            this.calculationSettings = calculationSettings;
            this.legacySoundSource = legacySoundSource;
            this.signalProcessor = signalProcessor;
            IEnumerable<IFilterChannel> channels = createChannels();
            createMembers(channels);
        }

        /// <summary>
        /// After construction this list holds exactly one member.
        /// </summary>
        public IList<ChannelGroupMember> Members { get; private set; }

        public ChannelGroupMember PrimaryMember {
            get {
                // This is the single member created in the constructor; it is null only if Members
                // is empty.
                return Members.FirstOrDefault();
            }
        }

        private void createMembers(IEnumerable<IFilterChannel> channels) {
            Members = new List<ChannelGroupMember>();
            // The member takes its label from the legacy sound source.
            ChannelGroupMember member = filterChannelGroupFactory.uhef(channels, legacySoundSource.Label);
            Members.Add(member);
        }

        private IEnumerable<IFilterChannel> createChannels() {
            // Channels follow the order of the block's Sources keys.
            return signalProcessor.Sources.Select(createChannel);
        }

        private IFilterChannel createChannel(Key key) {
            // Each channel is made for the same item and settings and differs only in the key's
            // Id, which is passed as the frame.
            return filterChannelFactory.Process(legacySoundSource, calculationSettings, key.Id);
        }

        private static void validateArguments(Block signalProcessor, IWorkspaceItem legacySoundSource, IPlacement calculationSettings, IProcessor filterChannelFactory, IFilterChannelGroupFactory filterChannelGroupFactory) {
            Guard.NotNull(signalProcessor, "signalProcessor");
            Guard.NotNull(legacySoundSource, "legacySoundSource");
            Guard.NotNull(calculationSettings, "calculationSettings");
            Guard.NotNull(filterChannelFactory, "filterChannelFactory");
            Guard.NotNull(filterChannelGroupFactory, "filterChannelGroupFactory");
        }
    }
}
