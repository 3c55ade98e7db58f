using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LineArrayPlugin;
using Xunit;

/// <summary>
/// The top view's pointer and keys, driven through its canvas (the top view's chart container's
/// control) in the main window, as a user clicks, drags, turns the wheel and presses keys there.
/// </summary>
[Collection("Program parts")]
public class TopViewJobTests
{
    // The plan (here a zone) shows on screen under the transparent canvas, on the view's white
    // background, also where the ruler frames the canvas.
    [Fact]
    public void ThePlanShowsUnderTheCanvas()
    {
        using (var s = new MainWindowSession())
        {
            var zone = AudienceZoneState.CreateZone("Rectangle");
            zone.Drag(new PointF(0, -5), new PointF(20, 5), null, false);
            s.Project.Diagram.Add(zone);
            s.Click("scaleToFitToolStripMenuItem");
            var top = s.Field<TopViewDockContent>("topView");
            top.OverviewOpen = false;
            var canvas = Canvas(top);
            using (var shown = new Bitmap(canvas.Width, canvas.Height))
            {
                canvas.DrawToBitmap(shown, canvas.ClientRectangle);
                Assert.Equal(Color.White.ToArgb(), shown.GetPixel(2, canvas.Height - 2).ToArgb());
                Assert.NotEqual(Color.White.ToArgb(), shown.GetPixel(canvas.Width / 2, canvas.Height / 2).ToArgb());
            }
        }
    }

    // A click selects what lies under it, tested in pixels: a 0.6 m receiver, a section line a
    // few pixels beside it, and a press on the line's end handle drags that end alone.
    [Fact]
    public void AClickSelectsASmallReceiverASectionLineAndAHandle()
    {
        using (var s = new MainWindowSession())
        {
            var receiver = new ReceiverModel { Position = new PointF(10, 5), Z = 1.2 };
            var line = new LineArrayPlugin.LineSegment(0, -5, 20, -5);
            s.Project.AddStroke(receiver);
            s.Project.ItemSet.AddPlane(line);
            s.Click("scaleToFitToolStripMenuItem");
            var top = s.Field<TopViewDockContent>("topView");
            // The overview (a user setting) would take the clicks in its corner.
            top.OverviewOpen = false;

            Drag(top, new PointF(10, 5), new PointF(10, 5));
            Assert.Same(receiver, s.Project.Parameters);
            Mouse(top, "OnMouseDown", MouseButtons.Left, Point.Add(PixelOf(top, new PointF(5, -5)), new Size(0, 3)));
            Mouse(top, "OnMouseUp", MouseButtons.Left, Point.Add(PixelOf(top, new PointF(5, -5)), new Size(0, 3)));
            Assert.Same(line, s.Project.Parameters);

            Drag(top, new PointF(20, -5), new PointF(25, -5));
            Assert.Equal(0, line.X1, 0.1);
            Assert.Equal(25, line.X2, 0.1);
        }
    }

    // A section line drawn from the top view's menu runs where the drag went, and a drag of its
    // end handle takes that end where it goes (no snapper turns them: its offset, 0, is added).
    [Fact]
    public void ASectionLineRunsWhereItIsDrawnAndItsEndIsDragged()
    {
        using (var s = new MainWindowSession())
        {
            var top = s.Field<TopViewDockContent>("topView");
            top.OverviewOpen = false;
            MappingJobTests.Private<ToolStripItem>(top, "addLineItem").PerformClick();
            Drag(top, new PointF(0, 0), new PointF(6, 8));
            var line = (LineArrayPlugin.LineSegment)s.Project.Parameters;
            Assert.Equal(8, line.Y2, 0.2);

            Drag(top, new PointF(6, 8), new PointF(-6, 8));
            Assert.Equal(-6, line.X2, 0.2);
            Assert.Equal(8, line.Y2, 0.2);
        }
    }

