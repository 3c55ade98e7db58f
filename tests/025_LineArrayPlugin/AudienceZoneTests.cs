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
