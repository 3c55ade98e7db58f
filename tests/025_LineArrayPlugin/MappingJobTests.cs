using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LineArrayPlugin;
using Xunit;

// The mapping over the audience zones and its toolbar, driven in the main window.
[Collection("Program parts")]
public class MappingJobTests
{
    [Fact]
    public void ChangingTheToolbarFrequencyChangesTheMappedLevels()
    {
        MainWindow.AppSettings.MappingSettingsFrequency = 1000;
        InWindow(s =>
        {
            var toolbar = MapOneBoxOverOneZone(s);
            // The colour legend's lower end follows the lowest mapped level.
            Func<float> lowest = () => s.Window.ColorSpectrum.Origin().Minimum;
            Assert.True(WaitFor(s, () => !float.IsNaN(lowest()) && !float.IsInfinity(lowest())));
            float before = lowest();

            // From 1 kHz to the toolbar's lowest frequency, whose third-octave band is cut off below:
            // the list is the calculation grid the frequency view shows, 8 Hz to 20 kHz, each
            // entry named once (below 30 Hz with a decimal).
            var frequencies = toolbar.hudo.Items.OfType<ToolStripComboBox>().First();
            Assert.Equal(273, frequencies.Items.Cast<string>().Distinct().Count());
            Assert.Equal("7.8 Hz", frequencies.Items[0]);
            frequencies.SelectedIndex = 0;
            Assert.Equal(toolbar.Frequency, MainWindow.AppSettings.MappingSettingsFrequency);
            Assert.True(WaitFor(s, () => Math.Abs(lowest() - before) > 0.5f));
        });
    }

    [Fact]
    public void SwitchingTheMappingOffTakesTheLevelMapOffTheTopView()
    {
        InWindow(s =>
        {
            var top = s.Field<TopViewDockContent>("topView");
            Func<Color> zoneCentre = () => ZoneCentre(top);
            var toolbar = MapOneBoxOverOneZone(s, () => { });
            Color unmapped = zoneCentre();
            Tick(s, toolbar);
            Assert.True(WaitFor(s, () => zoneCentre() != unmapped));

            toolbar.hudo.Items.OfType<ToolStripButton>().First().PerformClick();
            s.Pump();
            Assert.False(MainWindow.AppSettings.MappingSettingsMappingOn);
            Assert.Equal(unmapped, zoneCentre());
        });
    }

    // The mapping points lie on a grid over the zone, and the cells around its edge points reach
    // past it: the map is cut to the zone. The legend then shows the range of the levels the zone
    // shows (1 kHz third octave, ears 1.2 m up: from about 92 dB at 2 m to about 74 dB at 18 m,
    // and the cells reaching past the far end), not of the grid points kept around it.
    [Fact]
    public void TheLevelMapStaysInTheZoneAndItsLegendSpansTheLevels()
    {
        MainWindow.AppSettings.MappingSettingsFrequency = 1000;
        MainWindow.AppSettings.MappingSettingsBandwidth = 0;
        MainWindow.AppSettings.MappingSettingsWeighting = 0;
        InWindow(s =>
        {
            var top = s.Field<TopViewDockContent>("topView");
            Func<PointF, Color> colourAt = plan =>
            {
                using (var picture = top.ufof())
                {
                    return picture.GetPixel(TopViewJobTests.PixelOf(top, plan).X, TopViewJobTests.PixelOf(top, plan).Y);
                }
            };
            var toolbar = MapOneBoxOverOneZone(s, () => { });
            PointF inside = new PointF(10, -1.9f), outside = new PointF(10, -3);
            Color unmapped = colourAt(inside), beside = colourAt(outside);
            Tick(s, toolbar);

            Assert.True(WaitFor(s, () => colourAt(inside) != unmapped && Private<Control>(top, "legend").Visible));
            Assert.Equal(beside, colourAt(outside));
            Assert.All(Enumerable.Range(5, 31).Select(x => colourAt(new PointF(x / 2f, 0))), colour => Assert.NotEqual(unmapped, colour));
            var range = s.Window.ColorSpectrum.Origin();
            Assert.InRange(range.Maximum - range.Minimum, 1f, 60f);
            Assert.InRange(range.Minimum, 73f, range.Maximum);
            Assert.InRange(range.Maximum, range.Minimum, 92.2f);
        });
    }

