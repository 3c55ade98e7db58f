using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LineArrayPlugin;
using Xunit;

// The File menu's project jobs, driven from the main window as a user does.
[Collection("Program parts")]
public class ProjectFileJobTests : IDisposable
{
    private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    private readonly string fileName;

    public ProjectFileJobTests()
    {
        fileName = Path.Combine(folder, "Hall.cs3");
        // The file dialogs open in the last folder used: a folder of its own, as Mono's dialogs
        // stop at a missing Desktop and fail to paint a folder of thousands of files.
        MainWindow.AppSettings.LastUsedProjectDirectory = folder;
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    // File > Save as writes a compressed project file with version "3.0", File > Save writes it
    // again in place, and File > Open brings the saved project back after File > New.
    [Fact]
    public void SaveAsAndSaveWriteAVersion3FileThatOpensAgain()
    {
        using (var s = new MainWindowSession())
        {
            Type(s, "tbTitle", "Hall A");
            ModalWindows.ChooseFile(fileName, () => s.Click("saveasToolStripMenuItem"));
            Assert.Equal("3.0", VersionOf(fileName));
            Assert.Equal("[" + Path.GetFileName(fileName) + "] - " + MainWindow.ProductTitle, s.Window.Text);

            // The company is left in its box, as a user leaves it before saving.
            Box(s, "tbCompany").Text = "Acme";
            s.Click("saveToolStripMenuItem");
            Assert.Equal("Acme", Box(s, "tbCompany").Text);

            s.Click("newProjectToolStripMenuItem");
            ModalWindows.ChooseFile(fileName, () => s.Click("openToolStripMenuItem"));
            Assert.Equal("Hall A", Box(s, "tbTitle").Text);
            Assert.Equal("Acme", Box(s, "tbCompany").Text);
            Assert.Equal("[" + Path.GetFileName(fileName) + "] - " + MainWindow.ProductTitle, s.Window.Text);
        }
    }

    // File > New asks to save a changed project: Cancel keeps it, and so does Yes when the save
    // fails (its folder is gone); No empties it.
    [Fact]
    public void NewProjectAsksToSaveChangesAndCancelKeepsTheProject()
    {
        using (var s = new MainWindowSession())
        {
            ModalWindows.ChooseFile(fileName, () => s.Click("saveasToolStripMenuItem"));
            Type(s, "tbTitle", "Hall B");
            Assert.Contains("*]", s.Window.Text);

            ModalWindows.Answer(DialogResult.Cancel, () => s.Click("newProjectToolStripMenuItem"));
            Assert.Equal("Hall B", Box(s, "tbTitle").Text);
            Assert.Contains("*]", s.Window.Text);

            Directory.Delete(folder, true);
            ModalWindows.Answer(DialogResult.Yes, () => s.Click("newProjectToolStripMenuItem"));
            Directory.CreateDirectory(folder);
            Assert.Equal("Hall B", Box(s, "tbTitle").Text);
            Assert.Contains("*]", s.Window.Text);

            ModalWindows.Answer(DialogResult.No, () => s.Click("newProjectToolStripMenuItem"));
            Assert.NotEqual("Hall B", Box(s, "tbTitle").Text);
            Assert.DoesNotContain("*]", s.Window.Text);
        }
    }

    // File > Open of a file that is no project (a text file named .cs3) fails, and the edits
    // after it are still recorded: the title gets its "*".
    [Fact]
    public void EditsAreRecordedAfterAFailedOpen()
    {
        File.WriteAllText(fileName, "no project");
        using (var s = new MainWindowSession())
        {
            ModalWindows.ChooseFile(fileName, () => s.Click("openToolStripMenuItem"));
            Type(s, "tbTitle", "Hall E");
            Assert.Contains("*]", s.Window.Text);
        }
    }

    // A saved project with a source opens again: the import view lists its unlicensed system and
    // a warning says its source is dropped; once both are closed, the window is usable again.
    [Fact]
    public void TheWindowIsUsableAfterOpeningAProjectWithASource()
    {
        using (var s = new MainWindowSession())
        {
            s.Add(s.NewSource(MappingTests.Definition("P1.gll", "name = P1", "manufacturer = Acme", "kind = loudspeaker", "box = P1, 100"), new StateStoreImpl()));
            ModalWindows.ChooseFile(fileName, () => s.Click("saveasToolStripMenuItem"));
            ModalWindows.ChooseFile(fileName, () => s.Click("openToolStripMenuItem"));
            Assert.True(s.Window.Enabled);
        }
    }

    // A saved file heads File > Recent, and its entry opens it again.
    [Fact]
    public void TheRecentFilesEntryOpensTheFile()
    {
        using (var s = new MainWindowSession())
        {
            Type(s, "tbTitle", "Hall C");
            ModalWindows.ChooseFile(fileName, () => s.Click("saveasToolStripMenuItem"));
            s.Click("newProjectToolStripMenuItem");

            var entry = s.Field<ToolStripMenuItem>("recentFilesToolStripMenuItem").DropDownItems[0];
            Assert.Equal("&1 " + Path.GetFileName(fileName), entry.Text);
            entry.PerformClick();
            s.Pump();
            Assert.Equal("Hall C", Box(s, "tbTitle").Text);
            Assert.StartsWith("[" + Path.GetFileName(fileName) + "]", s.Window.Text);
        }
    }

    // A saved project opens whole after a zone was clicked in the top view and the side view
    // locked on it: the clicked zone's view model goes with the old project, and the opened zone
    // is reported once.
    [Fact]
    public void AProjectOpensAfterAZoneWasClicked()
    {
        using (var s = new MainWindowSession())
        {
            var zone = AudienceZoneState.CreateZone("Rectangle");
            zone.Drag(new PointF(0, -5), new PointF(20, 5), null, false);
            s.Project.Diagram.Add(zone);
            s.Project.AddStroke(new ReceiverModel { Position = new PointF(10, 8), Z = 1.2 });
            ModalWindows.ChooseFile(fileName, () => s.Click("saveasToolStripMenuItem"));
            s.Click("scaleToFitToolStripMenuItem");
            var top = s.Field<TopViewDockContent>("topView");
            top.OverviewOpen = false;
            TopViewJobTests.Mouse(top, "OnMouseDown", MouseButtons.Left, TopViewJobTests.PixelOf(top, new PointF(10, 0)));
            TopViewJobTests.Mouse(top, "OnMouseUp", MouseButtons.Left, TopViewJobTests.PixelOf(top, new PointF(10, 0)));
            Assert.Same(zone, s.Project.Parameters);
            // The side view follows the selection unless locked on the zone.
            ModalWindows.Descendants(s.Field<Control>("sideView")).OfType<ToolStrip>().SelectMany(bar => bar.Items.OfType<ToolStripButton>())
                .Single(button => button.Text == "Lock").PerformClick();

            ModalWindows.ChooseFile(fileName, () => s.Click("openToolStripMenuItem"));
            Assert.Equal("[" + Path.GetFileName(fileName) + "] - " + MainWindow.ProductTitle, s.Window.Text);
            Assert.Single(s.Project.StrokeSet.Strokes);
        }
    }

    // A project file given on the command line opens once the started window shows.
    [Fact]
    public void TheProjectFileGivenOnTheCommandLineOpensAtTheStart()
    {
        using (var s = new MainWindowSession())
        {
            Type(s, "tbTitle", "Hall D");
            ModalWindows.ChooseFile(fileName, () => s.Click("saveasToolStripMenuItem"));
        }

        string title = null, projectTitle = null;
        void CloseWhenShown(object sender, EventArgs e)
        {
            var window = GlobalState.MainWindow;
            if (window != null && window.Visible && title == null)
            {
                title = window.Text;
                projectTitle = ((ProjectModel)typeof(MainWindow).GetField("project", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).Version;
                window.Close();
            }
        }
        string[] arguments = Environment.GetCommandLineArgs();
        mono_runtime_set_main_args(2, new[] { "Program.exe", fileName });
        Application.Idle += CloseWhenShown;
        try
        {
            Program.Start(Environment.GetCommandLineArgs(), new DatabaseServiceLauncher(new UserSettingsStore(), new RegistryValueReader(), new LogWriter()));
        }
        finally
        {
            Application.Idle -= CloseWhenShown;
            mono_runtime_set_main_args(arguments.Length, arguments);
        }
        Assert.Equal("[" + Path.GetFileName(fileName) + "] - " + MainWindow.ProductTitle, title);
        Assert.Equal("Hall D", projectTitle);
    }

    // The process's command line as Mono hands it to Environment.GetCommandLineArgs.
    [DllImport("__Internal")]
    private static extern int mono_runtime_set_main_args(int argc, string[] argv);

    // Types into a box of the project properties panel and leaves it.
    private static void Type(MainWindowSession s, string box, string text)
    {
        var panel = s.Field<ProjectPropertiesPanel>("projectPropertiesView");
        Box(s, box).Text = text;
        typeof(ProjectPropertiesPanel).GetMethod("OnTextBoxLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, new object[] { Box(s, box), EventArgs.Empty });
        s.Pump();
    }

    private static TextBox Box(MainWindowSession s, string name)
    {
        var panel = s.Field<ProjectPropertiesPanel>("projectPropertiesView");
        return (TextBox)typeof(ProjectPropertiesPanel).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
    }

    // The version in the file's plain header, as MainWindow.LoadProject reads it.
    private static string VersionOf(string file)
    {
        using (var reader = new BinaryReader(File.OpenRead(file)))
        {
            var header = new ProjectDocument();
            header.miun(reader.ReadString());
            return header.miuk("EASEFocusProjectVersion", "0.0");
        }
    }
}
