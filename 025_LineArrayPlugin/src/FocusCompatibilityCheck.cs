/*
 * Derives a single "true" or "false" compatibility value, stored under FocusCompatibilityV3_1_13,
 * from three metadata entries: soundSourceType, hasExternals and pluginMetadata.
 * RequiredMetadataKeys tells callers which entries to supply. CreateCompatibilityEntry runs the
 * checks in a fixed order and returns "false" at the first failure. The sound source type also
 * picks a severity, which is handed with the plugin metadata to the injected key matcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using S4.Sync;

namespace LineArrayPlugin
{
    [Export]
    internal class FocusCompatibilityCheck : IGroupMerger
    {
        private const string TrueValue = "true";
        private const string FalseValue = "false";
        private const string LineArray = "Line array";
        private const string Loudspeaker = "Loudspeaker";
        private const string Cluster = "Cluster";
        private readonly string[] soundSourceTypes = new[]
        {
                LineArray,
                Loudspeaker,
                Cluster,
            };
        /// <summary>
        /// Holds exactly the three types in soundSourceTypes. Evaluate looks a type up here only
        /// after IsUnknownType has rejected any other value, so the indexer cannot miss.
        /// </summary>
        private readonly Dictionary<string, Severity2> severities = new Dictionary<string, Severity2>
        {
                { LineArray, Severity2.Medium },
                { Loudspeaker, Severity2.Low },
                { Cluster, Severity2.Critical },
            };
        private readonly IKeyMatcher pluginCompatibilityCheck;
        private readonly string compatibilityKey;
        private readonly IEnumerable<string> requiredMetadataKeys;

        public FocusCompatibilityCheck(IKeyMatcher pluginCompatibilityCheck)
        {
            Guard.NotNull(pluginCompatibilityCheck, "pluginCompatibilityCheck");
            this.pluginCompatibilityCheck = pluginCompatibilityCheck;
            compatibilityKey = "FocusCompatibilityV3_1_13";
            requiredMetadataKeys = new List<string>
            {
                    "soundSourceType",
                    "hasExternals",
                    "pluginMetadata",
                };
        }

        public string CompatibilityKey
        {
            get
            {
                return compatibilityKey;
            }
        }

        public IEnumerable<string> RequiredMetadataKeys
        {
            get
            {
                return requiredMetadataKeys;
            }
        }

        public AppHost.MetadataEntry CreateCompatibilityEntry(IEnumerable<AppHost.MetadataEntry> metadata)
        {
            var compatibilityArrary = this.Evaluate(metadata);
            return new AppHost.MetadataEntry(CompatibilityKey, compatibilityArrary);
        }

        private string Evaluate(IEnumerable<AppHost.MetadataEntry> metadata)
        {
            // GetValue uses Single, so each of the three keys must appear exactly once in the
            // input; otherwise an InvalidOperationException is thrown.
            var featureCompatibility = FocusCompatibilityCheck.GetValue(metadata, "soundSourceType");
            var pluginMetadata = FocusCompatibilityCheck.GetValue(metadata, "hasExternals");
            var pluginMetadata2 = FocusCompatibilityCheck.GetValue(metadata, "pluginMetadata");
            // This check must stay first, because an unknown type has no entry in severities and
            // the lookup below would throw KeyNotFoundException.
            if (this.IsUnknownType(featureCompatibility))
            {
                return "false";
            }
            // Example: "Cluster" with hasExternals "TRUE" passes, because the value is lower-cased
            // before comparing, while "Cluster" with "false" returns "false". Other types ignore
            // hasExternals.
            if (FocusCompatibilityCheck.IsClusterWithoutExternals(featureCompatibility, pluginMetadata))
            {
                return "false";
            }
            if (this.IsIncompatibleMetadata(pluginMetadata2, severities[featureCompatibility]))
            {
                return "false";
            }
            return "true";
        }

        private static string GetValue(IEnumerable<AppHost.MetadataEntry> metadata, string key)
        {
            return metadata.Single((entry) => entry.Key == key).Value;
        }

        private bool IsUnknownType(string soundSourceType)
        {
            // Matching is ordinal and case-sensitive, so "line array" counts as unknown.
            return !this.soundSourceTypes.Contains(soundSourceType);
        }

        private static bool IsClusterWithoutExternals(string soundSourceType, string hasExternals)
        {
            return (FocusCompatibilityCheck.Cluster == soundSourceType && hasExternals.ToLowerInvariant() != FocusCompatibilityCheck.TrueValue);
        }

        private bool IsIncompatibleMetadata(string pluginMetadata, Severity2 severity)
        {
            return !pluginCompatibilityCheck.IsCompatibleMetadata(pluginMetadata, severity);
        }
    }
}