    // Relative, the map shows the levels down to 24 dB (picked in the toolbar) below the zone's
    // highest one, as its legend then does: the zone takes the legend's colours, not its lowest one.
    [Fact]
    public void TheRelativeMapTakesTheColoursOfItsLegend()
    {
        MainWindow.AppSettings.MappingSettingsRelative = false;
        try
        {
            InWindow(s =>
            {
                var top = s.Field<TopViewDockContent>("topView");
                Func<Color> centre = () => ZoneCentre(top);
                var toolbar = MapOneBoxOverOneZone(s, () => { });
                Color unmapped = centre();
                Tick(s, toolbar);
                toolbar.hudo.Items.OfType<ToolStripComboBox>().Last().SelectedItem = "24";
                toolbar.hudo.Items.OfType<ToolStripButton>().Single(button => button.Text == "Relative").PerformClick();
                Func<ColorBlendSettings> legend = () => s.Window.ColorSpectrum.Origin();
                Assert.True(WaitFor(s, () => Math.Abs(legend().Maximum - legend().Minimum - 24) < 0.01 && legend().Maximum < 92.2 && centre() != unmapped));
                Assert.True(WaitFor(s, () => centre() != legend().GetColor(legend().Minimum)));
            });
        }
        finally
        {
            MainWindow.AppSettings.MappingSettingsRelative = false;
            MainWindow.AppSettings.Save();
        }
    }

    // With a manual colour scale too, a relative map over 6 dB (picked in the toolbar) paints the
    // zone's near end (92 dB at 2 m) and clears its middle (80 dB at 10 m); its legend spans 6 dB.
    [Fact]
    public void TheRelativeMapWithAManualScaleClearsTheCellsBelowItsRange()
    {
        try
        {
            InWindow(s =>
            {
                MainWindow.AppSettings.MappingColorSpectrumAutoDirectSPL = false;
                var top = s.Field<TopViewDockContent>("topView");
                var toolbar = MapOneBoxOverOneZone(s, () => { });
                Color unmapped = ZoneCentre(top);
                Tick(s, toolbar);
                toolbar.hudo.Items.OfType<ToolStripComboBox>().Last().SelectedItem = "6";
                toolbar.hudo.Items.OfType<ToolStripButton>().Single(button => button.Text == "Relative").PerformClick();
                Func<ColorBlendSettings> legend = () => s.Window.ColorSpectrum.Origin();
                Assert.True(WaitFor(s, () => Math.Abs(legend().Maximum - legend().Minimum - 6) < 0.01 && ZoneCentre(top, 2.5f) != unmapped));
                Assert.Equal(unmapped, ZoneCentre(top));
            });
        }
        finally
        {
            MainWindow.AppSettings.MappingColorSpectrumAutoDirectSPL = true;
            MainWindow.AppSettings.MappingSettingsRelative = false;
            MainWindow.AppSettings.Save();
        }
    }

    // With a manual colour scale, Relative off brings the scale's own range back (here the one
    // the automatic scale left), not the relative map's 6 dB.
    [Fact]
    public void RelativeOffBringsTheManualScalesRangeBack()
    {
        InRelativeWindow(s =>
        {
            var toolbar = MapOneBoxOverOneZone(s);
            toolbar.RelativeRangeDb = 6;
            Func<ColorBlendSettings> legend = () => s.Window.ColorSpectrum.Origin();
            Assert.True(WaitFor(s, () => legend().Maximum - legend().Minimum > 10));
            MainWindow.AppSettings.MappingColorSpectrumAutoDirectSPL = false;
            ColorBlendSettings manual = legend();
            var relative = toolbar.hudo.Items.OfType<ToolStripButton>().Single(button => button.Text == "Relative");
            relative.PerformClick();
            Assert.True(WaitFor(s, () => legend().Maximum - legend().Minimum < 6.01));
            relative.PerformClick();
            Assert.True(WaitFor(s, () => legend().Minimum == manual.Minimum && legend().Maximum == manual.Maximum));
        });
    }

