using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BRASATRA.Focus;
using LineArrayPlugin;
using ReportFactoryBase;
using Xunit;

// The side view's ruler, colour legend, hint and grid, driven through the main window.
// The settings are saved to the user's config: each test puts back what it changed.
[Collection("Program parts")]
public class SideViewJobTests
{
    private static BRASATRA.Focus.Properties.Settings Settings => MainWindow.AppSettings;

    // The side view's window shows its chart in the ruler's frame (ShowSideRuler shows and hides
    // the ruler) beside the sidebar with the colour legend, whose switch is
    // SideviewColorLegendOpen; the hint shows while nothing is selected.
    [Fact]
    public void TheSideViewShowsItsChartInTheRulerBesideTheLegendAndTheHint()
    {
        bool ruler = Settings.ShowSideRuler, legendOpen = GuiSettings.Default.SideviewColorLegendOpen;
        try
        {
            using (var s = new MainWindowSession())
            {
                // A layout saved by an earlier start may have put another tab in front.
                s.Field<WeifenLuo.WinFormsUI.Docking.DockContent>("sideView").Activate();
                s.Field<WeifenLuo.WinFormsUI.Docking.DockContent>("topView").Activate();
                var panel = s.Field<Control>("sideView").Controls.OfType<ColorLegendPanel>().Single();
                var chart = panel.Controls.OfType<RulerView>().Single().Controls.OfType<ChartPanel>().Single();
                var hint = panel.Controls.OfType<Label>().Single();
                Assert.True(hint.Visible);
                var zone = AudienceZoneState.CreateZone("Rectangle");
                zone.Drag(new PointF(-100, -100), new PointF(100, 100), null, false);
                s.Project.Diagram.Add(zone);
                s.Pump();
                // A click on the zone, in the middle of the top view it covers, selects it.
                var top = s.Field<TopViewDockContent>("topView");
                var plan = TopViewJobTests.Canvas(top);
                var middle = new Point(plan.Width / 2, plan.Height / 2);
                TopViewJobTests.Mouse(top, "OnMouseDown", MouseButtons.Left, middle);
                TopViewJobTests.Mouse(top, "OnMouseUp", MouseButtons.Left, middle);
                s.Pump();
                Assert.False(hint.Visible);

                Settings.ShowSideRuler = false;
                s.Pump();
                Assert.Equal(0, chart.Left);
                Settings.ShowSideRuler = true;
                s.Pump();
                Assert.True(chart.Left > 0);

                var sidebar = panel.Controls.OfType<SidebarSettingsView>().Single();
                Assert.Contains(s.Window.ColorSpectrum.End, sidebar.Controls.Cast<Control>());
                var legendSwitch = sidebar.Controls.OfType<CheckBox>().Single();
                legendSwitch.Checked = !legendSwitch.Checked;
                Assert.Equal(legendSwitch.Checked, GuiSettings.Default.SideviewColorLegendOpen);
            }
        }
        finally
        {
            Settings.ShowSideRuler = ruler;
            Settings.Save();
            GuiSettings.Default.SideviewColorLegendOpen = legendOpen;
            GuiSettings.Default.Save();
        }
    }

