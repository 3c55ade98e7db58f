/*
 * Collects the enclosure system definitions of a project that still need importing and wraps each
 * in an item view. Indices the caller names as legacy are skipped. Every other index is loaded and
 * converted to learn its database id. It is kept only if that id is neither already stored as a
 * compatible entry nor already taken earlier in the same call. When the project's stored id
 * differs from the converted one, a fix operation is run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Sync;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class SystemDefinitionExtractor : IItemFilter
    {
        private readonly IArchiveCodec systemDefinitionManager;
        private readonly IRecordLookup converter;
        private readonly IDismissableProvider fixOperationFactory;
        private readonly IProjectInfo appCustomization;
        private readonly IFieldLookup systemDefinitionItemImporterFactory;

        public SystemDefinitionExtractor(IArchiveCodec systemDefinitionManager, IRecordLookup converter, IFieldLookup systemDefinitionItemImporterFactory, IDismissableProvider fixOperationFactory, IProjectInfo appCustomization)
        {
            Guard.NotNull(systemDefinitionManager, "systemDefinitionManager");
            Guard.NotNull(converter, "converter");
            Guard.NotNull(systemDefinitionItemImporterFactory, "systemDefinitionItemImporterFactory");
            Guard.NotNull(fixOperationFactory, "fixOperationFactory");
            Guard.NotNull(appCustomization, "appcustomization");
            this.systemDefinitionItemImporterFactory = systemDefinitionItemImporterFactory;
            this.systemDefinitionManager = systemDefinitionManager;
            this.converter = converter;
            this.fixOperationFactory = fixOperationFactory;
            this.appCustomization = appCustomization;
        }

        public IEnumerable<IItemView> GetSystemDefinitions(SourceTarget project, IEnumerable<int> legacyIndices = null)
        {
            // A missing index list is treated as empty, so every index is considered.
            if (legacyIndices == null)
            {
                legacyIndices = new int[0];
            }
            return this.GetEntries(project, legacyIndices).Select(CreateImporter);
        }

        private IEnumerable<IArchiveEntry> GetEntries(SourceTarget project, IEnumerable<int> legacyIndices)
        {
            int systemDefinitionCount = project.GetValue("Enclosures.SystemDefinitionCount", 0);
            // A zero, negative or missing count gives an empty result.
            if (systemDefinitionCount <= 0)
            {
                return new IArchiveEntry[0];
            }
            return this.CollectEntries(project, systemDefinitionCount, legacyIndices);
        }

        private IEnumerable<IArchiveEntry> CollectEntries(SourceTarget project, int systemDefinitionCount, IEnumerable<int> legacyIndexList)
        {
            var systemDefinitions = new List<IArchiveEntry>();
            var alreadyImportedIds = new HashSet<string>();
            var legacyIndices = new HashSet<int>(legacyIndexList);
            for (var i = 0; i < systemDefinitionCount; ++i)
            {
                if (!legacyIndices.Contains(i))
                {
                    var systemDefinitionIdKey = string.Format("Enclosures.SystemDefinition[{0}].DatabaseId", i);
                    string text = null;
                    // When the stored id already refers to an imported, compatible entry, the
                    // index is skipped before its entry is loaded or converted.
                    bool containsKey = project.ContainsKey(systemDefinitionIdKey);
                    if (containsKey)
                    {
                        text = project.GetValue(systemDefinitionIdKey, string.Empty);
                        if (this.IsAlreadyImported(text))
                        {
                            continue;
                        }
                    }
                    // Load and Convert also run when the project has no DatabaseId key for this
                    // index; containsKey then stops FixDatabaseId from acting.
                    var fromLegacy = systemDefinitionManager.Load(project, i);
                    string convertedId = converter.Convert(fromLegacy).Id;
                    this.FixDatabaseId(project, containsKey, text, convertedId);
                    // Example: indices 0 and 2 both convert to id X, which is not in the store.
                    // Index 0 is kept and index 2 is dropped as a duplicate within this call.
                    bool flag2 = !this.IsAlreadyImported(convertedId) && !alreadyImportedIds.Contains(convertedId);
                    if (flag2)
                    {
                        alreadyImportedIds.Add(convertedId);
                        systemDefinitions.Add(fromLegacy);
                    }
                }
            }
            return systemDefinitions;
        }

        private void FixDatabaseId(SourceTarget project, bool containsKey, string oldId, string newId)
        {
            if (containsKey && oldId != newId)
            {
                // The fix operation is opened for the old and new ids and dismissed at once.
                fixOperationFactory.Open(project, oldId, newId).Dismiss();
            }
        }

        private bool IsAlreadyImported(string id)
        {
            var loudspeakerOpt = systemDefinitionManager.Query(id);
            if (loudspeakerOpt.IsEmpty)
            {
                return false;
            }
            // The same rule as CompatibleItemImporter.IsCompatible: both the fixed flag and the
            // flag under appCustomization.Version must be "true", and only then does Find decide.
            bool flag = loudspeakerOpt.Value.Metadata["FocusCompatibilityV3_1_13"] == "true" && loudspeakerOpt.Value.Metadata[appCustomization.Version] == "true";
            if (flag)
            {
                return systemDefinitionManager.Find(id).HasValue;
            }
            return false;
        }

        private IItemView CreateImporter(IArchiveEntry entry)
        {
            return systemDefinitionItemImporterFactory.FindField(entry);
        }
    }
}
