/*
 * Wraps any given string, unchecked, as a metadata entry under the fixed name "soundSourceType".
 */
namespace S4Fs.Adapters
{
    using System.ComponentModel.Composition;
    using s4fs;
    using SourceOption = SpeakerBundles.MetadataEntry;

    [Export]
    public class SourceTypeProvider : ISourceTypeProvider
    {
        public SourceOption CreateSourceType(string sourceType)
        {
            return new SourceOption("soundSourceType", sourceType);
        }
    }
}
