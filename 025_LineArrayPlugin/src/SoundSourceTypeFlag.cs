namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;
    using AppHost;
    using AppHost.Gll;

    /// <summary>
    /// Creates the soundsource type field.
    /// </summary>
    [Export]
    internal class SoundSourceTypeFlag : IReducer
    {
        private readonly ISoundSourceTypeMapper soundSourceTypeMapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSourceTypeFlag"/> class.
        /// </summary>
        /// <param name="soundSourceTypeMapper">Soundsource type mapper.</param>
        public SoundSourceTypeFlag(ISoundSourceTypeMapper soundSourceTypeMapper)
        {
            Guard.AssertIsNotNull(soundSourceTypeMapper, "soundSourceTypeMapper");

            this.soundSourceTypeMapper = soundSourceTypeMapper;
        }

        /// <summary>
        /// Gets the soundSourceType field.
        /// </summary>
        /// <param name="systemSpec">System definition.</param>
        /// <returns>SoundSourceType field.</returns>
        public DataMember GetSoundSourceTypeItem(SystemSpec systemSpec)
        {
            // "soundSourceType" is one of the names the sorter ignores as a dependency. Dependent
            // flags may therefore use it without an update operation producing it.
            return new DataMember("soundSourceType", this.soundSourceTypeMapper.GetSoundSourceType(systemSpec));
        }
    }
}
