using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A decoded system definition (.gll): the model, its maker, what kind of source it is, its
    /// banner colour and logos, and its boxes with their acoustic data. Decode reads the file's
    /// bytes through the data engine's decoder (s4fs.GllDecoder).
    /// </summary>
    internal partial class AcousticModel
    {
        public enum PlacementKind
        {
            Custom,
            Standard,
            LineArray,
            Cluster,
            Loudspeaker,
        }

        public AcousticModel(s4fs.SourceData data)
        {
            Name = data.phhk;
            Manufacturer = data.phhl;
            Source = data.nrtw ?? "";
            Revision = data.Revision;
            ColorArgb = data.Colour;
            EnableForSubArrays = data.EnableForSubArrays;
            SupportsOptimization = data.SupportsOptimization;
            Logos = data.Logos.Select(logo => logo.Data).ToList().AsReadOnly();
            Header = new ModelHeader(data.Logos);
            Boxes = data.Boxes.ToList().AsReadOnly();
            Entries = new NamedItemList<EaseEntry>(entry => entry.Name);
            foreach (var box in Boxes)
                Entries.Add(new EaseEntry(box));
            Catalog = new EaseCatalog(this);
            switch (data.Kind)
            {
                case s4fs.SourceData.SourceKind.line:
                    Kind = PlacementKind.LineArray;
                    break;
                case s4fs.SourceData.SourceKind.array:
                    Kind = PlacementKind.Cluster;
                    break;
                default:
                    Kind = PlacementKind.Loudspeaker;
                    break;
            }
        }

        public string Name { get; }

        public string Manufacturer { get; }

        public string Source { get; }

        public double Revision { get; }

        public PlacementKind Kind { get; }

        /// <summary>What kind of source the model is (the same as Kind).</summary>
        public PlacementKind Placement => Kind;

        public int ColorArgb { get; }

        public bool EnableForSubArrays { get; }

        /// <summary>Whether the definition's arrays can be optimized.</summary>
        public bool SupportsOptimization { get; }

        public IList<byte[]> Logos { get; }

        public IList<s4fs.BoxData> Boxes { get; }

        /// <summary>The version of the model's data (the file's revision).</summary>
        public double Model => Revision;

        /// <summary>Where the data comes from (the file's source).</summary>
        public string Description => Source;

        public int ArgbColor => ColorArgb;

        /// <summary>The images the file carries (its logos).</summary>
        public ModelHeader Header { get; }

        /// <summary>
        /// Whether the definition grants the credential. The system-definition file carries no
        /// credentials, so none is granted.
        /// </summary>
        public bool HasCredential(ChannelMode.CredentialFlag flag)
        {
            return false;
        }

        /// <summary>The boxes as catalog entries, found by name.</summary>
        public NamedItemList<EaseEntry> Entries { get; }

        /// <summary>The catalog over the entries (also phhk).</summary>
        public EaseCatalog Catalog { get; }

        public EaseCatalog phhk => Catalog;

        /// <summary>
        /// Decodes a system-definition file; throws InvalidDataException when it can't be read.
        /// </summary>
        public static AcousticModel Decode(byte[] data)
        {
            var parser = new s4fs.GllParser(true);
            parser.lcbr(data);
            s4fs.SourceData decoded = null;
            if (!s4fs.GllDecoder.lbnc(parser, ref decoded))
                throw new InvalidDataException("The system definition can't be decoded.");
            return new AcousticModel(decoded);
        }
    }

    /// <summary>The images a system-definition file carries, in file order.</summary>
    internal class ModelHeader
    {
        public ModelHeader(IEnumerable<s4fs.SourceImage> images)
        {
            Images = images.ToList().AsReadOnly();
        }

        public IList<s4fs.SourceImage> Images { get; }
    }

    /// <summary>
    /// One box of a system definition's catalog: its name (also nrtw), acoustic data and its
    /// input configurations by name (Groups, also afwv; none unless the definition gives some).
    /// </summary>
    internal class EaseEntry
    {
        public EaseEntry(s4fs.BoxData box)
            : this(box, new ActionGroup[0])
        {
        }

        public EaseEntry(s4fs.BoxData box, IEnumerable<ActionGroup> groups)
        {
            Box = box;
            Groups = new NamedItemList<ActionGroup>(group => group.Name);
            foreach (ActionGroup group in groups)
                Groups.Add(group);
        }

        public s4fs.BoxData Box { get; }

        public string Name => Box.Name;

        public string nrtw => Name;

        public NamedItemList<ActionGroup> Groups { get; }

        /// <summary>The input configurations, as the filter data reads a version's.</summary>
        public NamedItemList<ActionGroup> SincsAndSwitchCases => Groups;

        public object afwv => Groups;

        /// <summary>The box's outer width, height and depth in metres (0 where not given).</summary>
        public double Width => Box.Width;

        public double Height => Box.Height;

        public double Depth => Box.Depth;

        /// <summary>The box's horizontal coverage angle in degrees (0 = not given).</summary>
        public double CoverageAngle => Box.HorizontalCoverage;

        /// <summary>The box's horizontal and vertical coverage angles in degrees (and 0).</summary>
        public IEdgeRef Coverage => new IEdgeRef(Box.HorizontalCoverage, Box.VerticalCoverage, 0.0);

        /// <summary>
        /// The box's outline: a block of its width, height and depth that hangs from the middle of
        /// its top front edge at the origin, in the engine's frame (x across the box, y towards
        /// its back, z up). Without a size it is the single point at the origin. Made once;
        /// callers that change it take a copy (ckto).
        /// </summary>
        public Mesh Mesh => mesh ?? (mesh = CreateMesh(Width, Height, Depth));

        private Mesh mesh;

        private static Mesh CreateMesh(double width, double height, double depth)
        {
            var result = new Mesh();
            double half = width / 2.0;
            // 1-4 the front face (top left, top right, bottom right, bottom left), 5-8 the back.
            foreach (double y in new[] { 0.0, depth })
            {
                result.Vertices.Add(new Vertex("", -half, y, 0.0));
                result.Vertices.Add(new Vertex("", half, y, 0.0));
                result.Vertices.Add(new Vertex("", half, y, -height));
                result.Vertices.Add(new Vertex("", -half, y, -height));
            }

            for (int i = 0; i < 4; i++)
            {
                int next = (i + 1) % 4;
                result.Edges.Add(new Edge("", i + 1, next + 1));
                result.Edges.Add(new Edge("", i + 5, next + 5));
                result.Edges.Add(new Edge("", i + 1, i + 5));
                result.Cycles.Add(new Cycle("", new[] { i + 1, next + 1, next + 5, i + 5 }));
            }

            result.Cycles.Add(new Cycle("", new[] { 1, 2, 3, 4 }));
            result.Cycles.Add(new Cycle("", new[] { 5, 6, 7, 8 }));
            return result;
        }
    }
}
