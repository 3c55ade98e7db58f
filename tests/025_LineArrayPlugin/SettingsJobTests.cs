using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LineArrayPlugin;
using Xunit;

// The properties panels, the project settings and options dialogs, the
// colour theme and the colour-legend priority, driven through the main window's own items.
// The settings are saved to the user's config: each test puts back what it changed.
[Collection("Program parts")]
public class SettingsJobTests
{
    private static BRASATRA.Focus.Properties.Settings Settings => MainWindow.AppSettings;

    // File > Project properties shows the panel and a title typed there lands in the project. With a
    // zone selected, the hidden Edit item shows the object properties view; its links open the
    // background image calibration and the project settings dialog, which sets the height limits.
    [Fact]
    public void ThePropertiesPanelsAndTheProjectSettingsDialogEditTheProject()
    {
        double lower = Settings.LastLowerHeightLimit, upper = Settings.LastUpperHeightLimit;
        double defaultLower = LimitRange.DefaultLowerLimit, defaultUpper = LimitRange.DefaultUpperLimit;
        try
        {
            using (var s = new MainWindowSession())
            {
                var panel = s.Field<ProjectPropertiesPanel>("projectPropertiesView");
                panel.Hide();
                s.Click("projectPropertiesMenuItem");
                Assert.False(panel.IsHidden);
                var title = Control<TextBox>(panel, "tbTitle");
                title.Text = "Hall B";
                panel.CommitTextFields();
                Assert.Equal("Hall B", s.Project.Version);

                var zone = AudienceZoneState.CreateZone("Rectangle");
                zone.Drag(new System.Drawing.PointF(0, 0), new System.Drawing.PointF(20, 10), null, false);
                s.Project.Diagram.Add(zone);
                s.Project.SelectById(zone.Id);
                var objectProperties = s.Field<LogSink>("objectPropertiesView");
                objectProperties.Hide();
                s.Call("OnShowPropertiesClick", s.Window, EventArgs.Empty);
                Assert.False(objectProperties.IsHidden);

                Answer<CalibrationDialog>(dialog => Assert.True(dialog.AcceptButton is Button ok && ok.Enabled),
                    () => ClickLink(objectProperties, "calibrationLink"));
                Answer<ProjectSettingsForm>(form =>
                {
                    Control<CheckBox>(form, "checkBoxUpperHeightLimit").Checked = true;
                    Control<NumericUpDown>(form, "numericUpDownUpperHeightLimit").Value = 12.5m;
                }, () => ClickLink(objectProperties, "settingsLink"));
                Assert.True(s.Project.Layout.HeightLimits.UpperLimitEnabled);
                Assert.Equal(12.5, s.Project.Layout.HeightLimits.UpperLimit, 9);
            }
        }
        finally
        {
            Settings.LastLowerHeightLimit = lower;
            Settings.LastUpperHeightLimit = upper;
            Settings.Save();
            LimitRange.DefaultLowerLimit = defaultLower;
            LimitRange.DefaultUpperLimit = defaultUpper;
        }
    }

    // The project settings (Project properties > Other project settings) switch the upper height
    // limit on and off with an array selected: the side view shows its limit only while it is on.
    [Fact]
    public void TheUpperHeightLimitOfASourceShowsWhileItIsOn()
    {
        double lower = Settings.LastLowerHeightLimit, upper = Settings.LastUpperHeightLimit;
        try
        {
            using (var s = new MainWindowSession())
            {
                SystemJobTests.AddArray(s);
                // A click on it in the top view selects it.
                TopViewJobTests.Drag(s.Field<TopViewDockContent>("topView"), new System.Drawing.PointF(0.3f, 0.3f), new System.Drawing.PointF(0.3f, 0.3f));
                var limit = s.Field<AppContainer>("container").GetContainer().ResolveAll<ChildItem>().OfType<HeightLimitVisu>().Single();
                foreach (bool on in new[] { true, false })
                {
                    Answer<ProjectSettingsForm>(form => Control<CheckBox>(form, "checkBoxUpperHeightLimit").Checked = on,
                        () => s.Call("ShowProjectSettings"));
                    Assert.Equal(on, limit.IsVisible);
                }
            }
        }
        finally
        {
            Settings.LastLowerHeightLimit = lower;
            Settings.LastUpperHeightLimit = upper;
            Settings.Save();
        }
    }

