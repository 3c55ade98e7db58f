namespace LineArrayPlugin {
    using System.Drawing.Drawing2D;
    using System.Collections.Generic;

    /// <summary>
    /// All fields are fixed at construction (ArcAngle and Channels are filled by the builder from
    /// its entry). Paths and Points are built from Kind on first read and
    /// cached. Every caller gets the same list instances.
    /// </summary>
    internal class ElementDefinition : IGeometry {
        private readonly Mesh kind;
        private readonly Vector32 origin;
        private readonly string label;
        private readonly string name;
        private readonly Vector32 anchor;
        private readonly double angle;
        private readonly bool isClosed;
        private readonly double radius;

        private List<GraphicsPath> paths;
        private List<Vector32> points;

        private ElementDefinition(string label, string name, Vector32 anchor, Vector32 origin, double angle, bool isClosed) {
            this.label = label;
            this.name = name;
            this.anchor = anchor;
            this.angle = angle;
            this.isClosed = isClosed;
            this.origin = origin;
            radius = 0.0;
        }

        /// <summary>
        /// This is the only public constructor. It always sets Radius, so the zero set in the
        /// private constructor is never left in place.
        /// </summary>
        public ElementDefinition(string label, string name, Vector32 anchor, Vector32 origin, double angle, bool isClosed, Mesh kind, double radius) : this(label, name, anchor, origin, angle, isClosed) {
            this.kind = kind;
            paths = null;
            this.radius = radius;
        }

        /// <summary>
        /// The shape of a catalog entry's box: its outline, reference point (Anchor), front,
        /// radius, coverage arc and inputs; closed when it has an input.
        /// </summary>
        public static ElementDefinition FromEntry(EaseEntry entry) {
            List<ElementChannel> channels = entry.GetChannels();
            var shape = new ElementDefinition(entry.nrtw, entry.opxw, new ArrayPosition(entry.Anchor), new ArrayPosition(entry.Front), entry.Angle, channels.Count > 0, entry.Outline, entry.Radius);
            shape.ArcAngle = entry.ArcAngle;
            shape.Channels.AddRange(channels);
            return shape;
        }

        public Mesh Kind => kind;

        public Mesh Contour => Kind;

        public Vector32 Origin => origin;

        public double Radius => radius;

        public string Label => label;

        public string Key => label;

        public string Name => name;

        /// <summary>The box type the element is, by its name in the system definition.</summary>
        public string BoxType => name;

        public Vector32 Anchor => anchor;

        public bool IsClosed => isClosed;

        public List<GraphicsPath> Paths {
            get {
                if (paths == null) {
                    paths = ContourExtractor.BuildContourPaths(this.Kind);
                }

                return paths;
            }
        }

        public List<Vector32> Points {
            get {
                if (points == null) {
                    points = ContourExtractor.BuildSegments(this.Kind);
                }

                return points;
            }
        }

        public double Angle => angle;

        /// <summary>The catalog entry the element comes from, by its label (also rxvc).</summary>
        public string FolderKey => Label;

        public string rxvc => Label;

        public string Id => FolderKey;

        public string rxvi => Name;

        /// <summary>The outline mesh (Kind) under the other names the callers use.</summary>
        public Mesh wfgz => Kind;

        public Mesh rxvd => Kind;

        /// <summary>The anchor, where the next element hangs, as a location.</summary>
        public Location2 rxvj => Anchor.qkau();

        /// <summary>The edge segments of the mesh (Points).</summary>
        public List<Vector32> Segments => Points;

        /// <summary>The element's splay angle in degrees (Angle).</summary>
        public double SplayAngle => Angle;

        /// <summary>The arc a loudspeaker of this type covers (degrees; set by whoever builds it from its entry).</summary>
        public double ArcAngle { get; set; }

        /// <summary>The box type's inputs (filled by whoever builds it from its entry).</summary>
        public List<ElementChannel> Channels { get; } = new List<ElementChannel>();

        public override string ToString() {
            return this.Name;
        }
    }
}
