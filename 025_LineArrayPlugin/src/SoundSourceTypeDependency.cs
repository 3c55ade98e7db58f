namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using AppHost.Gll;

    /// <summary>
    /// Lists the soundsource types of a system definition.
    /// </summary>
    [Export]
    internal class SoundSourceTypeDependency : IStringEnumerator
    {
        private readonly ISoundSourceTypeMapper soundSourceTypeMapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSourceTypeDependency"/> class.
        /// </summary>
        /// <param name="soundSourceTypeMapper">Soundsource type mapper.</param>
        public SoundSourceTypeDependency(ISoundSourceTypeMapper soundSourceTypeMapper)
        {
            this.soundSourceTypeMapper = soundSourceTypeMapper;
            Guard.AssertIsNotNull(soundSourceTypeMapper, "soundSourceTypeMapper");
        }

        /// <summary>
        /// Gets the soundsource types of the given system definition.
        /// </summary>
        /// <param name="systemSpec">System definition.</param>
        /// <returns>Soundsource types.</returns>
        public IEnumerable<string> GetSoundSourceTypes(SystemSpec systemSpec)
        {
            // Each system definition maps to a single soundsource type. It is wrapped in a list so
            // callers can treat it as a set of types.
            return new List<string> { this.soundSourceTypeMapper.GetSoundSourceType(systemSpec) };
        }
    }
}