    // File > Options: imperial units change the units the project panel shows, expert mode adds
    // the filter view to the View menu and the language chosen is kept for the next start; View > Colour theme swaps the colours; Edit > Colour legend
    // priority puts the other view's range first in the legend.
    [Fact]
    public void OptionsThemeAndLegendPriorityChangeWhatTheWindowShows()
    {
        bool useMetric = UnitConverter.UseMetric;
        var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
        string languageName = Settings.Language;
        bool metric = Settings.MetricUnits, expert = Settings.ExpertMode, dark = Settings.DarkThemeEnabled, topPrimary = Settings.ColorLegendTopviewIsPrimary;
        try
        {
            Settings.MetricUnits = true;
            Settings.ExpertMode = false;
            Settings.DarkThemeEnabled = false;
            Settings.Language = "";
            using (var s = new MainWindowSession())
            {
                Answer<OptionsDialog>(dialog =>
                {
                    object settings = Control<PropertyGrid>(dialog, "settingsGrid").SelectedObject;
                    TypeDescriptor.GetProperties(settings)["MetricUnits"].SetValue(settings, false);
                    TypeDescriptor.GetProperties(settings)["ExpertMode"].SetValue(settings, true);
                    Control<TextBox>(dialog, "language").Text = "en-US";
                }, () => s.Click("optionsToolStripMenuItem"));
                Assert.Contains("°F", Control<Label>(s.Field<ProjectPropertiesPanel>("projectPropertiesView"), "lblTemp").Text);
                Assert.Contains(s.Field<ToolStripItem>("viewFilterMenuItem"), s.Field<ToolStripMenuItem>("viewToolStripMenuItem").DropDownItems.Cast<ToolStripItem>());
                Assert.Equal("en-US", Settings.Language);

                // The views take up the theme's colours: the frequency chart's background turns dark,
                // as do the top view's, the rigging view's and the time-of-arrival chart's, and back.
                // The top view's coordinates along its left edge and the rigging view's boxes are
                // drawn light, not black.
                var chart = Control<FrequencyChart>(s.Field<ExportOptions>("frequencyResponseView"), "chart");
                var rigging = s.Field<RiggingViewDockContent>("riggingView");
                var light = chart.PlotBackColor;
                SystemJobTests.AddArray(s);
                s.Click("darkThemeToolStripMenuItem");
                var darkBack = System.Drawing.Color.FromArgb(unchecked((int)0xFF202020));
                Assert.Equal(darkBack, chart.PlotBackColor);
                Assert.Equal(darkBack, s.Field<TopViewDockContent>("topView").BackColor);
                Assert.Equal(darkBack, Control<ChartBase>(rigging, "chart2D").ChartBackColor);
                Assert.Equal(darkBack, GlobalState.TimeOfArrivalChart.ChartBackColor);
                var canvas = TopViewJobTests.Canvas(s.Field<TopViewDockContent>("topView"));
                using (var shown = new System.Drawing.Bitmap(canvas.Width, canvas.Height))
                using (var box = rigging.GetImage())
                {
                    canvas.DrawToBitmap(shown, canvas.ClientRectangle);
                    Assert.Contains(Enumerable.Range(6, 30).SelectMany(x => Enumerable.Range(0, canvas.Height).Select(y => shown.GetPixel(x, y))), c => c.GetBrightness() > 0.6f);
                    Assert.DoesNotContain(Enumerable.Range(0, box.Width).SelectMany(x => Enumerable.Range(0, box.Height).Select(y => box.GetPixel(x, y))), c => c.ToArgb() == System.Drawing.Color.Black.ToArgb());
                }
                s.Click("defaultThemeToolStripMenuItem");
                Assert.Equal(light, chart.PlotBackColor);
                Assert.Equal(light, Control<ChartBase>(rigging, "chart2D").ChartBackColor);
                Assert.Equal(light, GlobalState.TimeOfArrivalChart.ChartBackColor);

                bool primary = s.Window.ColorSpectrum.IsSelected;
                s.Click("colorLegendPriorityToolStripMenuItem");
                Assert.Equal(!primary, s.Window.ColorSpectrum.IsSelected);
            }
        }
        finally
        {
            Settings.MetricUnits = metric;
            Settings.ExpertMode = expert;
            Settings.DarkThemeEnabled = dark;
            Settings.ColorLegendTopviewIsPrimary = topPrimary;
            Settings.Language = languageName;
            Settings.Save();
            UnitConverter.UseMetric = useMetric;
            System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
        }
    }

