/*
 * Tracks the chosen position within an ISceneInfo's nodes; without info, or with index -1 from the
 * parameterless constructor, Node is null.
 */
namespace LineArrayPlugin {
    internal class PositionCursor : IMarker2 {
        private int index;
        private ISceneInfo info;

        public PositionCursor() {
            info = null;
            index = -1;
        }

        public PositionCursor(ISceneInfo info) {
            this.info = info;
            // Starts on the node nearest 0.
            index = this.info.GetIndex(0d);
        }

        public PriceTier Node {
            get {
                if (info == null || index < 0) {
                    return null;
                }

                return info.Nodes[index];
            }
        }

        public PriceTier Angle => Node;

        public int Index {
            get => index;

            // Clamps into the node range, so with five nodes 7 becomes 4 and -2 becomes 0; info
            // must be set.
            set => index = System.Math.Max(0, System.Math.Min(info.Nodes.Length - 1, value));
        }

        public ISceneInfo Info {
            get => info;

            set {
                if (info == value) {
                    return;
                }

                // Keeps the chosen value across a change of node set: the new index is the node
                // nearest the old value, or nearest 0 when nothing was chosen. Setting null leaves
                // the index as it is.
                var current = this.Node != null ? this.Node.Value : 0d;
                info = value;

                if (info != null) {
                    index = info.GetIndex(current);
                }
            }
        }

        /// <summary>The chosen node (Node).</summary>
        public PriceTier Selected => this.Node;

        public PriceTier Setting => Selected;

        /// <summary>
        /// Chooses the node with this label. A label no node has leaves the choice as it is.
        /// </summary>
        public void Select(string name) {
            if (info == null) {
                return;
            }

            for (var i = 0; i < info.Nodes.Length; i++) {
                if (info.Nodes[i].Label == name) {
                    index = i;
                    return;
                }
            }
        }

        /// <summary>Picks the node closest to the value (Scale).</summary>
        public void siux(double value) {
            Scale(value);
        }

        public IMarker2 Clone() {
            // The copy shares the same info and the index held at that moment.
            return new PositionCursor { info = this.info, index = this.index };
        }

        public void Scale(double value) {
            // Needs info to be set.
            index = PriceTier.FindClosestIndex(value, info.Nodes);
        }
    }
}
