/*
 * Builds a GLL file bundle from a path, reading the whole file into memory and naming it as it is
 * listed in its directory. Paths that do not exist or lack a .gll extension give an empty result.
 */
namespace S4Fs.Adapters
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO.Abstractions;
    using System.Linq;
    using s4fs;
    using S4.ObjectModel.Interfaces;
    using BRASATRA.ObjectModel.Interfaces;
    using SourceAttribute = SpeakerBundles.IFile;
    using SourceFile = SpeakerBundles.BundleFile;
    using SourceRecord = SpeakerBundles.FileBundle;
    using SourceRequest = SpeakerBundles.IFileBundle;
    using SourceType = SpeakerBundles.DataType;

    [Export]
    public class GllSourceLoader : ISourceLoader
    {
        private readonly IFileSystem fileSystem;

        public GllSourceLoader(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        public IMaybe<SourceRequest> LoadGll(string filePath, ILog log)
        {
            const SourceType FileType = SourceType.Gll;

            if (!this.fileSystem.FileInfo.New(filePath).Exists || !this.IsGll(filePath))
            {
                return Maybe<SourceRequest>.ihkt();
            }

            var expectedGllFilename = this.fileSystem.Path.GetFileName(filePath);

            // The name is matched case-insensitively against the directory listing, so the bundle
            // takes the file's listed spelling: a path ending in "SPK.GLL" for a file listed as
            // "spk.gll" yields the name "spk.gll".
            var actual = this.fileSystem.DirectoryInfo.New(this.fileSystem.Path.GetDirectoryName(filePath))
                .GetFiles().FirstOrDefault(file => file.Name.ToLower() == expectedGllFilename.ToLower());

            var dataFile = new SourceRecord(FileType, new SourceFile(actual.Name, this.fileSystem.File.ReadAllBytes(filePath)), Array.Empty<SourceAttribute>());

            return Maybe<SourceRequest>.ihkt(dataFile);
        }

        /// <summary>
        /// ToLower makes ".GLL" and ".Gll" match, and it uses the current culture.
        /// </summary>
        private bool IsGll(string path) => this.fileSystem.Path.GetExtension(path).ToLower() == ".gll";
    }
}