    // A relative map over 6 dB, drawn scaled onto the plan, paints each pixel in a colour of its
    // legend (blue, cyan, lime, yellow, red and the blends between neighbours: one channel
    // full, one empty), not blends of its cells with their neighbours or cleared cells, with
    // the paint's clip set as on screen.
    [Fact]
    public void TheRelativeMapPaintsOnlyColoursOfItsLegend()
    {
        InRelativeWindow(s =>
        {
            var top = s.Field<TopViewDockContent>("topView");
            var toolbar = MapOneBoxOverOneZone(s);
            toolbar.RelativeRangeDb = 6;
            toolbar.hudo.Items.OfType<ToolStripButton>().Single(button => button.Text == "Relative").PerformClick();
            var painted = new List<Color>();
            Assert.True(WaitFor(s, () =>
            {
                painted.Clear();
                using (var map = new Bitmap(top.ClientSize.Width, top.ClientSize.Height))
                using (var graphics = Graphics.FromImage(map))
                {
                    graphics.SetClip(new Rectangle(Point.Empty, map.Size));
                    graphics.Transform = (System.Drawing.Drawing2D.Matrix)typeof(TopViewDockContent).GetMethod("PlanToPixels", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(top, null);
                    var area = new Rectangle(Point.Empty, map.Size);
                    top.PaintView(new PaintContext(new PaintEventArgs(graphics, area), false), area, Permissions.wapo);
                    painted.AddRange(Enumerable.Range(0, map.Width * map.Height).Select(i => map.GetPixel(i % map.Width, i / map.Width)).Where(colour => colour.A == 255));
                }
                return s.Window.ColorSpectrum.Origin().Maximum - s.Window.ColorSpectrum.Origin().Minimum < 6.01 && painted.Count > 0;
            }));
            Assert.All(painted, colour => Assert.True(Math.Min(colour.R, Math.Min(colour.G, colour.B)) <= 1 && Math.Max(colour.R, Math.Max(colour.G, colour.B)) >= 254, colour.ToString()));
        });
    }

    [Fact]
    public void ThePointerOverTheZoneShowsItsLevelInTheStatusBar()
    {
        InWindow(s =>
        {
            MapOneBoxOverOneZone(s);
            var top = s.Field<TopViewDockContent>("topView");
            TopViewJobTests.Mouse(top, "OnMouseMove", MouseButtons.None, TopViewJobTests.PixelOf(top, new PointF(10, 0)));

            // The pointer's plan position, then the level computed there ("x: .. y: .. z: ..  |  .. dB").
            var label = s.Field<ToolStripStatusLabel>("toolStripStatusLabelMouseSPL");
            Assert.True(WaitFor(s, () => label.Text.EndsWith(" dB")));
            Assert.True(label.Visible);
            Assert.Matches(@"^x: .*\|\s+-?\d+(\.\d+)? dB$", label.Text);
        });
    }

    // The report's picture of the plan with the level map keeps the plan's proportions beside its
    // legend: the zone, 16 m by 4 m, is mapped four times as wide as deep.
    [Fact]
    public void TheReportsPictureWithTheLevelMapKeepsThePlansProportions()
    {
        InWindow(s =>
        {
            MapOneBoxOverOneZone(s);
            var top = s.Field<TopViewDockContent>("topView");
            Assert.True(WaitFor(s, () => !float.IsNaN(s.Window.ColorSpectrum.Origin().Minimum)));
            using (var picture = top.RenderImage(400, 400))
            {
                Assert.Equal(450, picture.Width);
                // The map's coloured pixels in the plan (the legend lies right of it), across the
                // zone three quarters down it (clear of the source's number) and down its middle.
                Func<int, int, bool> mapped = (x, y) =>
                {
                    Color c = picture.GetPixel(x, y);
                    return Math.Max(c.R, Math.Max(c.G, c.B)) - Math.Min(c.R, Math.Min(c.G, c.B)) > 100;
                };
                var rows = Enumerable.Range(0, 400).Where(y => Enumerable.Range(0, 400).Any(x => mapped(x, y))).ToList();
                int row = rows.Min() + (rows.Max() - rows.Min()) * 3 / 4;
                var across = Enumerable.Range(0, 400).Where(x => mapped(x, row)).ToList();
                int column = (across.Min() + across.Max()) / 2;
                var down = Enumerable.Range(0, 400).Where(y => mapped(column, y)).ToList();
                double width = across.Max() - across.Min() + 1;
                double depth = down.Max() - down.Min() + 1;
                Assert.InRange(width / depth, 3.8, 4.2);
            }
        });
    }

    // Unticking the selected source in the toolbar takes it off the mapping, and it stays off.
    [Fact]
    public void UntickingTheSelectedSourceTakesItOffTheMapping()
    {
        InWindow(s =>
        {
            var sources = MapOneBoxOverOneZone(s).hudo.Items.OfType<ToolStripDropDownButton>().First();
            sources.DropDownItems.Cast<ToolStripItem>().Single().PerformClick();
            s.Pump();
            Assert.Empty(s.Project.MappingSoundSources);
            Assert.False(((ToolStripMenuItem)sources.DropDownItems[0]).Checked);
        });
    }

    // A receiver placed in the top view gets the frequency view's plot of its levels (its own
    // scale in dB, not the levels less those of a reference receiver), band by band, with room
    // above it under the axis top, which names the levels unweighted.
    [Fact]
    public void AReceiverPlacedInTheZoneIsPlottedInTheFrequencyAndTimeOfArrivalViews()
    {
        MainWindow.AppSettings.MappingSettingsBandwidth = 0;
        MainWindow.AppSettings.MappingSettingsWeighting = 0;
        InWindow(s =>
        {
            MapOneBoxOverOneZone(s);
            var top = s.Field<TopViewDockContent>("topView");
            typeof(TopViewDockContent).GetMethod("PlaceReceiver", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(top, new object[] { new PointF(10, 0), new PointF(11, 0) });
            var view = s.Field<WeifenLuo.WinFormsUI.Docking.DockContent>("frequencyResponseView");
            view.Activate();
            var chart = Private<FrequencyChart>(view, "chart");
            Assert.True(WaitFor(s, () => chart.LevelsByReceiver != null && chart.LevelsByReceiver.Count == 1));
            double[] levels = chart.LevelsByReceiver.Values.Single();
            Assert.True(levels.Max() > 60);
            Assert.InRange((chart.YAxis.Maximum - levels.Max()) / (chart.YAxis.Maximum - chart.YAxis.Minimum) * chart.Height, 5, chart.Height);
            Assert.Equal("Sound Levels (dB)", chart.YAxis.Title);
            // Its bands are third octaves while the mapping takes a third-octave band, and they
            // end at the top of the audible range.
            Assert.Equal("20.2k", chart.BandLabels.Last());

            // Selected, the receiver gets the time-of-arrival view's plot: the box 10 m away
            // arrives after about 29 ms.
            s.Project.Attach(s.Window, s.Project.Strokes[0]);
            s.Field<WeifenLuo.WinFormsUI.Docking.DockContent>("timeOfArrivalView").Activate();
            var arrivals = Private<TimeOfArrivalChart>(s.Field<WeifenLuo.WinFormsUI.Docking.DockContent>("timeOfArrivalView"), "chart");
            Func<Dictionary<IWorkspaceItem, double>> times = () => Private<Dictionary<IWorkspaceItem, double>>(arrivals, "_timeOfArrivalMsReal");
            Assert.True(WaitFor(s, () => times() != null && times().Count == 1));
            Assert.InRange(times().Values.Single(), 28.0, 31.0);
        });
    }

    // The air's temperature, set in the project properties, recalculates the time of arrival:
    // at 0 °C sound is slower, so the box 10 m away arrives later.
    [Fact]
    public void AColderAirDelaysTheTimeOfArrival()
    {
        InWindow(s =>
        {
            MapOneBoxOverOneZone(s);
            typeof(TopViewDockContent).GetMethod("PlaceReceiver", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(s.Field<TopViewDockContent>("topView"), new object[] { new PointF(10, 0), new PointF(11, 0) });
            s.Project.Attach(s.Window, s.Project.Strokes[0]);
            var view = s.Field<WeifenLuo.WinFormsUI.Docking.DockContent>("timeOfArrivalView");
            view.Activate();
            Func<Dictionary<IWorkspaceItem, double>> times = () => Private<Dictionary<IWorkspaceItem, double>>(Private<TimeOfArrivalChart>(view, "chart"), "_timeOfArrivalMsReal");
            Assert.True(WaitFor(s, () => times() != null && times().Count == 1));
            double warm = times().Values.Single();
            var panel = s.Field<ProjectPropertiesPanel>("projectPropertiesView");
            Private<TextBox>(panel, "tbTemp").Text = "0";
            panel.CommitTextFields();
            Assert.True(WaitFor(s, () => times().Values.Single() > warm + 0.5), warm + " " + times().Values.Single());
        });
    }

    // The level view draws the level over the distance through the mapped zone: it falls from
    // the box's near end of the zone to the far end.
    [Fact]
    public void TheLevelViewDrawsTheLevelFallingOverTheZone()
    {
        InWindow(s =>
        {
            MapOneBoxOverOneZone(s);
            var view = s.Field<LevelViewDockContent>("levelView");
            view.Activate();
            var chart = Private<LevelView>(view, "levelView");
            Func<List<List<Point2D>>> lines = () => Private<List<List<Point2D>>>(chart, "linesData");
            Assert.True(WaitFor(s, () => lines() != null && lines().Any(line => line.Count > 2)));
            var levels = lines().First(line => line.Count > 2);
            Assert.True(levels.First().CoordinateY > levels.Last().CoordinateY + 6);
        });
    }

    // The distribution view draws the mapped levels' histogram on a chart whose axes give the
    // levels (dB) across and the number of points up, and take in every bin.
    [Fact]
    public void TheDistributionViewShowsTheLevelsOnLabelledAxes()
    {
        InWindow(s =>
        {
            MapOneBoxOverOneZone(s);
            var view = s.Field<DistributionPanelType>("distributionView");
            view.Activate();
            Assert.True(WaitFor(s, () => view.GetOptions() != null && view.GetOptions().Bins.Any(bin => bin.Value > 0)));
            var chart = Private<ChartBase>(view, "chart");
            var bins = view.GetOptions().Bins.Where(bin => bin.Value > 0).ToList();
            Assert.Equal("Level (dB)", chart.XAxis.Title);
            Assert.Equal("Points", chart.YAxis.Title);
            Assert.True(chart.XAxis.Minimum < bins.Min(bin => bin.Key) * view.GetOptions().BinWidth);
            Assert.True(chart.XAxis.Maximum > bins.Max(bin => bin.Key) * view.GetOptions().BinWidth);
            Assert.InRange(chart.YAxis.Maximum, bins.Max(bin => bin.Value), 2 * bins.Max(bin => bin.Value));
        });
    }

    // The pointer over the distribution's fullest bar shows its level and count in the status bar,
    // and off the bars no level.
    [Fact]
    public void ThePointerOverADistributionBarShowsItsBinInTheStatusBar()
    {
        InWindow(s =>
        {
            MapOneBoxOverOneZone(s);
            var view = s.Field<DistributionPanelType>("distributionView");
            view.Activate();
            var chart = Private<ChartBase>(view, "chart");
            Assert.True(WaitFor(s, () => view.GetOptions() != null && view.GetOptions().Bins.Any(bin => bin.Value > 0) && !chart.PlotArea.IsEmpty));
            var fullest = view.GetOptions().Bins.OrderBy(bin => bin.Value).Last();
            float level = fullest.Key * view.GetOptions().BinWidth;
            int x = chart.PlotArea.Left + (int)Math.Round((level - chart.XAxis.Minimum) / (chart.XAxis.Maximum - chart.XAxis.Minimum) * chart.PlotArea.Width);
            typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.None, 0, x, chart.PlotArea.Top + chart.PlotArea.Height / 2, 0) });
            var label = s.Field<ToolStripStatusLabel>("toolStripStatusLabelMouseSPL");
            Assert.True(label.Visible);
            Assert.Equal(string.Format("{0:0.0} dB: {1}", level, fullest.Value), label.Text);

            // Off the bars (here over the axis, where the chart gives no level) it shows no level.
            typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.None, 0, chart.PlotArea.Left / 2, chart.PlotArea.Top + chart.PlotArea.Height / 2, 0) });
            Assert.False(label.Visible);
        });
    }

    // File > New leaves nothing of the old project's mapping: its source and area are gone.
    [Fact]
    public void ANewProjectMapsNothingOfTheOldOne()
    {
        InWindow(s =>
        {
            MapOneBoxOverOneZone(s);
            ModalWindows.Answer(DialogResult.No, () => s.Click("newProjectToolStripMenuItem"));
            Assert.Empty(s.Project.MappingSoundSources);
            Assert.Empty(s.Project.MappingAudienceAreas);
        });
    }

    // The side view's level map paints a point of its grid that also lies on a coarser grid
    // (its mask has more bands than the peak's), as the top view's does, in its level's colour,
    // and not a point of a band the peak lacks (far off, beside the image).
    [Fact]
    public void TheSideViewsLevelMapPaintsAPointOfACoarserGrid()
    {
        InWindow(s =>
        {
            var container = s.Field<AppContainer>("container").GetContainer();
            var registry = container.Resolve<IRegistry>();
            int? cell = null;
            registry.Changed += (sender, e) => cell = e.oivy.Image.GetPixel(0, 0).ToArgb();
            var point = new BeamMarker(new Vector32(0, 0, 0), Alignment4.Center | Alignment4.Bottom, null) { Level = 90 };
            var other = new BeamMarker(new Vector32(100, 100, 100), Alignment4.Bottom, null) { Level = 90 };
            registry.Register(new RegistryEntry(new List<BeamMarker> { point, other }, 1, Alignment4.Center, 0, 0, 0, 0));
            Assert.True(WaitFor(s, () => cell.HasValue));
            Assert.Equal(container.Resolve<ISelectableItem>().Size().GetColor(90).ToArgb(), cell);
        });
    }

    // Options... > Cancel leaves the mapped zone as it was; a new mapping resolution keeps the
    // zone and maps it again on the coarser grid, whose 9 m cells cover the zone (around the
    // points at 0, 9 and 18 m); the legend spans the cell reaching 2.5 m into it from the point
    // under the box (97.8 dB), also after HighestLevelInterval is changed in the options' grid
    // and OK pressed (the mapping grid keeps the spacing it was made with until a restart).
    [Fact]
    public void OptionsKeepTheZoneAndANewResolutionMapsItAgain()
    {
        int resolution = MainWindow.AppSettings.MappingSettingsResolution;
        double interval = MainWindow.AppSettings.HighestLevelInterval;
        MainWindow.AppSettings.MappingSettingsResolution = 1;
        try
        {
            InWindow(s =>
            {
                var top = s.Field<TopViewDockContent>("topView");
                var toolbar = MapOneBoxOverOneZone(s, () => { });
                Color unmapped = ZoneCentre(top), bare = ZoneCentre(top, 5);
                Tick(s, toolbar);
                Assert.True(WaitFor(s, () => ZoneCentre(top) != unmapped));
                ModalWindows.Answer(DialogResult.Cancel, () => s.Click("optionsToolStripMenuItem"));
                Assert.Single(s.Project.Nodes);
                Color mapped = ZoneCentre(top);
                ModalWindows.Visit(form =>
                {
                    object settings = ModalWindows.Descendants(form).OfType<PropertyGrid>().Single().SelectedObject;
                    System.ComponentModel.TypeDescriptor.GetProperties(settings)["HighestLevelInterval"].SetValue(settings, interval / 3);
                }, () => s.Click("optionsToolStripMenuItem"));
                Assert.Equal(interval / 3, MainWindow.AppSettings.HighestLevelInterval);

                MainWindow.AppSettings.MappingSettingsResolution = 2;
                Assert.Single(s.Project.Nodes);
                Assert.True(WaitFor(s, () => ZoneCentre(top) != mapped && ZoneCentre(top) != unmapped));
                Assert.All(new[] { 2.5f, 5, 14, 17.5f }, x => Assert.NotEqual(bare, ZoneCentre(top, x)));
                Assert.InRange(s.Window.ColorSpectrum.Origin().Maximum, 97f, 98f);
            });
        }
        finally
        {
            MainWindow.AppSettings.MappingSettingsResolution = resolution;
            MainWindow.AppSettings.HighestLevelInterval = interval;
            MainWindow.AppSettings.Save();
        }
    }

    /// <summary>
    /// Runs the steps in the window, Relative off at first, and puts the colour scale back after
    /// (automatic, not relative).
    /// </summary>
    private static void InRelativeWindow(Action<MainWindowSession> steps)
    {
        MainWindow.AppSettings.MappingSettingsRelative = false;
        try
        {
            InWindow(steps);
        }
        finally
        {
            MainWindow.AppSettings.MappingColorSpectrumAutoDirectSPL = true;
            MainWindow.AppSettings.MappingSettingsRelative = false;
            MainWindow.AppSettings.Save();
        }
    }

    private static void InWindow(Action<MainWindowSession> steps)
    {
        using (var s = new MainWindowSession())
        {
            steps(s);
        }
    }

    /// <summary>
    /// A flat box (100 dB at 1 m) at the origin, made one step below the licence check (which
    /// refuses every source) and added as File > Add line array adds it, and a zone 2 m to 18 m in
    /// front of it drawn as the top view draws one; then the box and the zone's area are ticked
    /// in the mapping toolbar, as a user picks what the mapping takes.
    /// </summary>
    internal static FrequencyPlotSettings MapOneBoxOverOneZone(MainWindowSession s, Action tick = null)
    {
        var project = s.Project;
        s.Add(s.NewSource(MappingTests.Definition("P1.gll", "name = P1", "manufacturer = Acme", "kind = loudspeaker", "box = P1, 100"), new StateStoreImpl()));
        var zone = AudienceZoneState.CreateZone("Rectangle");
        zone.Drag(new PointF(2, -2), new PointF(18, 2), null, false);
        project.Diagram.Add(zone);
        s.Click("scaleToFitToolStripMenuItem");
        var toolbar = s.Field<FrequencyPlotSettings>("plotSettings");
        if (!MainWindow.AppSettings.MappingSettingsMappingOn)
        {
            toolbar.hudo.Items.OfType<ToolStripButton>().First().PerformClick();
        }
        (tick ?? (() => Tick(s, toolbar)))();
        return toolbar;
    }

    private static void Tick(MainWindowSession s, FrequencyPlotSettings toolbar)
    {
        foreach (ToolStripDropDownButton list in toolbar.hudo.Items.OfType<ToolStripDropDownButton>())
        {
            // The selected source may be ticked already: the mapping takes it once a zone comes.
            var item = (ToolStripMenuItem)list.DropDownItems.Cast<ToolStripItem>().Single();
            if (!item.Checked)
            {
                item.PerformClick();
            }
            s.Pump();
        }
        Assert.Equal(1, s.Project.MappingSoundSources.Count);
        Assert.Equal(1, s.Project.MappingAudienceAreas.Count);
    }

    /// <summary>The colour the top view's picture shows on the zone's axis x m ahead of the box (its centre, 10 m).</summary>
    private static Color ZoneCentre(TopViewDockContent top, float x = 10)
    {
        using (var picture = top.ufof())
        {
            var pixel = TopViewJobTests.PixelOf(top, new PointF(x, 0));
            return picture.GetPixel(pixel.X, pixel.Y);
        }
    }

    internal static bool WaitFor(MainWindowSession s, Func<bool> condition)
    {
        for (int i = 0; i < 300 && !condition(); i++)
        {
            Thread.Sleep(100);
            s.Pump();
        }
        return condition();
    }

    internal static T Private<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }
}
