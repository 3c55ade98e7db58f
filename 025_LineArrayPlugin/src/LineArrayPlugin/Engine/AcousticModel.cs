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
            if (data.HighestFrequency > 0)
                FrequencyRange = new SpectrumRange(data.LowestFrequency, data.HighestFrequency);
            Logos = data.Logos.Select(logo => logo.Data).ToList().AsReadOnly();
            Header = new ModelHeader(data.Logos);
            Boxes = data.Boxes.ToList().AsReadOnly();
            Files = data.Files.ToList().AsReadOnly();
            Entries = new NamedItemList<EaseEntry>(entry => entry.Name);
            foreach (var box in Boxes)
                Entries.Add(new EaseEntry(box, box.Configurations.Select(name => new ActionGroup(name, new ActionBinding[0]))));
            Catalog = new EaseCatalog(this);
            foreach (var preset in data.Presets)
                Catalog.Presets.Add(new StringPair(preset.Name, ToStream(preset)));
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

        /// <summary>The manufacturer under the decoded data's name for it.</summary>
        public string phhl => Manufacturer;

        public string Source { get; }

        public double Revision { get; }

        public PlacementKind Kind { get; }

        /// <summary>What kind of source the model is (the same as Kind).</summary>
        public PlacementKind Placement => Kind;

        public int ColorArgb { get; }

        public bool EnableForSubArrays { get; }

        /// <summary>Whether the definition's arrays can be optimized.</summary>
        public bool SupportsOptimization { get; }

        /// <summary>The recommended frequency range the definition gives; null when it gives none.</summary>
        public SpectrumRange FrequencyRange { get; }

        public IList<byte[]> Logos { get; }

        public IList<s4fs.BoxData> Boxes { get; }

        /// <summary>The files the definition was built from, with their checksums.</summary>
        public IList<s4fs.SourceFileChecksum> Files { get; }

        /// <summary>The version of the model's data (the file's revision).</summary>
        public double Model => Revision;

        /// <summary>Where the data comes from (the file's source).</summary>
        public string Description => Source;

        public int ArgbColor => ColorArgb;

        /// <summary>The images the file carries (its logos).</summary>
        public ModelHeader Header { get; }

        /// <summary>The model's name, maker, file type, revision and data source as the catalog tiles show them.</summary>
        public string phhm => Name;

        public string phhn => Manufacturer;

        public string phho => SpeakerBundles.FileExtensions.GllExtension.TrimStart('.');

        public string phhp => Revision.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);

        public string phhq => Source;

        /// <summary>
        /// Whether the definition grants the credential. The system-definition file carries no
        /// credentials, so none is granted.
        /// </summary>
        public bool HasCredential(ChannelMode.CredentialFlag flag)
        {
            return false;
        }

        public bool beog(ChannelMode.CredentialFlag flag)
        {
            return HasCredential(flag);
        }

        /// <summary>The boxes as catalog entries, found by name.</summary>
        public NamedItemList<EaseEntry> Entries { get; }

        /// <summary>The decoded data of the definition: this model (its Entries).</summary>
        public AcousticModel Data => this;

        /// <summary>The catalog over the entries (also phhk).</summary>
        public EaseCatalog Catalog { get; }

        /// <summary>The definition as a line-array system: its frames and box types.</summary>
        public ArraySystem ArraySystem => new ArraySystem(Entries);

        public EaseCatalog phhk => Catalog;

        /// <summary>A rigging of the file as the catalog stream of its frame and boxes.</summary>
        private GroupStream ToStream(s4fs.PresetData preset)
        {
            var stream = new GroupStream();
            stream.Write(Catalog, Entries.Find(preset.Frame));
            stream.Write(Catalog, preset.Elements.Count);
            for (int i = 0; i < preset.Elements.Count; i++)
            {
                stream.Elements[i].SetFolder(preset.Elements[i].Box, 0);
                stream.Elements[i].Weight = preset.Elements[i].Gain;
                stream.Elements[i].Variant = preset.Elements[i].Configuration;
            }
            return stream;
        }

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
    /// input configurations by name (Groups; none unless the definition gives some).
    /// </summary>
    internal partial class EaseEntry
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
            SplayAngles = new ItemList<s4fs.SplayAngle>();
            foreach (var angle in box.SplayAngles)
                SplayAngles.Add(angle);
            Outline = BuildOutline(box.Width, box.Height, box.Depth);
            SuspensionPoints = new ItemList<Vector32>();
            if (box.Depth > 0.0)
            {
                SuspensionPoints.Add(new Vector32(0.0, 0.0, 0.0));
                SuspensionPoints.Add(new Vector32(0.0, -box.Depth, 0.0));
            }
        }

        public s4fs.BoxData Box { get; }

        public string Name => Box.Name;

        public string nrtw => Name;

        public NamedItemList<ActionGroup> Groups { get; }

        /// <summary>The input configurations, as the filter data reads a version's.</summary>
        public NamedItemList<ActionGroup> SincsAndSwitchCases => Groups;

        /// <summary>The box's outer width, height and depth in metres (0 where not given).</summary>
        public double Width => Box.Width;

        public double Height => Box.Height;

        public double Depth => Box.Depth;

        /// <summary>The box's mass in kg (0 where not given).</summary>
        public double Mass => Box.Mass;

        /// <summary>The box's horizontal coverage angle in degrees (0 = not given).</summary>
        public double CoverageAngle => Box.HorizontalCoverage;

        /// <summary>The box's horizontal and vertical coverage angles in degrees (and 0).</summary>
        public IEdgeRef Coverage => new IEdgeRef(Box.HorizontalCoverage, Box.VerticalCoverage, 0.0);


        /// <summary>The box's input configurations (Groups).</summary>
        public NamedItemList<ActionGroup> Configurations => Groups;

        /// <summary>The label the catalog shows for the entry: its name.</summary>
        public string opxw => Name;

        /// <summary>
        /// As a point group: the splay angles hold from a box of this type (paxq) to a box of this
        /// type (paxr) in any frame (paxs empty).
        /// </summary>
        public string paxq => Name;

        public string paxr => Name;

        public string paxs => "";

        /// <summary>The splay angles between two boxes of this type, as the definition gives them.</summary>
        public ItemList<s4fs.SplayAngle> SplayAngles { get; }

        /// <summary>
        /// The box's outline: the cuboid of its width (x, centred), depth (y, front at 0, rear at
        /// -depth) and height (z, top at 0, bottom at -height); when the size is not given, the
        /// point source's one point (its reference point), which the system's bounds take.
        /// </summary>
        public Mesh Outline { get; }

        /// <summary>The rigging points: the middle of the top front and top rear edges.</summary>
        public ItemList<Vector32> SuspensionPoints { get; }

        /// <summary>
        /// Where the box below hangs: the middle of the bottom front edge (the outline's own
        /// reference point, its origin, is the middle of the top front edge).
        /// </summary>
        public Vector32 Anchor => new Vector32(0.0, 0.0, -Box.Height);

        /// <summary>From the rear of the box to its front.</summary>
        public Vector32 Front => new Vector32(0.0, Box.Depth, 0.0);

        /// <summary>The tilt of the box in its outline; the outline stands upright.</summary>
        public double Angle => 0.0;

        /// <summary>Half the box's height: from its middle to its top and bottom edges.</summary>
        public double Radius => Box.Height / 2.0;

        /// <summary>The limit the definition sets on the entry (none for a box; also hdkq, hdkr).</summary>
        public FieldRecord Limit => null;

        public FieldRecord.FieldKind hdkq => Limit == null ? FieldRecord.FieldKind.None : Limit.Kind;

        public double hdkr => Limit == null ? 0.0 : Limit.Value;

        /// <summary>The display the definition asks for the entry (none for a box; also oscf, oscg, osch).</summary>
        public global::ElementDefinition Display => null;

        public global::ElementDefinition.ElementDisplayKind oscf => Display == null ? global::ElementDefinition.ElementDisplayKind.None : Display.Kind;

        public string oscg => Display == null ? "" : Display.Owner;

        public double osch => Display == null ? 0.0 : Display.Value;

        private static Mesh BuildOutline(double width, double height, double depth)
        {
            var mesh = new Mesh();
            if (width <= 0.0 || height <= 0.0 || depth <= 0.0)
            {
                mesh.Vertices.Add(new Vertex("", 0.0, 0.0, 0.0));
                return mesh;
            }
            double x = width / 2.0;
            // Vertices 1-4 on the front (y = 0), 5-8 on the rear (y = -depth), each face going
            // top left, top right, bottom right, bottom left.
            foreach (double y in new[] { 0.0, -depth })
            {
                mesh.Vertices.Add(new Vertex("", -x, y, 0.0));
                mesh.Vertices.Add(new Vertex("", x, y, 0.0));
                mesh.Vertices.Add(new Vertex("", x, y, -height));
                mesh.Vertices.Add(new Vertex("", -x, y, -height));
            }
            for (int i = 0; i < 4; i++)
            {
                int next = (i + 1) % 4;
                mesh.Edges.Add(new Edge("", i + 1, next + 1));
                mesh.Edges.Add(new Edge("", i + 5, next + 5));
                mesh.Edges.Add(new Edge("", i + 1, i + 5));
            }
            mesh.Cycles.Add(new Cycle("", new[] { 1, 2, 3, 4 }));
            mesh.Cycles.Add(new Cycle("", new[] { 8, 7, 6, 5 }));
            mesh.Cycles.Add(new Cycle("", new[] { 1, 5, 6, 2 }));
            mesh.Cycles.Add(new Cycle("", new[] { 2, 6, 7, 3 }));
            mesh.Cycles.Add(new Cycle("", new[] { 3, 7, 8, 4 }));
            mesh.Cycles.Add(new Cycle("", new[] { 4, 8, 5, 1 }));
            return mesh;
        }
    }
}