    // Options > Cancel leaves the time-of-arrival tab shown, with nothing changed (the settings
    // reloaded raised expert mode's notice, and without expert mode that hid the tab) and
    // after expert mode was switched on in the grid (putting it back hid the tab).
    [Fact]
    public void OptionsCancelLeavesTheTimeOfArrivalTabShown()
    {
        bool expert = Settings.ExpertMode;
        try
        {
            Settings.ExpertMode = false;
            Settings.Save();
            using (var s = new MainWindowSession())
            {
                var view = s.Field<WeifenLuo.WinFormsUI.Docking.DockContent>("timeOfArrivalView");
                Assert.False(view.IsHidden);
                foreach (bool expertMode in new[] { false, true })
                {
                    Answer<OptionsDialog>(dialog =>
                    {
                        object settings = Control<PropertyGrid>(dialog, "settingsGrid").SelectedObject;
                        TypeDescriptor.GetProperties(settings)["ExpertMode"].SetValue(settings, expertMode);
                        dialog.AcceptButton = dialog.CancelButton;
                    }, () => s.Click("optionsToolStripMenuItem"));
                    Assert.False(view.IsHidden);
                    Assert.False(Settings.ExpertMode);
                }
            }
        }
        finally
        {
            Settings.ExpertMode = expert;
            Settings.Save();
        }
    }

    // A setting left at its default is saved as itself by File > Exit, so the next start's Relative
    // list offers the default ranges (Mono wrote it empty, and the list came back empty).
    [Fact]
    public void TheNextStartsRelativeListOffersTheDefaultRanges()
    {
        // A new user: no settings saved yet (the file of Mono's provider, named once one is read).
        _ = Settings.MappingSettingsRelativeRanges;
        File.Delete((string)typeof(SettingsProvider).Assembly.GetType("System.Configuration.CustomizableFileSettingsProvider")
            .GetProperty("UserLocalFullPath", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        Settings.Reload();
        new MainWindowSession().Dispose();
        Settings.Reload();
        using (var s = new MainWindowSession())
        {
            var ranges = s.Field<FrequencyPlotSettings>("plotSettings").hudo.Items.OfType<ToolStripComboBox>().Last();
            Assert.Equal(new[] { "6", "12", "18", "24" }, ranges.Items.Cast<string>());
        }
    }

    private static void ClickLink(Control owner, string link)
    {
        typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Control<LinkLabel>(owner, link), new object[] { new LinkLabelLinkClickedEventArgs(null) });
    }

    private static T Control<T>(object owner, string field)
    {
        return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>Runs an action that shows a modal window of type T: the user edits it as given and
    /// presses OK.</summary>
    private static void Answer<T>(Action<T> edit, Action action) where T : Form
    {
        bool shown = false;
        int ticks = 0;
        using (var timer = new Timer { Interval = 200 })
        {
            timer.Tick += (sender, e) =>
            {
                // Another window still open after five seconds is closed, so that the test fails, not hangs.
                if (++ticks > 25)
                    Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList().ForEach(f => f.Close());
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal && f.Visible);
                if (form == null || shown)
                    return;
                shown = true;
                edit(form);
                form.AcceptButton.PerformClick();
            };
            timer.Start();
            action();
        }
        Assert.True(shown);
    }
}