    // A (tilted) source dragged in the top view takes its outline along, tilted as it was: the
    // top view's chart container draws it from the source's section, which follows its pose.
    [Fact]
    public void ADraggedSourceTakesItsOutlineAlong()
    {
        using (var s = new MainWindowSession())
        {
            var source = s.NewSource(MappingTests.Definition("L1.gll", "name = L1", "manufacturer = Acme", "kind = line", "box = L1, 130, 90, 10, 0.6, 0.4, 0.6", "splay = L1, 0, 2, 5"), new StateStoreImpl());
            ((SourceBase)source).Mode.Elevation = new Angle2(-10.0);
            s.Add(source);
            var top = s.Field<TopViewDockContent>("topView");
            top.OverviewOpen = false;
            Drag(top, new PointF(0, 0), new PointF(-2, -3));
            using (var picture = top.GetImage())
            {
                Func<PointF, bool> drawn = plan => Enumerable.Range(-4, 9).Any(dx => Enumerable.Range(-4, 9).Any(dy => picture.GetPixel(PixelOf(top, plan).X + dx, PixelOf(top, plan).Y + dy).ToArgb() != Color.White.ToArgb()));
                Assert.True(drawn(new PointF(-2, -3)));
                Assert.False(drawn(new PointF(0, 0)));
            }
            Assert.Equal(-10, new SoundSourceGeometryCalculator().ToEulerAngles(source.Controller.Owner.Rotation).Beta * 180 / Math.PI, 3);
        }
    }

    // A source yawed 30 degrees shows its box (0.6 m deep from its anchor) along its aim: the
    // middle of the box's outline lies 30 degrees from the plan's x axis, as its aim line does.
    [Fact]
    public void AYawedSourcesBoxLiesAlongItsAim()
    {
        using (var s = new MainWindowSession())
        {
            var source = s.NewSource(MappingTests.Definition("L1.gll", "name = L1", "manufacturer = Acme", "kind = line", "box = L1, 130, 90, 10, 0.6, 0.4, 0.6", "splay = L1, 0, 2, 5"), new StateStoreImpl());
            ((SourceBase)source).Mode.Azimuth = new Angle2(30.0);
            s.Add(source);
            var top = s.Field<TopViewDockContent>("topView");
            var chart = (ChartContainer)MappingJobTests.Private<ISignalHolder>(top, "sourceVisuals").Input;
            Func<ChildItem, IEnumerable<ChildItem>> below = null;
            below = item => new[] { item }.Concat(((item as VisuBase)?.Children ?? (item as OverlayBase)?.Visus ?? new ChildItem[0]).SelectMany(below));
            var box = chart.Elements.SelectMany(below).OfType<SoundSourceShiftedOutline>()
                .SelectMany(visual => visual.Shapes).SelectMany(shape => shape.Points).ToList();
            Assert.Equal(30, Math.Atan2(box.Average(point => point.Y), box.Average(point => point.X)) * 180 / Math.PI, 3);
        }
    }

    // The arrow keys move the selected object (a zone) by the move step.
    [Fact]
    public void TheArrowKeysMoveTheSelection()
    {
        using (var s = new MainWindowSession())
        {
            var zone = AudienceZoneState.CreateZone("Rectangle");
            zone.Drag(new PointF(0, 0), new PointF(20, 10), null, false);
            s.Project.Diagram.Add(zone);
            s.Project.Attach(s.Window, zone);
            var top = s.Field<TopViewDockContent>("topView");

            for (int i = 0; i < 10; i++)
            {
                Key(top, Keys.Right);
            }
            Assert.Equal(10 * MainWindow.AppSettings.MoveDelta, zone.GetPath().GetBounds().X, 3);
        }
    }

    // Delete takes the selected receiver, zone and section line out, each as one step that Edit >
    // Undo takes back.
    [Fact]
    public void DeleteTakesTheSelectionOutAndUndoBringsItBack()
    {
        using (var s = new MainWindowSession())
        {
            var receiver = new ReceiverModel { Position = new PointF(10, 5), Z = 1.2 };
            var zone = AudienceZoneState.CreateZone("Rectangle");
            var line = new LineArrayPlugin.LineSegment(0, -5, 20, -5);
            s.Project.AddStroke(receiver);
            s.Project.Diagram.Add(zone);
            s.Project.ItemSet.AddPlane(line);
            s.Field<UndoRedoHandler>("calculation").nlly();
            var top = s.Field<TopViewDockContent>("topView");
            foreach (ShapeElement item in new ShapeElement[] { receiver, zone, line })
            {
                s.Project.Attach(s.Window, item);
                Key(top, Keys.Delete);
            }
            Assert.Empty(s.Project.Strokes.Concat<object>(s.Project.Nodes).Concat(s.Project.ItemSet.Items));

            s.Click("undoToolStripMenuItem");
            Assert.Single(s.Project.ItemSet.Items);
            s.Click("undoToolStripMenuItem");
            Assert.Single(s.Project.Nodes);
            s.Click("undoToolStripMenuItem");
            Assert.Single(s.Project.Strokes);
        }
    }

