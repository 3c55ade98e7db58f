using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using LineArrayPlugin;
using Xunit;

/// <summary>
/// A line array built from a system definition: its boxes hang one under the other and splay
/// angles tilt the boxes below them; changing its system hangs the new boxes; and the height and
/// stacking rules move a source by its boxes' extent.
/// </summary>
public class LineArrayGeometryTests : IDisposable
{
    private const double H1 = 0.4;   // height of an L1 box (m)
    private const double H2 = 0.25;  // height of an L2 box (m)
    private readonly string folder = Path.Combine(Path.GetTempPath(), "la-" + Guid.NewGuid().ToString("N"));

    public LineArrayGeometryTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    /// <summary>A system definition file written and read as the program imports it.</summary>
    private CredentialTile Import(string name, double height, string splay)
    {
        string logo;
        using (var bitmap = new Bitmap(468, 60))
        using (var stream = new MemoryStream())
        {
            bitmap.Save(stream, ImageFormat.Png);
            logo = Convert.ToBase64String(stream.ToArray());
        }
        var path = Path.Combine(folder, name + ".gll");
        File.WriteAllLines(path, new[]
        {
            "name = " + name, "manufacturer = Acme", "kind = line", "logo = " + logo,
            $"box = {name}, 130, 90, 10, 0.6, {height.ToString(System.Globalization.CultureInfo.InvariantCulture)}, 0.6",
            $"splay = {name}, {splay}",
        });
        return new CredentialTile(SystemFileLoader.LoadSystemFile(new FileInfo(path)));
    }

    /// <summary>The line array the rigging belongs to, as far as the rigging reads it (its definition request).</summary>
    private class Array : LinearArray
    {
        private readonly IRequest request;

        public Array(CredentialTile tile)
        {
            Info = tile;
            request = new ImplementationCreator().CreateSource(tile.Payload);
        }

        public override IRequest Theme => request;

        public override void Update(object sender, ChangeFlags changes, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
        }
    }

    /// <summary>A rigging of the tile's boxes, one a splay angle (the first hangs under the frame).</summary>
    private static Layout Hang(Array array, CredentialTile tile, params string[] splay)
    {
        var layout = new LayoutFactory(new ElementSessionFactory(new UndoRedoHandler(), new CabinetGainsMonitor()), null).Create(tile, array);
        array.Selection = layout;
        layout.Channel = splay.Length;
        for (int i = 0; i < splay.Length; i++)
            layout.Markers[i].Select(splay[i]);
        layout.Flush();
        return layout;
    }

    private static double Sin(double degrees) => Math.Sin(degrees * Math.PI / 180.0);

    private static double Cos(double degrees) => Math.Cos(degrees * Math.PI / 180.0);

    /// <summary>Where a box's top hangs (x forward, z up) and its tilt in degrees.</summary>
    private static void AssertBox(ArrayElement box, double x, double z, double tilt)
    {
        Assert.Equal(x, box.Offset.X, 9);
        Assert.Equal(0.0, box.Offset.Y, 9);
        Assert.Equal(z, box.Offset.Z, 9);
        Assert.Equal(tilt, box.Origin.Elevation.Degrees, 9);
    }

    [Fact]
    public void AStraightArrayHangsItsBoxesOneUnderTheOther()
    {
        var tile = Import("L1", H1, "0, 2, 5");
        var boxes = Hang(new Array(tile), tile, "0", "0", "0").Items;

        // The definition names no frame (its box type is the frame, drawn round the first box):
        // the first box hangs from the array's point, as the data engine hangs it.
        AssertBox(boxes[0], 0, 0, 0);
        AssertBox(boxes[1], 0, -H1, 0);
        AssertBox(boxes[2], 0, -2 * H1, 0);
        Assert.Equal(-3 * H1, boxes[2].Start.Z, 9);
    }

    [Fact]
    public void SplayAnglesTiltTheBoxesBelowThemAndAccumulate()
    {
        var tile = Import("L1", H1, "0, 2, 5");
        var boxes = Hang(new Array(tile), tile, "0", "2", "5").Items;

        AssertBox(boxes[0], 0, 0, 0);
        // 2° between the first and second box: the second hangs from the first's bottom, aimed 2° down.
        AssertBox(boxes[1], 0, -H1, -2);
        // The third hangs from the bottom of the tilted second, which lies back by H1·sin 2°; 2° + 5° down.
        AssertBox(boxes[2], -H1 * Sin(2), -H1 - H1 * Cos(2), -7);
        Assert.Equal(-H1 * Sin(2) - H1 * Sin(7), boxes[2].Start.X, 9);
        Assert.Equal(-H1 - H1 * Cos(2) - H1 * Cos(7), boxes[2].Start.Z, 9);
    }

