using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// The sound-source type a system definition declares: the display text of the type its
    /// placement kind stands for ("Line array", "Cluster", "Loudspeaker"; "Unknown" otherwise).
    /// </summary>
    [Export]
    internal class SoundSourceTypeMapper : ISoundSourceTypeMapper
    {
        public string GetSoundSourceType(AcousticModel systemSpec)
        {
            return SystemTypeMapper.FromCode(systemSpec.Kind).ToText();
        }
    }
}
