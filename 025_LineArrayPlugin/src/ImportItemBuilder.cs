/*
 * Turns one binary payload into a ProjectFile record. The bytes are decoded into a SystemSpec,
 * from which properties, checksums and a set of feature strings are taken. The features feed the
 * compatibility check, whose result is added as one more feature before everything goes to the
 * project file factory, with the payload's hash as the first argument.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using S4.Sync;

namespace LineArrayPlugin
{
    [Export]
    internal class ImportItemBuilder : IRecordWriter
    {
        private readonly IServiceTwentyFour projectFileFactory;
        private readonly AppHost.ISourceReader sourceReader;
        private readonly IBlobDecoder decoder;
        private readonly SourceServices.IPropertiesReader propertiesReader;
        private readonly AppHost.IExternalsCheck externalsCheck;
        private readonly IReducer soundSourceTypeProvider;
        private readonly SourceServices.IExtensionsCheck extensionsCheck;
        private readonly IIdentified licenseCheck;
        private readonly IGroupMerger compatibilityCheck;
        private readonly SourceServices.IChecksumProvider checksumProvider;
        private readonly IStringSource metadataFactory;
        private readonly IWorkflowContext workflowContext;
        private readonly IServiceTwentyFive checksumFactory;

        /// <summary>
        /// No argument is checked for null here, so a missing dependency fails only when it is
        /// first used.
        /// </summary>
        public ImportItemBuilder(IServiceTwentyFour projectFileFactory, AppHost.ISourceReader sourceReader, IBlobDecoder decoder, SourceServices.IPropertiesReader propertiesReader, AppHost.IExternalsCheck externalsCheck, IReducer soundSourceTypeProvider, SourceServices.IExtensionsCheck extensionsCheck, IIdentified licenseCheck, IGroupMerger compatibilityCheck, SourceServices.IChecksumProvider checksumProvider, IStringSource metadataFactory, IWorkflowContext workflowContext, IServiceTwentyFive checksumFactory)
        {
            this.projectFileFactory = projectFileFactory;
            this.sourceReader = sourceReader;
            this.decoder = decoder;
            this.propertiesReader = propertiesReader;
            this.externalsCheck = externalsCheck;
            this.soundSourceTypeProvider = soundSourceTypeProvider;
            this.extensionsCheck = extensionsCheck;
            this.licenseCheck = licenseCheck;
            this.compatibilityCheck = compatibilityCheck;
            this.checksumProvider = checksumProvider;
            this.metadataFactory = metadataFactory;
            this.workflowContext = workflowContext;
            this.checksumFactory = checksumFactory;
        }

        public ProjectFile BuildImportItem(IBinaryPayload payload)
        {
            var systemSpec = decoder.Decode(payload.Bytes);
            // The reader gets the raw bytes with an empty dictionary, so no extra named byte
            // arrays are supplied.
            var persistable = sourceReader.Read(payload.Bytes, new Dictionary<string, byte[]>());
            var soundSourceProperties = propertiesReader.GetProperties(systemSpec);
            var compatibilityFeatures = this.CollectFeatures(payload.FileName, systemSpec);
            var compatibilities = this.BuildCompatibility(compatibilityFeatures);
            // Throws ArgumentException if a feature already uses the compatibility key.
            compatibilityFeatures.Add(compatibilities.Key, compatibilities.Value);
            // Select is deferred, so CreateChecksum runs only when the factory enumerates
            // checkSums, and again on each enumeration.
            var checkSums = checksumProvider.GetChecksums(systemSpec).Select(this.CreateChecksum);
            var result = projectFileFactory.Create(
                    payload.Hash,
                    persistable,
                    soundSourceProperties.Name,
                    soundSourceProperties.Manufacturer,
                    workflowContext,
                    soundSourceProperties.Model,
                    "",
                    Enumerable.Empty<string>(),
                    compatibilityFeatures,
                    new List<ProjectAttachment>(),
                    checkSums);
            return result;
        }

        private AppHost.MetadataEntry BuildCompatibility(Dictionary<string, string> features)
        {
            // Every key the check asks for must be among the collected features, or the indexer
            // throws KeyNotFoundException. The check sees only these entries, not the whole
            // feature set.
            var compatibilityInputs = this.compatibilityCheck.RequiredMetadataKeys.Select((key) => new AppHost.MetadataEntry(key, features[key])).ToList();
            var compatibilities = this.compatibilityCheck.CreateCompatibilityEntry(compatibilityInputs);
            return compatibilities;
        }

        private Dictionary<string, string> CollectFeatures(string fileName, SystemSpec systemSpec)
        {
            var hasExternals = this.externalsCheck.CheckExternals(fileName);
            var pluginMetadata = this.soundSourceTypeProvider.GetSoundSourceTypeItem(systemSpec);
            var extensions = this.extensionsCheck.GetExtensions(systemSpec);
            var source = this.licenseCheck.CheckLicense(systemSpec);
            var directivityTypes = this.metadataFactory.CreateMetadataItem(systemSpec);
            // The initializer calls Add for each pair, so two providers returning the same key
            // throw ArgumentException. "ExternalSpeakerDllVersion" is always empty and
            // "hasExternals" is always "false", so a check that reads hasExternals from these
            // features receives "false".
            var compatibilityFeatures = new Dictionary<string, string>
            {
                { hasExternals.Key, hasExternals.Value },
                { pluginMetadata.Key, pluginMetadata.Value },
                { extensions.Key, extensions.Value },
                { "ExternalSpeakerDllVersion", string.Empty },
                { "hasExternals", "false" },
                { directivityTypes.Key, directivityTypes.Value },
                { source.Key, source.Value },
            };
            return compatibilityFeatures;
        }

        private ChecksumRecord CreateChecksum(AppHost.ChecksumInfo checksum)
        {
            return checksumFactory.Create(checksum.Path, checksum.Size, checksum.Name, checksum.Value);
        }
    }
}
