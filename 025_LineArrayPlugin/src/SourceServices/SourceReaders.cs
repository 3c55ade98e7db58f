namespace SourceServices
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using LineArrayPlugin;

    /// <summary>
    /// A system definition's name, maker and version text (its revision with two decimals, as the
    /// database item's version is read back).
    /// </summary>
    [Export]
    internal class PropertiesReader : IPropertiesReader
    {
        public SourceProperties GetProperties(AcousticModel systemSpec)
        {
            return new SourceProperties(systemSpec.Name, systemSpec.Manufacturer, systemSpec.phhp);
        }
    }

    /// <summary>
    /// Whether a system definition may be used in sub-arrays, as 021's "enableForSubArrays" entry
    /// that the sound-source searches filter on.
    /// </summary>
    [Export]
    internal class ExtensionsCheck : S4Fs.Adapters.SubArrayFlagProvider, IExtensionsCheck
    {
        public AppHost.MetadataEntry GetExtensions(AcousticModel systemSpec)
        {
            return new AppHost.MetadataEntry(FlagName, FlagConverter.FormatFlag(systemSpec.EnableForSubArrays));
        }
    }

    /// <summary>
    /// The checksums of the files a system definition was built from, as the data engine reports
    /// them.
    /// </summary>
    [Export]
    internal class ChecksumProvider : IChecksumProvider
    {
        public IEnumerable<AppHost.ChecksumInfo> GetChecksums(AcousticModel systemSpec)
        {
            return systemSpec.Files.Select(file => new AppHost.ChecksumInfo(file.Path, file.Size, file.Name, file.Value)).ToList();
        }
    }
}