    // A section line that Undo brought back (the project reloaded) is deleted again by Delete.
    [Fact]
    public void DeleteTakesOutALineThatUndoBroughtBack()
    {
        using (var s = new MainWindowSession())
        {
            var line = new LineArrayPlugin.LineSegment(0, -5, 20, -5);
            s.Project.ItemSet.AddPlane(line);
            s.Field<UndoRedoHandler>("calculation").nlly();
            var top = s.Field<TopViewDockContent>("topView");
            s.Project.Attach(s.Window, line);
            Key(top, Keys.Delete);
            s.Click("undoToolStripMenuItem");

            s.Project.Attach(s.Window, s.Project.ItemSet.Items.Single());
            Key(top, Keys.Delete);
            s.Pump();
            Assert.Empty(s.Project.ItemSet.Items);
        }
    }

    // With a level map shown, its legend stands in the canvas: a press on the plan leaves the
    // focus on the canvas, where the arrow keys move the selection.
    [Fact]
    public void TheCanvasKeepsTheFocusOverALevelMap()
    {
        using (var s = new MainWindowSession())
        {
            MappingJobTests.MapOneBoxOverOneZone(s);
            var top = s.Field<TopViewDockContent>("topView");
            top.OverviewOpen = false;
            Assert.True(MappingJobTests.WaitFor(s, () => MappingJobTests.Private<Control>(top, "legend").Visible));
            Drag(top, new PointF(10, 0), new PointF(10, 0));
            Assert.True(Canvas(top).Focused);
        }
    }

    // A selected section line's turning handle stands a few pixels from its middle: a click on a
    // source beside the line selects the source.
    [Fact]
    public void AClickOnASourceBesideASelectedLineSelectsTheSource()
    {
        using (var s = new MainWindowSession())
        {
            var source = s.NewSource(MappingTests.Definition("P1.gll", "name = P1", "manufacturer = Acme", "kind = loudspeaker", "box = P1, 100, 90, 10, 0.5, 0.4, 0.5"), new StateStoreImpl());
            s.Add(source);
            var line = new LineArrayPlugin.LineSegment(2, 0, 28, 0);
            s.Project.ItemSet.AddPlane(line);
            s.Click("scaleToFitToolStripMenuItem");
            s.Project.Attach(s.Window, line);
            var top = s.Field<TopViewDockContent>("topView");
            top.OverviewOpen = false;
            s.Pump();
            Drag(top, new PointF(0, 0), new PointF(0, 0));
            Assert.Same(source, s.Project.Parameters);
        }
    }

    // A click on a receiver or a source inside the selected zone selects it, and a click elsewhere
    // in the zone selects the zone again (the selected zone shadowed all in it).
    [Fact]
    public void AClickOnAReceiverOrSourceInsideTheSelectedZoneSelectsIt()
    {
        using (var s = new MainWindowSession())
        {
            var source = s.NewSource(MappingTests.Definition("P1.gll", "name = P1", "manufacturer = Acme", "kind = loudspeaker", "box = P1, 100, 90, 10, 0.5, 0.4, 0.5"), new StateStoreImpl());
            s.Add(source);
            var receiver = new ReceiverModel { Position = new PointF(4.98f, 3), Z = 1.2 };
            s.Project.AddStroke(receiver);
            var zone = AudienceZoneState.CreateZone("Rectangle");
            zone.Drag(new PointF(-11, 7), new PointF(11, -7), null, false);
            s.Project.Diagram.Add(zone);
            s.Click("scaleToFitToolStripMenuItem");
            var top = s.Field<TopViewDockContent>("topView");
            top.OverviewOpen = false;
            s.Pump();
            foreach (var (at, selected) in new[] { (new PointF(4.98f, 3), (object)receiver), (new PointF(0, 0), source) })
            {
                Drag(top, new PointF(-6, -4), new PointF(-6, -4));
                Assert.Same(zone, s.Project.Parameters);
                Drag(top, at, at);
                Assert.Same(selected, s.Project.Parameters);
            }
        }
    }

