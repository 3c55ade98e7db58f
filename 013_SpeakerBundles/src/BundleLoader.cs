/*
 * Sends a load request to whichever registered specific loader can handle the path. A missing file
 * is logged as an error and answered with the ihkt result. Otherwise every loader's TryLoad runs,
 * and only results whose mypj is true are kept; two or more such results count as an error.
 */
namespace SpeakerBundles
{
    using System.IO.Abstractions;
    using System.Linq;
    using global::BRASATRA.ObjectModel.Interfaces;
    using System;
    using System.Collections.Generic;
    using BRASATRA.ObjectModel.Logging;
    using System.ComponentModel.Composition;

    [Export]
    public class BundleLoader : IBundleLoader
    {
        private readonly IFileSystem fileSystem;
        private readonly IEnumerable<ISpecificBundleLoader> loaders;

        public BundleLoader(IFileSystem fileSystem, IEnumerable<ISpecificBundleLoader> loaders)
        {
            this.fileSystem = fileSystem;
            this.loaders = loaders;
        }

        public LoadResult<IFileBundle> LoadBundles(string path, ILog log)
        {
            if (!this.fileSystem.FileInfo.New(path).Exists)
            {
                log.AddEntry(new LogEntry(LogEntryType.Error, ErrorMessages.NoValidFileBundleUnderPath, path, string.Empty));
                return (LoadResult<IFileBundle>)LoadResultFactory<IFileBundle>.ihkt();
            }

            // Every loader is called, even after one has succeeded, and ToArray forces all the
            // calls so the count below sees every match; each TryLoad may also write to the log.
            var results = (from loader in this.loaders
                        select loader.TryLoad(path, log) into result
                        where result.mypj
                        select result).ToArray();

            // Throws rather than picking one, so loaders that claim the same file fail loudly.
            if (2 <= results.Length) throw new InvalidOperationException(string.Format("There should only be one ISpecificFileBundleLoader being able to load a file."));

            // With no match, SingleOrDefault yields null and the ihkt result is returned, as for a
            // missing file, but without a log entry here.
            return results.SingleOrDefault() ?? (LoadResult<IFileBundle>)LoadResultFactory<IFileBundle>.ihkt();
        }
    }
}
