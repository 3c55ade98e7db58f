using System.Drawing;
using System.Linq;
using LineArrayPlugin;
using Xunit;

// The program's parts share static state (the theme, the database, the definitions' caches): one at a time.
[Collection("Program parts")]
public class AudienceZoneTests
{
    [Fact]
    public void AZoneDrawnInTheTopViewIsHitInsideAndMissedOutside()
    {
        // Drawn as the top view draws it: a rectangle dragged from (0, 0) to (20, 10), then added.
        var zones = new AudienceZoneState();
        var drawn = AudienceZoneState.CreateZone("Rectangle");
        drawn.Drag(new PointF(0, 0), new PointF(20, 10), null, false);
        zones.Add(drawn);
        var inside = new PointF(10, 5);
        var outside = new PointF(30, 5);

        var zone = zones.Nodes.Single();
        Assert.True(zone.ContainsPoint(inside));
        Assert.False(zone.ContainsPoint(outside));
        Assert.NotNull(zone.FindZoneAt(inside, true));
        Assert.Null(zone.FindZoneAt(outside, true));

        // The mapping's view of the zone's audience area: on it inside, 10 m past its far side outside.
        var view = new AcousticZoneViewModel(zone);
        using (var projector = new ZoneProjector(view.Children.Single(), view, new ReportFactoryBase.GuiFrameworkImpl()))
        {
            var hits = projector.ReadItems(new[] { new Point2D(inside.X, inside.Y), new Point2D(outside.X, outside.Y) }).ToList();
            Assert.Equal(0, hits[0].MinDistance, 6);
            Assert.Equal(10, hits[1].MinDistance, 6);
        }
    }

    // A copy of an annulus keeps both radii, also with an outer radius below the default inner 20.
    [Fact]
    public void AnAnnulussCopyKeepsItsRadii()
    {
        var annulus = (Annulus)AudienceZoneState.CreateZone("Annulus");
        annulus.Radius = 30;
        annulus.Thickness = 2;
        annulus.Radius = 10;
        var copy = (Annulus)annulus.Clone();
        Assert.Equal(10, copy.Radius, 9);
        Assert.Equal(2, copy.Thickness, 9);
    }

    // An annulus's corners, which a moved zone snaps by, are the band's four ends: the inner end too.
    [Fact]
    public void AnAnnulussCornersAreTheFourEndsOfItsBand()
    {
        var annulus = (Annulus)AudienceZoneState.CreateZone("Annulus");
        annulus.Drag(new PointF(0, 0), new PointF(30, 0), null, false);
        Assert.Equal(new[] { annulus.InnerStartPoint, annulus.StartPoint, annulus.EndPoint, annulus.InnerEndPoint }, annulus.CornerPoints);
    }

    // A zone's background picture drawn again from its own skin, as the item notifier does, keeps
    // where it was moved to and its two calibration points.
    [Fact]
    public void ABackgroundPictureRedrawnFromItsSkinKeepsItsPlacement()
    {
        var options = new PlacementOptions();
        using (var image = new Bitmap(200, 100))
        {
            var skin = new BitmapCalibration(options);
            skin.Draw(image, 1, 20, new Point2D(3, 4), new Point2D(10, 20), new Point2D(110, 20));
            new BitmapCalibration(options).Draw(skin.Image, skin.Width, skin.Height, skin.Primary, skin.Secondary, skin.Accent);
            Assert.Equal(new PointF(3, 4), new PointF(options.OffsetX, options.OffsetY));
            Assert.Equal(new Point(10, 20), options.StartPoint);
            Assert.Equal(new Point(110, 20), options.EndPoint);
        }
    }

    [Fact]
    public void DeletingTheSelectedZoneTakesItOutOfTheProject()
    {
        using (var parts = new ProgramParts())
        {
            var project = parts.Project;
            var zone = AudienceZoneState.CreateZone("Rectangle");
            project.Diagram.Add(zone);
            project.SelectById(zone.Id);

            project.DeleteSelected();
            Assert.Empty(project.Diagram.Nodes);
            Assert.Null(project.Parameters);
        }
    }
}