    // An annulus's area is measured from its inner arc: drawn, its area ends at its
    // outer arc, as after its depth is set to 1 in its editor (0 to 1 m, and its area row's End X
    // reads 1.00 at once; a Start X of 0.3 typed in that row reads 0.30 and Length 0.70
    // at once, and an End X typed there goes back to the zone's end); then, with the
    // annulus selected, a click on a rectangle zone in its hole selects the rectangle, and a click
    // on its band the annulus.
    [Fact]
    public void AnAnnulussAreaLiesOnItsBandAndLeavesItsHoleFree()
    {
        using (var s = new MainWindowSession())
        {
            var annulus = (Annulus)AudienceZoneState.CreateZone("Annulus");
            annulus.Drag(new PointF(0, 0), new PointF(0, 9.91f), null, false);
            Func<double, PointF> onAxis = r => new PointF((float)(annulus.CenterX + r * Math.Cos(annulus.Orientation.Radians)), (float)(annulus.CenterY + r * Math.Sin(annulus.Orientation.Radians)));
            var hole = onAxis(10);
            var rectangle = AudienceZoneState.CreateZone("Rectangle");
            rectangle.Drag(PointF.Subtract(hole, new SizeF(2, 2)), PointF.Add(hole, new SizeF(2, 2)), null, false);
            s.Project.Diagram.Add(rectangle);
            s.Project.Diagram.Add(annulus);
            Assert.Equal(annulus.Size, annulus.Layout.Elements.Single().Rotation, 6);
            s.Click("scaleToFitToolStripMenuItem");
            var top = s.Field<TopViewDockContent>("topView");
            top.OverviewOpen = false;
            s.Pump();

            Drag(top, onAxis(25), onAxis(25));
            Assert.Same(annulus, s.Project.Parameters);
            var depth = (TextBox)PropertiesJobTests.ShownFields(s).Single(c => c.Name == "textBoxDepth");
            depth.Text = "1";
            foreach (char typed in "1\r")
            {
                WinFormsGuiSceneTests.Raise(depth, "OnKeyPress", new KeyPressEventArgs(typed));
            }
            Assert.Equal(new[] { 0.0, 1.0 }, new[] { annulus.Layout.Elements.Single().X, annulus.Layout.Elements.Single().Rotation });
            var row = ModalWindows.Descendants(s.Field<LogSink>("objectPropertiesView")).OfType<ReportFactoryBase.AreaEditView>().Single();
            Assert.Equal(1.0.ToString("F2"), MappingJobTests.Private<TextBox>(row, "foregroundX").Text);
            Func<string, double, string[]> typeInRow = (field, value) =>
            {
                var box = MappingJobTests.Private<TextBox>(row, field);
                box.Text = value.ToString();
                WinFormsGuiSceneTests.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                return new[] { box.Text, MappingJobTests.Private<TextBox>(row, "length").Text };
            };
            Assert.Equal(new[] { 0.3.ToString("F2"), 0.7.ToString("F2") }, typeInRow("backgroundX", 0.3));
            Assert.Equal(new[] { 1.0.ToString("F2"), 0.7.ToString("F2") }, typeInRow("foregroundX", 0.5));

            Drag(top, hole, hole);
            Assert.Same(rectangle, s.Project.Parameters);
            Drag(top, onAxis(20.5), onAxis(20.5));
            Assert.Same(annulus, s.Project.Parameters);
            Drag(top, hole, hole);
            Assert.Same(rectangle, s.Project.Parameters);
        }
    }

