namespace LineArrayPlugin {
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using BRASATRA.Focus.Model.SoundSources.Linearray;

    /// <summary>
    /// Points is the list passed to the constructor. Paths and Nodes are built from Kind on first
    /// read and cached.
    /// </summary>
    internal class ShapeDefinition : ILayoutShape {
        private readonly Mesh kind;
        private readonly Vector32 origin;
        private readonly bool isVisible;
        private readonly string label;
        private readonly string tooltip;
        private readonly List<Vector32> points;
        private readonly Vector32 anchor;
        private readonly double angle;

        private List<GraphicsPath> paths;
        private List<Vector32> nodes;
        private GraphicsPath outline;

        private int width = -1;
        private int height = -1;

        private ShapeDefinition(string label, string tooltip, bool isVisible, Vector32 anchor, Vector32 origin, double angle, List<Vector32> points) {
            this.label = label;
            this.tooltip = tooltip;
            this.isVisible = isVisible;
            this.anchor = anchor;
            this.origin = origin;
            this.angle = angle;
            this.points = points;
        }

        public ShapeDefinition(string label, string tooltip, bool isVisible, Vector32 anchor, Vector32 origin, double angle, List<Vector32> points, Mesh kind) : this(label, tooltip, isVisible, anchor, origin, angle, points) {
            this.kind = kind;
            paths = null;
        }

        /// <summary>
        /// Geometry telling us where these suspension points are.
        /// </summary>
        public Mesh Kind => kind;

        /// <summary>
        /// Number of steps for optimal performance.
        /// </summary>
        public int Width {
            // A negative width means unset, so the default of 30 is used. Setting any negative
            // value restores that default.
            get => this.width >= 0 ? this.width : 30;

            set => this.width = value;
        }

        /// <summary>
        /// Centimeters per step size.
        /// </summary>
        public int Height {
            // A negative height means unset and reads as 1.
            get => this.height >= 0 ? this.height : 1;

            set => this.height = value;
        }

        /// <summary>
        /// Vector from CabinetRear (index 0) to CabinetFront (index 1) representing the direction of straight forward.
        /// </summary>
        public Vector32 Origin => origin;

        /// <summary>
        /// True implies this element uses full range directional CardoidCustom behavior, false implies SplayAngles control steering.
        /// </summary>
        public bool IsVisible => isVisible;

        /// <summary>
        /// Name of this thing.
        /// </summary>
        public string Label => label;

        public string Key => label;

        /// <summary>
        /// Name of element type within limitline.
        /// </summary>
        public string Tooltip => tooltip;

        /// <summary>
        /// All suspension points.
        /// </summary>
        public List<Vector32> Points => points;

        /// <summary>
        /// Reference point to subtract from all suspension points to get a localeized copy.
        /// </summary>
        public Vector32 Anchor => anchor;

        /// <summary>
        /// Outlines suitable as suspension points.
        /// </summary>
        public IEnumerable<GraphicsPath> Paths {
            get {
                if (paths == null) {
                    paths = ContourExtractor.BuildContourPaths(this.Kind);
                }

                return paths;
            }
        }

        /// <summary>
        /// This is separate from Points: it is the segment list built from Kind, not the list
        /// passed to the constructor.
        /// </summary>
        public List<Vector32> Nodes {
            get {
                if (nodes == null) {
                    nodes = ContourExtractor.BuildSegments(this.Kind);
                }

                return nodes;
            }
        }

        public double Angle => angle;

        /// <summary>The segment list of the frame's mesh (Nodes).</summary>
        public List<Vector32> Contour => Nodes;

        /// <summary>The suspension points (Points) and the reference point (Anchor).</summary>
        public List<Vector32> tmkx => Points;

        public Vector32 tmkv => Anchor;

        /// <summary>The frame's outlines (Paths).</summary>
        public IEnumerable<GraphicsPath> Outlines => Paths;

        /// <summary>The suspension points, one an aim angle the frame can take (Points).</summary>
        public List<Vector32> AimAngles => Points;

        /// <summary>
        /// True when the frame's splay angles steer its boxes (IsVisible false), as the line array
        /// reads it (its splay rows and directions).
        /// </summary>
        public bool IsValid => !IsVisible;

        public override string ToString() {
            return this.Tooltip;
        }
    }
}
