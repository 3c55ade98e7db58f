using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.Properties;
using LineArrayPlugin;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

// The window layouts and the report through the main window's own items.
[Collection("Program parts")]
public class LayoutExportJobTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "layout-export-" + Guid.NewGuid().ToString("N"));

    public LayoutExportJobTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    // View > Store layout keeps the docked views as they are; Shift+F1 brings them back after a view
    // was hidden; View > Save layouts to a text file writes the stored layouts.
    [Fact]
    public void AStoredLayoutComesBackWithShiftF1AndIsSavedToATextFile()
    {
        string layouts = Settings.Default.WindowLayouts;
        var file = Path.Combine(folder, "layouts.txt");
        try
        {
            Settings.Default.WindowLayouts = "";
            using (var s = new MainWindowSession())
            {
                var levelView = s.Field<DockContent>("levelView");
                ModalWindows.Confirm(() => s.Click("storeLayoutToolStripMenuItem"));
                s.Click("viewLevelToolStripMenuItem");
                Assert.True(levelView.IsHidden);

                // The View menu opened twice: its restore items are made anew each time.
                s.Call("OnViewMenuOpening", null, EventArgs.Empty);
                s.Call("OnViewMenuOpening", null, EventArgs.Empty);
                var shiftF1 = System.Windows.Forms.Message.Create(s.Window.Handle, 0x100, (IntPtr)Keys.F1, IntPtr.Zero);
                Assert.True((bool)s.Call("ProcessCmdKey", shiftF1, Keys.Shift | Keys.F1));
                Assert.False(levelView.IsHidden);

                ModalWindows.ChooseFile(file, () => s.Click("windowLayoutsInEineTextdateiSpeichernToolStripMenuItem"));
                Assert.Contains("Name=\"Window Layout\"", File.ReadAllText(file));
            }
        }
        finally
        {
            Settings.Default.WindowLayouts = layouts;
            Settings.Default.Save();
        }
    }

    // File > Create report, its options confirmed, writes the new project's report where the user
    // names it (an .html name picks HTML). Mapping is on: the new project's mapped lists come from
    // the mapping toolbar, and the top view's picture reads them.
    [Fact]
    public void ANewProjectsReportIsWrittenAsHtml()
    {
        bool mappingOn = Settings.Default.MappingSettingsMappingOn;
        var file = Path.Combine(folder, "report.html");
        try
        {
            Settings.Default.MappingSettingsMappingOn = true;
            using (var s = new MainWindowSession())
            {
                WithoutOpeners(() => ModalWindows.ChooseFile(file, () => s.Click("createReportMenuItem")));

                // The project's default temperature in the project chapter.
                Assert.Contains("20.0&#176;C", File.ReadAllText(file));
            }
        }
        finally
        {
            Settings.Default.MappingSettingsMappingOn = mappingOn;
            Settings.Default.Save();
        }
    }

    // The report of a project with a loudspeaker, a zone and a receiver holds the loudspeaker's
    // chapter.
    [Fact]
    public void TheReportHoldsTheLoudspeakersChapter()
    {
        var file = Path.Combine(folder, "report.html");
        using (var s = new MainWindowSession())
        {
            var box = AddBoxZoneAndReceiver(s);
            WithoutOpeners(() => ModalWindows.ChooseFile(file, () => s.Click("createReportMenuItem")));
            Assert.Contains("selx - " + box.Label, File.ReadAllText(file));
        }
    }

    // The report's sources table gives a source's yaw, pitch and roll as the object properties set
    // them (the first angle column read the roll).
    [Fact]
    public void TheReportsSourcesTableGivesTheYawPitchAndRoll()
    {
        var file = Path.Combine(folder, "report.html");
        using (var s = new MainWindowSession())
        {
            SystemJobTests.AddArray(s);
            s.Click("selectNextObjectToolStripMenuItem");
            var fields = PropertiesJobTests.ShownFields(s).OfType<NumericUpDown>().ToArray();
            fields[3].Value = 30m;
            fields[4].Value = -10m;
            s.Pump();
            WithoutOpeners(() => ModalWindows.ChooseFile(file, () => s.Click("createReportMenuItem")));
            Assert.Matches(@">30\.0<[^>]*>\s*<td[^>]*>-10\.0<[^>]*>\s*<td[^>]*>0\.0<", File.ReadAllText(file));
        }
    }

    // File > Export picture > Export side view, while the side view lies behind the level view's
    // tab, renders it on its own (at the size it is shown, not at 1:1) and writes the picture.
    [Fact]
    public void TheSideViewIsExportedAtTheSizeItIsShown()
    {
        var file = Path.Combine(folder, "side.bmp");
        using (var s = new MainWindowSession())
        {
            AddBoxZoneAndReceiver(s);
            s.Field<DockContent>("levelView").Activate();
            ModalWindows.ChooseFile(file, () => s.Click("exportSideViewToolStripMenuItem"));
            using (var picture = new System.Drawing.Bitmap(file))
            {
                Assert.InRange(picture.Width, 100, s.Window.Width);
            }
        }
    }

    /// <summary>A flat box at the origin (made one step below the licence check, added as Edit >
    /// Add line array adds it), a zone 2 m to 18 m in front of it and a receiver at 10 m, placed as
    /// the top view places them; the box is given back.</summary>
    private static IWorkspaceItem AddBoxZoneAndReceiver(MainWindowSession s)
    {
        var box = s.NewSource(MappingTests.Definition("P0.gll", "name = P0", "manufacturer = Acme", "kind = loudspeaker", "box = P0, 100, 0, 0, 0.5, 0.4, 0.5"), new StateStoreImpl());
        s.Add(box);
        var zone = AudienceZoneState.CreateZone("Rectangle");
        zone.Drag(new System.Drawing.PointF(2, -2), new System.Drawing.PointF(18, 2), null, false);
        s.Project.Diagram.Add(zone);
        typeof(TopViewDockContent).GetMethod("PlaceReceiver", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(s.Field<TopViewDockContent>("topView"), new object[] { new System.Drawing.PointF(10, 0), new System.Drawing.PointF(11, 0) });
        s.Pump();
        return box;
    }

    // The name's extension picks the other formats: .rtf RTF, .docx DOCX, any other PDF.
    [Fact]
    public void TheReportIsWrittenInTheFormatItsNameAsksFor()
    {
        var expected = new Dictionary<string, string> { { "rtf", "{\\rtf1" }, { "docx", "PK" }, { "report", "%PDF-" } };
        foreach (var format in expected)
        {
            var file = Path.Combine(folder, "report." + format.Key);
            using (var s = new MainWindowSession())
            {
                WithoutOpeners(() => ModalWindows.ChooseFile(file, () => s.Click("createReportMenuItem")));
            }
            string text = File.ReadAllText(file, System.Text.Encoding.GetEncoding(28591));
            Assert.StartsWith(format.Value, text);
            Assert.True(format.Key != "docx" || text.Contains("word/document.xml"));
        }
    }

    // File > Export picture offers each shown view that can give its picture, and the picture is the
    // view's drawing (README, Jobs: no file is written).
    [Fact]
    public void ExportPictureOffersTheShownViewsPictures()
    {
        using (var s = new MainWindowSession())
        {
            foreach (string name in new[] { "exportTopViewToolStripMenuItem", "exportFrequencyResponseToolStripMenuItem", "exportTimeOfArrivalToolStripMenuItem", "exportGlobalFilterToolStripMenuItem" })
            {
                var item = s.Field<ToolStripMenuItem>(name);
                var view = (DockContent)item.Tag;
                view.Activate();
                s.Pump();
                s.Call("OnExportPictureOpening", s.Field<ToolStripMenuItem>("exportPictureToolStripMenuItem"), EventArgs.Empty);
                Assert.True(item.Enabled, name);
                using (var picture = ((IImageSource)item.Tag).GetImage())
                {
                    Assert.True(picture.Width > 0 && picture.Width <= view.Width, name);
                }
            }
            // The click takes the picture to the save dialog, which refuses the hidden file types.
            var refusal = Assert.Throws<ArgumentException>(() => s.Click("exportTopViewToolStripMenuItem"));
            Assert.Contains("set_Filter", refusal.StackTrace);
        }
    }

    // The jobs open the written file (Process.Start of the file). Under Mono that runs the desktop's
    // opener (xdg-open ...) when one is on the PATH; with none it tries the file itself and fails,
    // and the program shows its message. The PATH is emptied meanwhile, so that no program starts.
    private static void WithoutOpeners(Action action)
    {
        string path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", Path.GetTempPath());
        try
        {
            action();
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
