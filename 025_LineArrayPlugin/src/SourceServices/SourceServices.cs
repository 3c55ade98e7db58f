namespace SourceServices
{
    using System.Collections.Generic;
    using LineArrayPlugin;

    /// <summary>
    /// The listing properties of a system definition: its name, maker and version text.
    /// </summary>
    public class SourceProperties
    {
        public SourceProperties(string name, string manufacturer, string model)
        {
            Name = name;
            Manufacturer = manufacturer;
            Model = model;
        }

        public string Name { get; private set; }

        public string Manufacturer { get; private set; }

        public string Model { get; private set; }
    }

    internal interface IPropertiesReader
    {
        SourceProperties GetProperties(AcousticModel systemSpec);
    }

    /// <summary>
    /// The extensions a system definition uses, as a metadata entry.
    /// </summary>
    internal interface IExtensionsCheck
    {
        AppHost.MetadataEntry GetExtensions(AcousticModel systemSpec);
    }

    /// <summary>
    /// The checksums of the files of a system definition.
    /// </summary>
    internal interface IChecksumProvider
    {
        IEnumerable<AppHost.ChecksumInfo> GetChecksums(AcousticModel systemSpec);
    }
}
