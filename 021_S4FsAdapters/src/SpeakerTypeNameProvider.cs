/*
 * Maps a source's Kind to a display name through a static table: array, line and loudspeaker have
 * names, and any other kind yields "Unknown".
 */
namespace S4Fs.Adapters
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using s4fs;

    [Export]
    public class SpeakerTypeNameProvider : ISpeakerTypeNameProvider
    {
        /// <summary>
        /// The table is shared by all instances and is only read after it is initialized.
        /// </summary>
        private static readonly Dictionary<SourceData.SourceKind, string> Origins = new Dictionary<SourceData.SourceKind, string>
        {
            { SourceData.SourceKind.array, "Cluster" },
            { SourceData.SourceKind.line, "Line array" },
            { SourceData.SourceKind.loudspeaker, "Loudspeaker" },
        };

        public string GetTypeName(SourceData system)
        {
            return !Origins.ContainsKey(system.Kind)
                ? "Unknown" 
                : SpeakerTypeNameProvider.Origins[system.Kind];
        }
    }
}