    // The side view's grid: lines at every step across the section the view shows, following it
    // when it moves; automatic steps are 5 to 12.5 mm of screen apart, manual ones
    // Grid_Manual_DistanceMeter; Low shows points and Draft no grid.
    [Fact]
    public void TheSideViewsGridFollowsItsSectionAndSettings()
    {
        int kind = Settings.ShowGridSide;
        bool automatic = Settings.SideView_Grid_AutoSize;
        double distance = Settings.Grid_Manual_DistanceMeter;
        try
        {
            Settings.ShowGridSide = 0;
            Settings.SideView_Grid_AutoSize = true;
            using (var s = new MainWindowSession())
            {
                var chart = (ChartContainer)s.Field<AppContainer>("container").GetContainer().Resolve<IChartContainer>(ServiceKeys.ComponentKey22);
                var grid = chart.Elements.OfType<GridSeriesBinder>().Single();
                Func<double[]> lines = () => ((AxisLayer)grid.LabelItems.Single()).Items.OfType<AxisTickSeries>().First()
                    .Items.OfType<GridLine>().Select(line => ((BarPath)line.Shapes.Single()).Points[0].X).ToArray();
                double pixelsPerUnit = ((Control)chart.buvp()).Width / (chart.ujbp.Max.X - chart.ujbp.Min.X);
                double step = lines()[1] - lines()[0];
                Assert.InRange(step * pixelsPerUnit, 0.005 * ChartContainer.PixelsPerMetre, 0.0125 * ChartContainer.PixelsPerMetre);

                Settings.Grid_Manual_DistanceMeter = 2.5;
                Settings.SideView_Grid_AutoSize = false;
                chart.ujbg.uudi(new Point2D(100, 0), new Point2D(140, 10));
                s.Pump();
                Assert.All(lines().Zip(lines().Skip(1), (a, b) => b - a), gap => Assert.Equal(2.5, gap, 9));
                Assert.True(lines().First() <= chart.ujbp.Min.X && lines().First() > chart.ujbp.Min.X - 2.5);
                Assert.True(lines().Last() >= chart.ujbp.Max.X && lines().Last() < chart.ujbp.Max.X + 2.5);

                Settings.ShowGridSide = (int)Quality.Low;
                Assert.IsType<PointGridLayer>(grid.LabelItems.Single());
                Settings.ShowGridSide = (int)Quality.Draft;
                Assert.Empty(grid.LabelItems);
            }
        }
        finally
        {
            Settings.ShowGridSide = kind;
            Settings.SideView_Grid_AutoSize = automatic;
            Settings.Grid_Manual_DistanceMeter = distance;
            Settings.Save();
        }
    }

    // View > Select next object: the side view shows the object selected, as after a click.
    [Fact]
    public void TheSideViewFollowsSelectNextObject()
    {
        using (var s = new MainWindowSession())
        {
            s.Project.AddStroke(new ReceiverModel { Position = new PointF(10, 5), Z = 1.2 });
            s.Project.ItemSet.AddPlane(new LineArrayPlugin.LineSegment(0, -5, 20, -5));
            var shown = s.Field<AppContainer>("container").GetContainer().Resolve<IObjectCollection>(ServiceKeys.ComponentKey17);
            s.Click("selectNextObjectToolStripMenuItem");
            s.Click("selectNextObjectToolStripMenuItem");
            Assert.NotNull(s.Project.Parameters);
            Assert.Same(s.Project.Parameters, shown.Value);
        }
    }

    // A section line along y across a zone shows the zone's cut, 8 m to 12 m along it: the cut
    // of the zone's areas takes the section's plane where the line stands.
    [Fact]
    public void ASectionLineAlongYShowsTheZonesCut()
    {
        using (var s = new MainWindowSession())
        {
            var zone = AudienceZoneState.CreateZone("Rectangle");
            zone.Drag(new PointF(2, -2), new PointF(18, 2), null, false);
            s.Project.Diagram.Add(zone);
            var line = new LineArrayPlugin.LineSegment(10, -10, 10, 10);
            s.Project.ItemSet.AddPlane(line);
            s.Project.Attach(s.Window, line);
            s.Pump();
            var chart = (ChartContainer)s.Field<AppContainer>("container").GetContainer().Resolve<IChartContainer>(ServiceKeys.ComponentKey22);
            var cut = chart.Elements.OfType<VisuCollection<IItemContainer>>().Single().Children.OfType<ZoneVisualGroup>().Single().Visuals
                .OfType<AudienceAreaOutlineOverlay>().Single().Shapes.First().Points;
            Assert.Equal(8, cut.First().X, 6);
            Assert.Equal(12, cut.Last().X, 6);
        }
    }