    [Fact]
    public void ChangingTheSystemHangsTheNewBoxesAtTheNearestSplayAngles()
    {
        var tile = Import("L1", H1, "0, 2, 5");
        var array = new Array(tile);
        var layout = Hang(array, tile, "0", "2", "5");

        array.Info = Import("L2", H2, "0, 2, 4");

        var boxes = layout.Items;
        Assert.Equal(new[] { "L2", "L2", "L2" }, boxes.Select(box => box.Shape.Label));
        Assert.Equal(new[] { "0", "2", "4" }, layout.Markers.Select(marker => marker.Node.Label));
        AssertBox(boxes[0], 0, 0, 0);
        AssertBox(boxes[1], 0, -H2, -2);
        AssertBox(boxes[2], -H2 * Sin(2), -H2 - H2 * Cos(2), -6);
    }

    /// <summary>A source placed in the scene: its placement and its boxes as the scene shows them.</summary>
    private class Source : ISectionItem
    {
        public Source(CredentialTile tile, double x, double y, double z)
        {
            Headers = new ImplementationCreator().CreateSource(tile.Payload).CreateDefinition().Model.Elements
                .Select(element => (IHeaderItem)new AcousticComponentViewModel(element, true)).ToList();
            Owner.Location.Position = new Point3D(x, y, z);
        }

        public DefaultSolver Owner { get; } = new DefaultSolver();
        public IEnumerable<IHeaderItem> Headers { get; }
        public IEnumerable<IRowItem> Rows => new IRowItem[0];
        public IEnumerable<IViewport> Views => new IViewport[0];
        public Point3D Start => new Point3D(1, 0, 0);
        public Point3D End => new Point3D(0, 0, 1);
        public string Text { get; set; }
        public string Title => "";
        public IHeaderItem Header => Headers.First();
        public TiltHandling Layout => TiltHandling.Locked;
        public object Payload => this;
        public ObjectIdentity Key => null;
        public Point3D At => Owner.Location.Position;
        public event Action<IEnumerable<IHeaderItem>> HeadersAdded;
        public event Action<IEnumerable<IHeaderItem>> HeadersRemoved;
        public event Action<IEnumerable<IRowItem>> RowsAdded;
        public event Action<IEnumerable<IRowItem>> RowsRemoved;
        public event Action<IEnumerable<IViewport>> ViewsAdded;
        public event Action<IEnumerable<IViewport>> ViewsRemoved;
        public event Action<string> TextChanged;
        public void Rebuild() { }
    }

    /// <summary>The project's height limits: the lower one locked, the upper one shown.</summary>
    private class Limits : IMeasurer2, IBounds
    {
        public IBounds Measure(ISectionItem section) => this;
        public bool IsEnabled => true;
        public bool IsVisible => true;
        public bool IsLocked => true;
        public double Width => 6.0;
        public double Height => 2.0;
    }

    private class Sources : IItemCollection2<ISectionItem>
    {
        public IEnumerable<ISectionItem> Items { get; set; }
        public event Action<IEnumerable<ISectionItem>> Added;
        public event Action<IEnumerable<ISectionItem>> Removed;
        public Waveform Kind => default(Waveform);
        public void Refresh() { }
    }

    [Fact]
    public void TheHeightLimitsPutTheBottomOnTheLowerAndTheTopUnderTheUpperLimit()
    {
        // One L1 box hangs from the source's point: it spans from H1 below the point up to it.
        var source = new Source(Import("L1", H1, "0"), 3, 4, 5);
        var limiter = new HeightLimiter(new Limits(), new HeightAdjusterFactory(new ArrayPointsFactory()));

        Assert.True(limiter.CanEnter(source));
        Assert.Equal(2.0 + HeightLimiter.Margin + H1, source.At.Z, 9);
        Assert.True(limiter.CanLeave(source));
        Assert.Equal(6.0 - HeightLimiter.Margin, source.At.Z, 9);
        Assert.Equal(new[] { 3.0, 4.0 }, new[] { source.At.X, source.At.Y });
    }

    [Fact]
    public void AMovedSourceStandsOnTheHighestSourceUnderItElseOnTheFloor()
    {
        var tile = Import("L1", H1, "0");
        var low = new Source(tile, 0, 0, 1.0);
        var high = new Source(tile, 0.3, 0, 2.0);
        var moved = new Source(tile, 10, 0, 3.0);
        var stacker = new SoundSourceStacker(moved, new Sources { Items = new[] { low, high, moved } }, new ArrayPointsFactory(),
            new HeightAdjusterFactory(new ArrayPointsFactory()));

        stacker.Apply(new Point3D(0.1, 0, 0));
        // Both boxes lie under it; it snaps onto the higher one, its bottom on that box's top.
        Assert.Equal(new[] { 0.3, 0.0, 2.0 + H1 }, new[] { moved.At.X, moved.At.Y, Math.Round(moved.At.Z, 9) });

        stacker.Apply(new Point3D(20, 5, 0));
        Assert.Equal(new[] { 20.0, 5.0, H1 }, new[] { moved.At.X, moved.At.Y, Math.Round(moved.At.Z, 9) });
    }
}
