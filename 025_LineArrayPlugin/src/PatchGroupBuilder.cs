/*
 * Builds cabinet sets from workspace items and publishes them to a schema source. The constructor
 * initializes the source and caches its schemas, and Assign maps every item through BuildSet under
 * a lock before publishing the whole list in one call. BuildSet spreads an item's channels across
 * as many cabinets of the first cached schema as needed. Each active slot gets that channel's
 * input links and FIR stages, which are either flagged bypassed or designed from the channel's
 * attenuation.
 */
using System.Collections.Generic;
using System.Linq;
using CabinetSet = ChannelGroupSource;
using ISchemaSource = SchemaRepositoryBase;
using Schema2 = BRASATRA.VirtualDSP.Schema.DspDescriptor;
namespace LineArrayPlugin {
    internal class PatchGroupBuilder {
        private readonly ISchemaSource  source;
        private          List<Schema2>  schemas;
        private readonly object         syncRoot = new object();
        public PatchGroupBuilder(ISchemaSource schemaSource) {
            source = schemaSource;
            ((IInitializable)source).Initialize();
            LoadSchemas();
        }
        public void Assign(IEnumerable<IWorkspaceItem> items, IParameterSet2 parameters) {
            // The lock keeps concurrent Assign calls from interleaving their builds and publishes.
            lock (syncRoot) {
                List<CabinetSet> sets = items.Select((item) => BuildSet(item, parameters)).ToList();
                source.Publish(sets);
            }
        }
        private void LoadSchemas() {
            schemas = new List<Schema2>(source.GetSchemas());
        }
        private CabinetSet BuildSet(IWorkspaceItem item, IParameterSet2 parameters) {
            // Every cabinet of every item uses the first schema; First throws if the source
            // returned none.
            var schema          = schemas.First();
            var cabinets        = new List<Cabinet>();
            int slotsPerCabinet = schema.SlotCount;
            var channels        = item.Surface.Channels;
            bool bypass         = item.Surface.Mode == SoundSourceNetwork2.FilterMode.Bypass;
            var inputs          = BuildInputLinks(item);
            // Ceiling division: 10 channels with 4 slots per cabinet gives (10 + 3) / 4 = 3
            // cabinets, the last holding 2 channels.
            int cabinetCount    = (channels.Count + slotsPerCabinet - 1) / slotsPerCabinet;
            int channelIndex    = 0;
            int channelCount    = channels.Count;
            for (int cabinetIndex = 0; cabinetIndex < cabinetCount; cabinetIndex++) {
                var cabinet = new Cabinet(schema) {
                    Name = item.Label
                };
                foreach (var slot in cabinet.Slots.Where((candidate) => candidate.Definition.Kind == SlotKind.Active)) {
                    // Once every channel is placed, the remaining active slots of the last cabinet
                    // are left as the schema created them.
                    if (channelIndex > channelCount - 1) {
                        break;
                    }
                    // Input links are indexed by channel position, so channel n receives the nodes
                    // linked to matrix input n.
                    slot.Inputs = inputs[channelIndex];
                    FirStageGroup group = slot.Group;
                    if (group != null) {
                        if (bypass) {
                            group.Bypassed = true;
                            foreach (var filter in group.Filters) {
                                filter.Bypassed = true;
                            }
                        } else {
                            ConfigureGroup(group, channels[channelIndex], parameters);
                        }
                    }
                    FirStage stage = slot.Filter;
                    if (stage != null) {
                        if (bypass) {
                            stage.Bypassed = true;
                        } else {
                            ConfigureFilter(stage, channels[channelIndex], parameters);
                        }
                    }
                    // The index advances only for filled slots and carries over between cabinets,
                    // so cabinet 2 continues where cabinet 1 stopped.
                    channelIndex++;
                }
                cabinets.Add(cabinet);
            }
            return new CabinetSet(item.Content.Value, item.Label, cabinets);
        }
        /// <summary>
        /// Mutates the shared parameters: Unit becomes the target's default unit and Index the
        /// highest range index. A new FIR is then designed from the channel and those parameters,
        /// that range is selected on it, and it replaces the stage's target. Max throws if the
        /// target offers no ranges.
        /// </summary>
        private static void ConfigureFilter(FirStage filter, PathAttenuation channel, IParameterSet2 parameters) {
            filter.Bypassed = false;
            parameters.Unit = filter.Target.GetDefaultUnit();
            var ranges = filter.Target.GetRanges(parameters.Unit).ToArray();
            parameters.Index = ranges.Max((range) => range.GetIndex());
            var selected = ranges.First((range) => range.GetIndex() == parameters.Index);
            ChannelTarget target = FirFilterDesigner.DesignFir(channel, parameters);
            target.SelectRange(selected.Value);
            filter.Target = target;
        }
        /// <summary>
        /// Clears the group's bypass flag and redesigns every filter in it with the same channel
        /// and parameters.
        /// </summary>
        private static void ConfigureGroup(FirStageGroup group, PathAttenuation channel, IParameterSet2 parameters) {
            group.Bypassed = false;
            foreach (FirStage filter in group.Filters) {
                ConfigureFilter(filter, channel, parameters);
            }
        }
        /// <summary>
        /// Builds one node list per matrix input, taken from the available inputs at the linked
        /// indices. Indices past the end are dropped silently: with 3 available nodes, links {0, 5}
        /// yield only node 0.
        /// </summary>
        private static List<List<InputNode>> BuildInputLinks(IWorkspaceItem item) {
            var available  = CollectInputs(item.Host, item.Label, item.Content.Value);
            var matrix     = item.Surface.InputMatrix;
            int inputCount = matrix.InputCount;
            var links      = new List<List<InputNode>>();
            for (int inputIndex = 0; inputIndex < inputCount; inputIndex++) {
                var linked = matrix.GetLinks(inputIndex);
                var nodes  = new List<InputNode>();
                foreach (var index in linked) {
                    if (available.Count > index) {
                        nodes.Add(available[index]);
                    }
                }
                links.Add(nodes);
            }
            return links;
        }
        /// <summary>
        /// Keeps only paths that have at least one entry whose name does not start with "noinput".
        /// Each entry of a kept path, including any "noinput" entries, becomes a source → path →
        /// input chain with 1-based names and fresh ids on the lower two levels. Kept paths with 2
        /// and 3 entries give 5 chains, named path "1" input "1" and "2", then path "2" input "1"
        /// to "3".
        /// </summary>
        private static List<InputNode> CollectInputs(IPathSink sink, string name, long id) {
            var nodes     = new List<InputNode>();
            var paths     = sink.GetPaths();
            int pathIndex = 0;
            foreach (var path in paths.Where((candidate) => candidate.FirstOrDefault((entry) => !entry.Name.StartsWith("noinput")) != null)) {
                for (int entryIndex = 0; entryIndex < path.Count; entryIndex++) {
                    nodes.Add(new InputNode {
                        Name = name,
                        Id   = id,
                        Kind = NodeKind.Source,
                        Child = new InputNode {
                            Name  = $"{pathIndex + 1}",
                            Id    = FrameInfo.Create().Value,
                            Kind  = NodeKind.Path,
                            Child = new InputNode {
                                Name = $"{entryIndex + 1}",
                                Id   = FrameInfo.Create().Value,
                                Kind = NodeKind.Input
                            }
                        }
                    });
                }
                // Counts only kept paths, so path names stay consecutive when some are filtered
                // out.
                pathIndex++;
            }
            return nodes;
        }
    }
}
