/*
 * Splits a project's enclosure system definitions between two import paths and returns one
 * combined list of item views. Import loads a payload per index from the searcher and picks the
 * indices that have a loaded payload and an AdditionalFileCount of 0. Those payloads go through
 * ImportNew, which skips any whose hash matches a compatible file already in the local database.
 * The same index list goes to the legacy filter, which handles the remaining indices, and its
 * views are appended after the new ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace LineArrayPlugin
{
    [Export]
    internal class CompatibleItemImporter : IItemProvider
    {
        private readonly IItemFilter legacyExtractItemImporterOperation;
        private readonly IItemSearcher genSystemFactory;
        private readonly IProjectInfo appCustomization;
        private readonly ISourceLoader genSystemBundleItemImporterFactory;
        private readonly DatabaseService localServer;
        private readonly IQueryObjectFactory standardQueryObjectFactory;

        public CompatibleItemImporter(IItemFilter legacyExtractItemImporterOperation, ISourceLoader genSystemBundleItemImporterFactory, DatabaseService localServer, IQueryObjectFactory standardQueryObjectFactory, IItemSearcher genSystemFactory, IProjectInfo appCustomization)
        {
            Guard.NotNull(legacyExtractItemImporterOperation, "legacyExtractItemImporterOperation");
            Guard.NotNull(genSystemBundleItemImporterFactory, "genSystemBundleItemImporterFactory");
            Guard.NotNull(localServer, "localServer");
            Guard.NotNull(standardQueryObjectFactory, "standardQueryObjectFactory");
            Guard.NotNull(genSystemFactory, "genSystemFactory");
            Guard.NotNull(appCustomization, "appCustomiztaion");
            this.genSystemBundleItemImporterFactory = genSystemBundleItemImporterFactory;
            this.localServer = localServer;
            this.standardQueryObjectFactory = standardQueryObjectFactory;
            this.genSystemFactory = genSystemFactory;
            this.appCustomization = appCustomization;
            this.legacyExtractItemImporterOperation = legacyExtractItemImporterOperation;
        }

        public IEnumerable<IItemView> Import(SourceTarget project)
        {
            // One slot per index from 0 to Enclosures.SystemDefinitionCount. Slots the searcher
            // could not fill stay empty, and GetLegacyIndices filters them out.
            CacheLookup<IBinaryPayload>[] enclosureOpts = this.LoadSystemDefinitions(project);
            var legacyEnclosureIndices = CompatibleItemImporter.GetLegacyIndices(project, enclosureOpts);
            // Only indices whose slot has a value are chosen, so .Value is read only on filled
            // slots.
            var maybeNewSystemDefinitions = legacyEnclosureIndices.Select((index) => enclosureOpts[index].Value).ToArray();
            var fromNewSystemDefinitions = this.ImportNew(maybeNewSystemDefinitions);
            // The legacy path gets the same index list so that it can leave those indices out.
            fromNewSystemDefinitions.AddRange(this.ExtractLegacy(project, legacyEnclosureIndices));
            return fromNewSystemDefinitions;
        }

        private IEnumerable<IItemView> ExtractLegacy(SourceTarget project, List<int> legacyIndices)
        {
            return legacyExtractItemImporterOperation.GetSystemDefinitions(project, legacyIndices);
        }

        private List<IItemView> ImportNew(IBinaryPayload[] systemDefinitions)
        {
            var extracted = this.FetchExisting(systemDefinitions);
            var imported = new List<IItemView>();
            // A database file counts only when IsCompatible holds, so an existing but incompatible
            // file does not stop its payload from being imported again.
            var newExtracted = extracted.Where(IsCompatible).ToArray();
            foreach (var item in systemDefinitions)
            {
                // Example: payload hashes A and B, with a compatible database file whose Id is A,
                // give a list holding only the view loaded for B. Two payloads with the same hash
                // are both loaded.
                if (newExtracted.All((existing) => (existing.Id != item.Hash)))
                {
                    imported.Add(genSystemBundleItemImporterFactory.LoadSource(item));
                }
            }
            return imported;
        }

        private IEnumerable<ProjectFile> FetchExisting(IEnumerable<IBinaryPayload> systemDefinitions)
        {
            // One query covers every hash, so the database is asked once for the whole batch.
            var fetchResult = standardQueryObjectFactory.CreateQuery(
                systemDefinitions.Select((systemDefinition) => systemDefinition.Hash));
            var result = localServer.Execute<IEnumerable<ProjectFile>>(fetchResult);
            return result;
        }
        private static List<int> GetLegacyIndices(SourceTarget project, CacheLookup<IBinaryPayload>[] systemDefinitions)
        {
            var legacyEnclosureIndices = new List<int>();
            for (var i = 0; i < systemDefinitions.Length; ++i)
            {
                // The count key is read per index with a default of 0, so a missing key counts the
                // same as a stored 0.
                var additionalCountTemp = string.Format("Enclosures.SystemDefinition[{0}].AdditionalFileCount", i);
                if (project.GetValue(additionalCountTemp, 0) == 0 && systemDefinitions[i].HasValue)
                {
                    legacyEnclosureIndices.Add(i);
                }
            }
            return legacyEnclosureIndices;
        }
        private CacheLookup<IBinaryPayload>[] LoadSystemDefinitions(SourceTarget project)
        {
            var systemDefinitionCount = CompatibleItemImporter.GetSystemDefinitionCount(project);
            return Enumerable.Range(0, systemDefinitionCount).Select((index) =>
            {
                var systemDefinitionTemp = genSystemFactory.GetItem(project, index);
                return systemDefinitionTemp;
            }).ToArray();
        }

        private static int GetSystemDefinitionCount(SourceTarget project)
        {
            return project.GetValue("Enclosures.SystemDefinitionCount", 0);
        }

        private bool IsCompatible(ProjectFile file)
        {
            // Both the fixed FocusCompatibilityV3_1_13 flag and the flag under the key from
            // appCustomization.Version must be exactly "true"; a value such as "True" fails.
            return file.Metadata["FocusCompatibilityV3_1_13"] == "true" && file.Metadata[appCustomization.Version] == "true";
        }
    }
}
