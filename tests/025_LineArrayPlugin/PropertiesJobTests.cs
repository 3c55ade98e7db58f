using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LineArrayPlugin;
using Xunit;

/// <summary>
/// The object and project properties views of the main window, as a user sees and edits them.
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

    // View > Select next object shows a zone's and then a receiver's editor with all their fields,
    // titled with the receiver's name.
    [Fact]
    public void AZonesAndAReceiversEditorsShowTheirFields()
    {
        using (var s = new MainWindowSession())
        {
            s.Project.Diagram.Add(AudienceZoneState.CreateZone("Rectangle"));
            var receiver = new ReceiverModel { Position = new PointF(30, 40), Z = 1.2 };
            s.Project.AddStroke(receiver);
            s.Click("selectNextObjectToolStripMenuItem");
            Assert.Subset(new HashSet<string>(ShownFields(s).Select(c => c.Name)), new HashSet<string> { "textBoxLabel", "textBoxFrontCenterX", "textBoxFrontCenterY", "textBoxWidth", "textBoxDepth", "textBoxOrientation" });
            s.Click("selectNextObjectToolStripMenuItem");
            Assert.Subset(new HashSet<string>(ShownFields(s).Select(c => c.Name)), new HashSet<string> { "textBoxX", "textBoxY", "textBoxZ", "textBoxAngle", "checkBoxAnchored" });
            Assert.Equal("Object properties - " + receiver.Label, s.Field<LogSink>("objectPropertiesView").Text);
        }
    }

    // The project properties show the air's pressure in hPa and its humidity in %, their fields
    // (the lists' arrows too) inside the panel, and the button to the other project settings says
    // so; the status bar shows its message counters whole.
    [Fact]
    public void TheProjectPropertiesAndTheStatusBarReadRight()
    {
        using (var s = new MainWindowSession())
        {
            var panel = s.Field<ProjectPropertiesPanel>("projectPropertiesView");
            Func<string, Control> field = name => (Control)typeof(ProjectPropertiesPanel).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel);
            Assert.Equal(new[] { "1010 hPa", "60 %", "Other project settings" }, new[] { field("cbPressure").Text, field("cbHumidity").Text, field("buttonOtherProjectSettings2").Text });
            Assert.All(field("cbPressure").Parent.Controls.Cast<Control>(), c => Assert.True(c.Parent.ClientRectangle.Contains(c.Bounds), c.Bounds + " outside " + c.Parent.ClientRectangle));

            var strip = s.Field<StatusStrip>("_statusStrip");
            var counters = strip.Items.OfType<ToolStripControlHost>().Single().Control;
            Assert.True(strip.DisplayRectangle.Contains(counters.Bounds), counters.Bounds + " outside " + strip.DisplayRectangle);
            Assert.Equal(counters.PreferredSize, counters.Size);
        }
    }

    /// <summary>The visible fields of the object properties view, after checking that each lies
    /// inside the view and none covers another.</summary>
    internal static Control[] ShownFields(MainWindowSession s)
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
