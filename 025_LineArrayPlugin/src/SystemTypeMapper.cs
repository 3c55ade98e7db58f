/*
 * Converts system definition types to and from display names, and spec placement kinds to
 * definition types, using two bidirectional maps. Inputs absent from a map produce the Unknown
 * type or the text "Unknown" instead of throwing.
 */
using BRASATRA.Focus.Model;
namespace LineArrayPlugin {
    internal static class SystemTypeMapper {
        private static readonly BiMap<string, SystemDefinitionType> typeNames = new BiMap<string, SystemDefinitionType>{
            {
                "Cluster", SystemDefinitionType.Cluster
            }, {
                "Line array", SystemDefinitionType.Linearray
            }, {
                "Loudspeaker", SystemDefinitionType.Loudspeaker
            }, {
                "Unknown", SystemDefinitionType.Unknown
            }
        };
        private static readonly BiMap<SystemSpec.PlacementKind, SystemDefinitionType>
            kindTypes = new BiMap<SystemSpec.PlacementKind, SystemDefinitionType>{
                {
                    SystemSpec.PlacementKind.Cluster, SystemDefinitionType.Cluster
                }, {
                    SystemSpec.PlacementKind.LineArray, SystemDefinitionType.Linearray
                }, {
                    SystemSpec.PlacementKind.Loudspeaker, SystemDefinitionType.Loudspeaker
                }
            };
        /// <summary>
        /// A type missing from the name map falls back to "Unknown".
        /// </summary>
        public static string ToText(this SystemDefinitionType type) {
            if (!typeNames.HasValue(type)) {
                return "Unknown";
            }
            return typeNames.KeyOf(type);
        }
        /// <summary>
        /// Text absent from the name map parses as Unknown.
        /// </summary>
        public static SystemDefinitionType ParseType(string text) {
            if (!typeNames.ContainsKey(text)) {
                return SystemDefinitionType.Unknown;
            }
            return typeNames.ValueOf(text);
        }
        /// <summary>
        /// Only the three mapped placement kinds translate; any other kind yields Unknown.
        /// </summary>
        public static SystemDefinitionType FromCode(SystemSpec.PlacementKind kind) {
            if (kindTypes.ContainsKey(kind)) {
                return kindTypes[kind];
            }
            return SystemDefinitionType.Unknown;
        }
    }
}