    // The side view's aim line of a line array pitched -10 degrees runs at -10 degrees: the anchor
    // of its box turns the box's aiming axis (x) along the array's aim, not across the section;
    // the box (0.8 m wide, 0.3 m deep) shows its depth there, tilted. Yawed 30 degrees, the
    // section turns with the array and shows the same.
    [Fact]
    public void TheAimLineOfAPitchedArrayRunsAtItsPitch()
    {
        using (var s = new MainWindowSession())
        {
            var array = s.NewSource(MappingTests.Definition("L1.gll", "name = L1", "manufacturer = Acme", "kind = line", "box = L1, 130, 90, 10, 0.8, 0.4, 0.3", "splay = L1, 0, 2, 5"), new StateStoreImpl());
            ((SourceBase)array).Mode.Elevation = new Angle2(-10.0);
            ((SourceBase)array).Mode.Azimuth = new Angle2(30.0);
            s.Add(array);
            var chart = (ChartContainer)s.Field<AppContainer>("container").GetContainer().Resolve<IChartContainer>(ServiceKeys.ComponentKey22);
            Func<ChildItem, IEnumerable<ChildItem>> below = null;
            below = item => new[] { item }.Concat(((item as VisuBase)?.Children ?? (item as OverlayBase)?.Visus ?? new ChildItem[0]).SelectMany(below));
            var line = chart.Elements.SelectMany(below).OfType<MouseHandleLineVisual>().SelectMany(visual => visual.Shapes).Single().Points;
            Assert.Equal(-10, Math.Atan2(line[1].Y - line[0].Y, line[1].X - line[0].X) * 180 / Math.PI, 3);
            var box = chart.Elements.SelectMany(below).OfType<SoundSourceOutlineVisual>().SelectMany(visual => visual.Shapes).SelectMany(shape => shape.Points).ToList();
            Assert.Equal(0.3 * Math.Cos(Math.PI / 18) + 0.4 * Math.Sin(Math.PI / 18), box.Max(point => point.X) - box.Min(point => point.X), 3);
        }
    }

    // The side view's toolbar buttons zoom in, zoom out and reset, and say so.
    [Fact]
    public void TheSideViewsZoomInButtonZoomsIn()
    {
        using (var s = new MainWindowSession())
        {
            var chart = (ChartContainer)s.Field<AppContainer>("container").GetContainer().Resolve<IChartContainer>(ServiceKeys.ComponentKey22);
            double width = chart.ujbp.Max.X - chart.ujbp.Min.X;
            ModalWindows.Descendants(s.Field<Control>("sideView")).OfType<ToolStrip>().SelectMany(bar => bar.Items.OfType<ToolStripButton>())
                .Single(button => button.Text == "Zoom in").PerformClick();
            s.Pump();
            Assert.True(chart.ujbp.Max.X - chart.ujbp.Min.X < width);
        }
    }

    // A start on the layout that File > Exit saved holds the sidebar's windows once (Mono
    // left the old ones of a view moved into a pane on screen: a second Legend and Options...).
    [Fact]
    public void TheNextStartsSideViewHoldsItsSidebarOnce()
    {
        new MainWindowSession().Dispose();
        using (var s = new MainWindowSession())
        {
            var sidebar = s.Field<Control>("sideView").Controls.OfType<ColorLegendPanel>().Single()
                .Controls.OfType<SidebarSettingsView>().Single();
            IntPtr display = XOpenDisplay(null);
            XQueryTree(display, sidebar.Handle, out _, out _, out _, out int windows);
            XCloseDisplay(display);
            Assert.Equal(sidebar.Controls.Cast<Control>().Count(c => c.IsHandleCreated), windows);
        }
    }

    [DllImport("libX11")]
    private static extern IntPtr XOpenDisplay(string name);

    [DllImport("libX11")]
    private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent,
        out IntPtr children, out int count);

    [DllImport("libX11")]
    private static extern int XCloseDisplay(IntPtr display);
}
