/*
 * Reads a project file's pluginMetadata property as JSON and turns each parsed entry into a
 * PluginInfo with its default name and version. A file without that property yields an empty list.
 */
using System.Collections.Generic;
using BRASATRA.Focus.Sync;
using SupportUi;

namespace LineArrayPlugin
{
    [System.ComponentModel.Composition.Export]
    internal class PluginInfoGenerator : IPartSource
    {
        public IEnumerable<IPluginInfo> GetParts(ProjectFile projectFile)
        {
            Guard.NotNull((object)projectFile);
            if (!HasPluginMetadata(projectFile))
            {
                // Returns a fresh empty list, so panels can still show files that carry no plugin
                // metadata.
                return new List<IPluginInfo>();
            }

            IEnumerable<PersistedPluginMetadata> metadata = PersistedPluginMetadata.ParseJson(projectFile.Properties["pluginMetadata"]);
            return ToPluginInfos(metadata);
        }

        private IEnumerable<IPluginInfo> ToPluginInfos(IEnumerable<PersistedPluginMetadata> metadata)
        {
            List<IPluginInfo> pluginInfos = new List<IPluginInfo>();
            foreach (PersistedPluginMetadata entry in metadata)
            {
                // Entries keep the order in which ParseJson returns them.
                pluginInfos.Add(new PluginInfo() { Name = entry.DefaultName, Version = entry.Version });
            }

            return pluginInfos;
        }

        private bool HasPluginMetadata(ProjectFile projectFile)
        {
            return projectFile.Properties.ContainsKey("pluginMetadata");
        }
    }
}
