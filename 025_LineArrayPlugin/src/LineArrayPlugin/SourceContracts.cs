namespace LineArrayPlugin
{
    /// <summary>Makes the sound source of a system-definition entry (SoundSourceFactory2).</summary>
    internal interface IInstantiator
    {
        IWorkspaceItem Create(IArchiveEntry entry, IPlacement placement, ChannelInfo2 input, ChannelInfo2 output, ChainConfig chain, IObjectCollection objects);

        IWorkspaceItem Create(IArchiveEntry entry, IPlacement placement, ChannelInfo2 input, ChannelInfo2 output, ChainConfig chain);
    }

    /// <summary>Reads the loudspeaker data of a system-definition entry (SystemDefinitionProvider).</summary>
    internal interface IReader2
    {
        AcousticModel Load(IArchiveEntry entry);
    }

    /// <summary>Gives the flag filter of the edition's system-definition listing (FlagsFilterProvider).</summary>
    internal interface ISupplier
    {
        Support.FlagFilter Supply();
    }

    /// <summary>
    /// The filter choices of a line array's boxes by index (FilterAccessor): the stage filters and
    /// the input configuration of each box, read and set by key.
    /// </summary>
    internal interface IStringTable
    {
        /// <summary>Sets the filter of stage <paramref name="stageIndex"/> of a box to the definition <paramref name="key"/>.</summary>
        void Insert(int boxIndex, int stageIndex, string key);

        /// <summary>The key of the filter that stage <paramref name="stageIndex"/> of a box has.</summary>
        string Slice(int boxIndex, int stageIndex);

        /// <summary>The number of filter stages of a box.</summary>
        int Length(int boxIndex);

        /// <summary>Sets the input configuration of a box to <paramref name="key"/>.</summary>
        void Set(int boxIndex, string key);

        /// <summary>The key of a box's input configuration.</summary>
        string Get(int boxIndex);

        /// <summary>The number of filter definitions stage <paramref name="stageIndex"/> of a box can take.</summary>
        int Compare(int boxIndex, int stageIndex);
    }

    /// <summary>Groups the filter channels of a sound source under its label.</summary>
    internal interface IFilterChannelGroupFactory
    {
        ChannelGroupMember uhef(System.Collections.Generic.IEnumerable<IFilterChannel> channels, string label);
    }

    /// <summary>Puts all channels of a sound source into one group labelled with its name.</summary>
    [System.ComponentModel.Composition.Export]
    internal class FilterChannelGroupFactory : IFilterChannelGroupFactory
    {
        public ChannelGroupMember uhef(System.Collections.Generic.IEnumerable<IFilterChannel> channels, string label)
        {
            return new ChannelGroupBuilder().Build(channels, label);
        }
    }
}