    // The colour legend is as wide as its numbers: a level of 100 dB and more is not cut.
    [Fact]
    public void TheLegendHoldsLevelsOfAHundredDecibels()
    {
        using (var s = new MainWindowSession())
        {
            s.Window.ColorSpectrum.Move(95f, 105.5f);
            s.Window.ColorSpectrum.Apply(s.Window, true, false);
            s.Pump();
            var legend = MappingJobTests.Private<ColorSpectrumControl>(s.Field<TopViewDockContent>("topView"), "legend");
            using (var graphics = legend.CreateGraphics())
            {
                Assert.True(legend.Width - Math.Max(8, legend.Width / 4) - 2 >= graphics.MeasureString("105.5 dB", legend.LabelFont).Width);
            }
        }
    }

    // The top view's canvas is its chart container's: the pointer over it takes the focus (no
    // click first), so the wheel zooms about the pointer, and a drag of the empty plan pans it.
    [Fact]
    public void TheWheelZoomsAboutThePointerAndADragOfTheEmptyPlanPans()
    {
        using (var s = new MainWindowSession())
        {
            var top = s.Field<TopViewDockContent>("topView");
            var canvas = Canvas(top);
            ((Control)typeof(ProjectPropertiesPanel).GetField("tbTitle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(s.Field<ProjectPropertiesPanel>("projectPropertiesView"))).Focus();
            WinFormsGuiSceneTests.Raise(canvas, "OnMouseEnter", System.EventArgs.Empty);
            Assert.True(canvas.Focused);

            var pixel = new Point(canvas.Width / 3, canvas.Height / 3);
            PointF under = PlanAt(top, pixel);
            float left = top.ViewOffset.X;
            Mouse(top, "OnMouseWheel", MouseButtons.None, pixel, 120);
            Assert.True(top.ViewOffset.X > left);
            AssertNear(under, PlanAt(top, pixel));

            var moved = Point.Add(pixel, new Size(40, 20));
            Mouse(top, "OnMouseDown", MouseButtons.Left, pixel);
            Mouse(top, "OnMouseMove", MouseButtons.Left, moved);
            Mouse(top, "OnMouseUp", MouseButtons.Left, moved);
            AssertNear(under, PlanAt(top, moved));
        }
    }

    /// <summary>The canvas pixel a plan point is shown at (the top view's transform).</summary>
    internal static Point PixelOf(TopViewDockContent top, PointF plan)
    {
        using (var toPixels = (System.Drawing.Drawing2D.Matrix)typeof(TopViewDockContent).GetMethod("PlanToPixels", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(top, null))
        {
            var points = new[] { plan };
            toPixels.TransformPoints(points);
            return Point.Round(points[0]);
        }
    }

    internal static Control Canvas(TopViewDockContent top)
    {
        return (Control)typeof(TopViewDockContent).GetField("canvas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(top);
    }

    private static PointF PlanAt(TopViewDockContent top, Point pixel)
    {
        return (PointF)typeof(TopViewDockContent).GetMethod("ToPlan", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Point) }, null).Invoke(top, new object[] { pixel });
    }

    /// <summary>A key pressed on the canvas.</summary>
    private static void Key(TopViewDockContent top, Keys key)
    {
        WinFormsGuiSceneTests.Raise(Canvas(top), "OnKeyDown", new KeyEventArgs(key));
    }

    /// <summary>A press at one plan point, a move to another and the release there.</summary>
    internal static void Drag(TopViewDockContent top, PointF from, PointF to)
    {
        Mouse(top, "OnMouseDown", MouseButtons.Left, PixelOf(top, from));
        Mouse(top, "OnMouseMove", MouseButtons.Left, PixelOf(top, to));
        Mouse(top, "OnMouseUp", MouseButtons.Left, PixelOf(top, to));
    }

    /// <summary>A mouse event of the canvas at a pixel (OnMouseDown, OnMouseMove, OnMouseUp, OnMouseWheel).</summary>
    internal static void Mouse(TopViewDockContent top, string handler, MouseButtons button, Point pixel, int delta = 0)
    {
        typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Canvas(top), new object[] { new MouseEventArgs(button, 1, pixel.X, pixel.Y, delta) });
    }

    private static void AssertNear(PointF expected, PointF actual)
    {
        Assert.Equal(expected.X, actual.X, 0.01);
        Assert.Equal(expected.Y, actual.Y, 0.01);
    }
}
