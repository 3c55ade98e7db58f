/*
 * Holds a named set of nodes with their values and maps a value to the position of its nearest
 * node.
 */
namespace LineArrayPlugin {
    using System.Linq;

    internal class PointGroup : ISceneInfo {
        private readonly PriceTier[] nodes;
        private readonly string title;
        private readonly string description;
        private readonly string path;

        public PointGroup(string path, string description, PriceTier[] nodes, string title) {
            this.nodes = nodes;
            this.path = path;
            this.description = description;
            this.title = title;
        }

        /// <summary>
        /// Array of splay angles.
        /// </summary>
        public PriceTier[] Nodes => nodes;

        /// <summary>
        /// Name of element type within LT.
        /// </summary>
        public string Title => title;

        public string Description => description;

        public string Path => path;

        public int GetIndex(double value) {
            // Pairs each node with its position and keeps the one with the smallest distance to
            // the value; with node values 0, 2 and 5, a value of 3 gives distances 3, 1 and 2, so
            // index 1.
            return EnumerableExtensions.MinBy(Nodes.Select((node, position) => new Pair<int, PriceTier>(position, node)), pair => System.Math.Abs(pair.Second.Value - value)).First;
        }
    }
}
