namespace LineArrayPlugin
{
    using System.IO;

    /// <summary>
    /// The calculation cache's configuration: blocks of 4 MiB (Start), at most 64 results kept
    /// (End).
    /// </summary>
    internal class CalculationCachingConfiguration : ISpan
    {
        private const long BlockSize = 4L * 1024 * 1024;
        private const long BlockCount = 64;

        public long Start => BlockSize;

        public long End => BlockCount;
    }

    /// <summary>
    /// The temp folder the calculation cache's files go in: Symbol is its path (ending in a
    /// separator), Factor the free bytes on its drive.
    /// </summary>
    internal class TempFolderInformation : IUnitInfo
    {
        public string Symbol => Path.GetTempPath();

        public long Factor => new DriveInfo(Path.GetPathRoot(Symbol)).AvailableFreeSpace;
    }
}
