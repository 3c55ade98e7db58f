using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LineArrayPlugin;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

/// <summary>
/// The Edit and View jobs of the main window, driven through its own menu items, shortcuts and
/// tool windows. Each test leaves the project marked as saved.
/// </summary>
[Collection("Program parts")]
public class EditJobTests
{
    // Edit > Undo and Redo after a change typed into the project properties panel (its title);
    // the Edit menu offers Undo only once there is an edit.
    [Fact]
    public void UndoTakesBackAnEditAndRedoMakesItAgain()
    {
        using (var s = new MainWindowSession())
        {
            try
            {
                var panel = s.Field<ProjectPropertiesPanel>("projectPropertiesView");
                var title = (TextBox)typeof(ProjectPropertiesPanel).GetField("tbTitle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
                var edit = s.Field<ToolStripMenuItem>("editToolStripMenuItem");
                var undo = s.Field<ToolStripMenuItem>("undoToolStripMenuItem");
                var redo = s.Field<ToolStripMenuItem>("redoToolStripMenuItem");
                edit.ShowDropDown();
                Assert.False(undo.Enabled);
                edit.HideDropDown();
                string before = title.Text;
                title.Text = "Hall B";
                panel.CommitTextFields();
                s.Pump();
                edit.ShowDropDown();
                Assert.Equal(new[] { true, false }, new[] { undo.Enabled, redo.Enabled });
                edit.HideDropDown();

                s.Click("undoToolStripMenuItem");
                Assert.Equal(before, s.Project.Version);
                Assert.Equal(before, title.Text);

                s.Click("redoToolStripMenuItem");
                Assert.Equal("Hall B", s.Project.Version);
                Assert.Equal("Hall B", title.Text);
            }
            finally
            {
            }
        }
    }

    // Ctrl+U and Ctrl+L snap the selected source under the upper and onto the lower height limit;
    // Edit > Move active sources moves it by the distance set in its tool window; Edit > Move
    // origin moves the origin the coordinates are shown from.
    [Fact]
    public void SourcesMoveAndSnapToTheHeightLimitsAndTheOriginMoves()
    {
        using (var s = new MainWindowSession())
        {
            try
            {
                var source = AddSource(s);
                // As the project settings dialog sets them: limits at 2 m and 9 m, both on.
                var limits = s.Project.Layout.HeightLimit;
                limits.IsActive = limits.UpperLimitEnabled = limits.LowerLimitEnabled = true;
                limits.LowerLimit = 2;
                limits.UpperLimit = 9;

                s.Call("OnSnapToUpperLimitClick", s.Window, EventArgs.Empty);
                Assert.Equal(9 - HeightLimiter.Margin, source.Settings.Z, 6);
                // Its box (0.4 m high) hangs below its point: the box's bottom lands on the limit.
                s.Call("OnSnapToLowerLimitClick", s.Window, EventArgs.Empty);
                Assert.Equal(2 + HeightLimiter.Margin + 0.4, source.Settings.Z, 6);

                s.Click("moveActiveSourcesToolStripMenuItem");
                var tool = Application.OpenForms.Cast<Form>().Single(f => f.Text == BRASATRA.Focus.Strings.MoveSourcesTitle);
                // The window shows all its buttons.
                Assert.All(ModalWindows.Descendants(tool).OfType<Button>(), b => Assert.True(tool.ClientRectangle.Contains(tool.RectangleToClient(b.RectangleToScreen(b.ClientRectangle))), b.Text));
                ModalWindows.Descendants(tool).OfType<NumericUpDown>().First().Value = 1.5m;
                Press(s, tool, "Right");
                Press(s, tool, "Far");
                Press(s, tool, "OK");
                Assert.Equal(new[] { 1.5, 0, 2 + HeightLimiter.Margin + 0.4 + 1.5 }, new[] { source.Settings.X, source.Settings.Y, Math.Round(source.Settings.Z, 6) });
                Assert.False(tool.Visible);

                Type(new[] { "5", "-2" }, () => s.Click("moveOriginToolStripMenuItem"));
                Assert.Equal(new[] { 5.0, -2.0 }, new[] { CoordinateConverter.dkff, CoordinateConverter.dkfg });
            }
            finally
            {
                ConversionMath.SetOrigin(0, 0);
            }
        }
    }

    // The move window stays open when its only source is deleted in the top view: Rotate and OK
    // then do nothing.
    [Fact]
    public void TheMoveWindowRotatesAndClosesAfterItsSourceIsDeleted()
    {
        using (var s = new MainWindowSession())
        {
            AddSource(s);
            s.Click("moveActiveSourcesToolStripMenuItem");
            var tool = Application.OpenForms.Cast<Form>().Single(f => f.Text == BRASATRA.Focus.Strings.MoveSourcesTitle && f.Visible);
            try
            {
                Press(s, tool, "Right");
                WinFormsGuiSceneTests.Raise(TopViewJobTests.Canvas(s.Field<TopViewDockContent>("topView")), "OnKeyDown", new KeyEventArgs(Keys.Delete));
                s.Pump();
                Assert.Empty(s.Project.WorkspaceItems);

                Press(s, tool, "Rotate");
                Press(s, tool, "OK");
                Assert.False(tool.Visible);
            }
            finally
            {
                // Closing only hides the tool window: it goes, so the other tests find their own.
                tool.Dispose();
            }
        }
    }

    // View > each docked view hides it and shows it again; Scale to fit brings the whole plan into
    // the top view; Select next and previous object walk through the project's objects.
    [Fact]
    public void ViewsHideAndShowTheViewFitsThePlanAndTheSelectionMoves()
    {
        using (var s = new MainWindowSession())
        {
            try
            {
                var level = s.Field<DockContent>("levelView");
                s.Click("viewLevelToolStripMenuItem");
                Assert.True(level.IsHidden);
                s.Click("viewLevelToolStripMenuItem");
                Assert.False(level.IsHidden);

                var first = AudienceZoneState.CreateZone("Trapezoid");
                var second = new ReceiverModel { Position = new PointF(30, 40), Z = 1.2 };
                s.Project.Diagram.Add(first);
                s.Project.AddStroke(second);
                s.Click("selectNextObjectToolStripMenuItem");
                Assert.Same(first, s.Project.Parameters);
                s.Click("selectNextObjectToolStripMenuItem");
                Assert.Same(second, s.Project.Parameters);
                s.Click("selectPreviousObjectToolStripMenuItem");
                Assert.Same(first, s.Project.Parameters);

                var topView = s.Field<TopViewDockContent>("topView");
                topView.ViewOffset = new PointF(1000, 1000);
                s.Click("scaleToFitToolStripMenuItem");
                var bounds = s.Project.GetBounds();
                // The plan's corners are shown on the canvas.
                var canvas = TopViewJobTests.Canvas(topView).ClientRectangle;
                Assert.True(canvas.Contains(TopViewJobTests.PixelOf(topView, bounds.Location)));
                Assert.True(canvas.Contains(TopViewJobTests.PixelOf(topView, new PointF(bounds.Right, bounds.Bottom))));
            }
            finally
            {
            }
        }
    }

    /// <summary>A sub-array added as Edit > Add line array adds it, made by the source factory the
    /// licence check wraps (LicensedSourceFactory refuses every source here).</summary>
    private static IWorkspaceItem AddSource(MainWindowSession s)
    {
        var source = s.NewSource(MappingTests.Definition("P1.gll", "name = P1", "manufacturer = Acme", "kind = loudspeaker", "box = P1, 100, 90, 10, 0.5, 0.4, 0.5"));
        s.Add(source);
        return source;
    }

    private static void Press(MainWindowSession s, Form tool, string button)
    {
        ModalWindows.Descendants(tool).OfType<Button>().Single(b => b.Text == button).PerformClick();
        s.Pump();
    }

    /// <summary>Runs an action that shows a modal dialog, types the texts into its text boxes in
    /// order and confirms it (its accept button).</summary>
    private static void Type(string[] texts, Action action)
    {
        ModalWindows.Visit(form =>
        {
            var boxes = ModalWindows.Descendants(form).OfType<TextBox>().ToArray();
            for (int i = 0; i < texts.Length && i < boxes.Length; i++)
                boxes[i].Text = texts[i];
        }, action);
    }
}
