/*
 * Turns a system definition into a JSON array of plugin metadata, stored under the field key
 * pluginMetadata. The same field is also offered through ISettingsFieldProvider, so SettingsFlag
 * and PluginMetadataFlag both write this value. PluginCompatibilityChecker later parses it with
 * PersistedPluginMetadata.ParseJson.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using BRASATRA.Focus.Sync;
    using AppHost;

    /// <summary>
    /// Provides the plugin metadata field (as the settings field a SettingsFlag stores, too).
    /// </summary>
    [Export]
    internal class PluginMetadataProvider : IStringSource, ISettingsFieldProvider
    {
        private readonly IItemSource pluginInfoFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginMetadataProvider"/> class.
        /// </summary>
        /// <param name="pluginInfoFactory">Plugin metadata provider.</param>
        public PluginMetadataProvider(IItemSource pluginInfoFactory)
        {
            Guard.AssertIsNotNull(pluginInfoFactory, "pluginInfoFactory");

            this.pluginInfoFactory = pluginInfoFactory;
        }

        /// <summary>
        /// See <see cref="IStringSource.CreateMetadataItem"/>.
        /// </summary>
        public DataMember CreateMetadataItem(SystemSpec content)
        {
            // The key is the same literal that ItemName returns; both must stay equal so that the
            // flag name matches the stored field name.
            return new DataMember("pluginMetadata", this.GatherPluginInfo(content));
        }

        /// <summary>
        /// See <see cref="IStringSource.ItemName" />.
        /// </summary>
        public string ItemName
        {
            get
            {
                return "pluginMetadata";
            }
        }

        string ISettingsFieldProvider.FieldName => ItemName;

        /// <summary>
        /// Forwards to CreateMetadataItem, so the settings field is identical to the metadata
        /// field.
        /// </summary>
        AppHost.MetadataEntry ISettingsFieldProvider.CreateField(AcousticModel systemSpec) => CreateMetadataItem(systemSpec);

        private string GatherPluginInfo(SystemSpec content)
        {
            try
            {
                // Each plugin info becomes one entry. Its Tags become
                // ExceptionsFromNecessityForGll, which the checker searches for the product name
                // Focus to invert NecessaryForGll.
                var infoJson = PersistedPluginMetadata.SerializeToJson(
                    this.pluginInfoFactory.GetItems(content).Select(
                        info => new PersistedPluginMetadata
                        {
                            DefaultName = info.DefaultPluginName,
                            Version = info.PluginVersion,
                            NecessaryForGll = info.PluginNecessaryForGll,
                            ExceptionsFromNecessityForGll = info.Tags.ToArray(),
                            MandatoryModules = info.AllStandardModules.ToArray(),
                            OptionalModules = info.AllOptionalModules.ToArray()
                        }));

                return infoJson;
            }
            catch (System.Exception e)
            {
                // Any failure is stored as plain text instead of JSON. ParseJson then throws on
                // it, so IsCompatibleMetadata returns false for such an entry.
                return string.Format("Error retrieving metadata from Gll: {0}", e.Message);
            }
        }
    }
}
