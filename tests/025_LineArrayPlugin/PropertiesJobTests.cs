using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LineArrayPlugin;
using Xunit;

/// <summary>
/// The object properties view of the main window, as a user sees and edits them.
/// </summary>
[Collection("Program parts")]
public class PropertiesJobTests
{
    // View > Select next object shows a line array's editor with all its fields; an edit of the
    // position and aiming fields moves and turns the source.
    [Fact]
    public void ASourcesEditorShowsItsFieldsAndItsPositionFieldsMoveTheSource()
    {
        using (var s = new MainWindowSession())
        {
            var array = SystemJobTests.AddArray(s);
            s.Click("selectNextObjectToolStripMenuItem");
            var fields = ShownFields(s).OfType<NumericUpDown>().ToArray();
            Assert.Equal(5, fields.Length);

            fields[0].Value = 4.5m;
            fields[1].Value = -3m;
            fields[3].Value = 30m;
            s.Pump();
            Assert.Equal(new[] { 4.5, -3 }, new[] { array.Settings.X, array.Settings.Y });
            Assert.Equal(30, array.Mode.Azimuth.Degrees, 6);
        }
    }

    // View > Select next object shows a zone's and then a receiver's editor with all their fields.
    [Fact]
    public void AZonesAndAReceiversEditorsShowTheirFields()
    {
        using (var s = new MainWindowSession())
        {
            s.Project.Diagram.Add(AudienceZoneState.CreateZone("Rectangle"));
            s.Project.AddStroke(new ReceiverModel { Position = new PointF(30, 40), Z = 1.2 });
            s.Click("selectNextObjectToolStripMenuItem");
            Assert.Subset(new HashSet<string>(ShownFields(s).Select(c => c.Name)), new HashSet<string> { "textBoxLabel", "textBoxFrontCenterX", "textBoxFrontCenterY", "textBoxWidth", "textBoxDepth", "textBoxOrientation" });
            s.Click("selectNextObjectToolStripMenuItem");
            Assert.Subset(new HashSet<string>(ShownFields(s).Select(c => c.Name)), new HashSet<string> { "textBoxX", "textBoxY", "textBoxZ", "textBoxAngle", "checkBoxAnchored" });
        }
    }

    /// <summary>The visible fields of the object properties view, after checking that each lies
    /// inside the view and none covers another.</summary>
    private static Control[] ShownFields(MainWindowSession s)
    {
        var view = s.Field<LogSink>("objectPropertiesView");
        view.Show();
        s.Pump();
        var area = view.RectangleToScreen(view.ClientRectangle);
        var fields = ModalWindows.Descendants(view).Where(c => IsField(c) && !IsField(c.Parent) && Shown(c)).ToArray();
        var places = fields.Select(c => c.RectangleToScreen(c.ClientRectangle)).ToArray();
        Assert.All(places, place => Assert.True(area.Contains(place), place + " outside " + area));
        Assert.All(places, place => Assert.Single(places, other => other.IntersectsWith(place)));
        return fields;
    }

    private static bool IsField(Control c)
    {
        return c is TextBoxBase || c is UpDownBase || c is ComboBox || c is ButtonBase || c is ListView;
    }

    private static bool Shown(Control c)
    {
        for (; c != null; c = c.Parent)
        {
            if (!c.Visible)
                return false;
        }
        return true;
    }
}
