namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using BRASATRA.Focus.Sync;

    /// <summary>
    /// Analyzes the compatibility between the Gll its registered plugins
    /// and the plugins published to a Gll.
    /// </summary>
    [Export]
    internal class PluginCompatibilityChecker : IKeyMatcher
    {
        private const string FocusProductName = "Focus";

        private readonly IGroupedNames knownPluginIds;

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginCompatibilityChecker"/> class.
        /// </summary>
        /// <param name="knownPluginIds">Provider of the known plugin ids.</param>
        public PluginCompatibilityChecker(IGroupedNames knownPluginIds)
        {
            Guard.AssertIsNotNull(knownPluginIds, "pluginModules");

            this.knownPluginIds = knownPluginIds;
        }

        /// <summary>
        /// Returns wether or not the plugin metadata is compatible with the Gll, its plugins and modules.
        /// </summary>
        /// <param name="pluginMetadataJson">JSON-Serialized plugin metadata.</param>
        /// <param name="necessityContext">Product for which the update should be done.</param>
        /// <returns>True, if plugin metadata is compatible, false otherwise.</returns>
        public bool IsCompatibleMetadata(string pluginMetadataJson, Severity2 necessityContext)
        {
            // Missing metadata means there is nothing to check, so the entry counts as compatible.
            // Text that fails to parse counts as incompatible.
            if (string.IsNullOrEmpty(pluginMetadataJson))
            {
                return true;
            }

            IEnumerable<PersistedPluginMetadata> pluginMetadataSet;

            try
            {
                pluginMetadataSet = PersistedPluginMetadata.ParseJson(pluginMetadataJson);
            }
            catch (System.Exception)
            {
                return false;
            }

            // Every plugin must pass. An empty array is compatible.
            return pluginMetadataSet.All(m => this.IsPluginAndModuleCompatible(m, necessityContext));
        }

        private bool IsPluginAndModuleCompatible(PersistedPluginMetadata metadata, Severity2 necessityContext)
        {
            // Listing the product in the exceptions list inverts the stored necessity. For
            // example, NecessaryForGll true with "Focus" listed gives not necessary, and false
            // with "Focus" listed gives necessary.
            bool isNecessary = metadata.NecessaryForGll ^ metadata.ExceptionsFromNecessityForGll.Contains(FocusProductName);

            if (!isNecessary)
            {
                return true;
            }

            // A necessary plugin with neither mandatory nor optional modules is compatible.
            if (!metadata.MandatoryModules.Any() && !metadata.OptionalModules.Any())
            {
                // No modules required
                return true;
            }

            // Mandatory modules must be known for the requested product itself.
            if (!metadata.MandatoryModules.All(id => this.knownPluginIds.NamesByKey[necessityContext].Contains(id)))
            {
                return false;
            }

            // Optional modules are looser: they may be known for any product or appear among all
            // known names.
            List<string> knownPluginAndModuleIds = new List<string>(this.knownPluginIds.NamesByKey.SelectMany(x => x.Value));
            knownPluginAndModuleIds.AddRange(this.knownPluginIds.AllNames);

            return metadata.OptionalModules.All(id => knownPluginAndModuleIds.Contains(id));
        }
    }
}
