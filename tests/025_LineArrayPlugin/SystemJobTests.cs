using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LineArrayPlugin;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// The system-definition jobs from the main window's menus: the start-up scan, File > Import and
/// the manage dialog; adding a source and changing its system (behind the licence check, which
/// refuses every definition here); the array presets and auto-splay.
/// </summary>
[Collection("Program parts")]
public class SystemJobTests
{
    private const string Logo = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==";

    [Fact]
    public void TheScannedDefinitionIsStoredAndTheUnlicensedOnesAreNeitherImportedNorListed()
    {
        var userData = UserData("Tower 12");
        var chosen = Path.Combine(userData, "Line.gll");
        File.WriteAllText(chosen, Definition("Line 8"));
        using (var s = Start(userData))
        {
            // The start-up scan stored the definition of the system-definition folder and deleted its file.
            Assert.False(File.Exists(Path.Combine(userData, "Temp", "Tower.gll")));
            var search = s.Field<AppServices>("services").mwci.CreateObjectsQuery();
            Assert.Equal(new[] { "Tower 12" }, search.Execute().Select(item => item.Name));

            // File > Import: the licence check finds the chosen file's system not licensed, so it
            // is reported as not valid and not stored.
            BRASATRA.Focus.Properties.Settings.Default.LastImportSystemDefinitionsDirectory = userData;
            ModalWindows.ChooseFile(chosen, () => s.Click("importSystemDefinitionFileToolStripMenuItem"));
            BRASATRA.Focus.Properties.Settings.Default.LastImportSystemDefinitionsDirectory = "";
            Assert.Equal(new[] { "Tower 12" }, search.Execute().Select(item => item.Name));

            // File > Manage system definitions lists only licensed ones: none; closed, it gives the
            // window back.
            var dialog = Shown(() => s.Click("toolStripMenuItemManageSystemDefinitions"));
            Assert.Equal("System definitions", dialog[0]);
            Assert.DoesNotContain("Tower 12", dialog);
            Assert.True(s.Window.Enabled);
        }
    }

    [Fact]
    public void TheScanTellsOfAFileItCannotDecodeAndKeepsTheFoldersStillHoldingIt()
    {
        var userData = UserData("Tower 12");
        var sub = Directory.CreateDirectory(Path.Combine(userData, "Temp", "sub")).FullName;
        File.WriteAllText(Path.Combine(sub, "bad.gll"), "name = Broken\nthis line is not a key\n");
        MainWindowSession s = null;
        var seen = HelpAndTransmitJobTests.Windows(() => s = Start(userData));
        using (s)
        {
            // The window opened: the readable definition is stored and its file deleted; the
            // unreadable one is told of and stays, and so do the folders that still hold it.
            Assert.Equal(new[] { "Tower 12" }, s.Field<AppServices>("services").mwci.CreateObjectsQuery().Execute().Select(item => item.Name));
            Assert.False(File.Exists(Path.Combine(userData, "Temp", "Tower.gll")));
            Assert.True(File.Exists(Path.Combine(sub, "bad.gll")));
            Assert.Contains(seen, w => w.Caption == "Import" && w.Text.Contains("bad.gll: The system definition can't be decoded."));
        }
    }

    [Fact]
    public void NoSourceIsAddedAndNoSystemChangedFromAnUnlicensedDefinition()
    {
        using (var s = Start(UserData("Tower 12")))
        {
            // Edit > Add line array: the picker lists no system (none is licensed), nothing is added.
            var picker = Shown(() => s.Click("addLinearrayToolStripMenuItem"));
            Assert.Equal("Select sound source", picker[0]);
            Assert.DoesNotContain("Tower 12", picker);
            Assert.Empty(s.Project.Layout.Elements);

            // Edit > Change system of a line array made below the licence check: none to choose, it
            // stays, and the closed dialog gives the window back.
            var array = AddArray(s);
            var info = array.Info;
            Assert.NotNull(Shown(() => s.Click("changeSystemToolStripMenuItem")));
            Assert.Same(array, Assert.Single(s.Project.Layout.Elements));
            Assert.Same(info, array.Info);
            Assert.True(s.Window.Enabled);
        }
    }

    [Fact]
    public void ThePresetsSetTheSelectedArraysSplayAnglesAndAutoSplayOpensTheBeamSteeringView()
    {
        using (var s = new MainWindowSession())
        {
            var array = AddArray(s);
            // Edit > Array presets > Auto splay opens the beam steering view of the selected array.
            Assert.Equal("Auto splay", Shown(() => s.Click("autoSplayToolStripMenuItem"))[0]);
            // Edit > Array presets: below the first box, Curved takes the angle nearest half the
            // range (0, 2, 5: 2°) at every joint, J keeps the upper half straight.
            s.Click("curvedToolStripMenuItem");
            Assert.Equal(new[] { "0", "2", "2" }, array.Selection.Markers.Select(marker => marker.Node.Label));
            Assert.Equal(-4.0, array.Selection.Items[2].Origin.Elevation.Degrees, 9);
            s.Click("jArrayToolStripMenuItem");
            Assert.Equal(new[] { "0", "0", "2" }, array.Selection.Markers.Select(marker => marker.Node.Label));
            // Edit > Array presets lists the definition's own preset; clicking it hangs its boxes
            // with their gains and input configurations.
            var presets = s.Field<ToolStripMenuItem>("arrayPresetsToolStripMenuItem");
            presets.ShowDropDown();
            var preset = presets.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "Long throw");
            presets.HideDropDown();
            preset.PerformClick();
            s.Pump();
            Assert.Equal(new[] { -3.0, -1.5, 0.0, 0.0 }, array.Selection.Items.Select(item => item.Weight));
            Assert.Equal(new[] { "Long", "Long", "Standard", "Standard" }, array.Selection.Items.Select(item => item.Title));
            // The rigging view draws the four boxes (the frame, a box type here, round the first).
            var drawn = array.GetOutlines(array.Settings.X, array.Settings.Y, false).Where(path => path.PointCount == 4).Select(path => path.GetBounds());
            Assert.Equal(4, drawn.Select(box => (Math.Round(box.X, 3), Math.Round(box.Y, 3), Math.Round(box.Height, 3))).Distinct().Count());
        }
    }

    // A change of the global filter runs the filter stage before the array on the window's thread,
    // and the array's chain 200 ms later on the timer's. A second change made while that run is
    // still in the chain (its last buffer's listener holds it) waits for the run to end before it
    // resizes the chain's input.
    [Fact]
    public void AChangeWaitsForTheArraysChainRunningOnTheTimersThread()
    {
        using (var s = new MainWindowSession())
        {
            var array = (SourceBase)AddArray(s);
            var window = System.Threading.Thread.CurrentThread;
            var inRun = new System.Threading.ManualResetEventSlim();
            var runEnded = new System.Threading.ManualResetEventSlim();
            array.Cursor.Updated += () =>
            {
                if (System.Threading.Thread.CurrentThread != window && !inRun.IsSet)
                {
                    inRun.Set();
                    System.Threading.Thread.Sleep(1000);
                    runEnded.Set();
                }
            };
            s.Project.Options.Filter.GlobalGain = new Decibels(3);
            Assert.True(inRun.Wait(5000));
            s.Project.Options.Filter.GlobalGain = new Decibels(6);
            Assert.True(runEnded.IsSet);
        }
    }

    // Edit > Array presets > Auto splay of four boxes hung 8 m high, a zone 20 m to 60 m in front:
    // the dialog offers the four boxes and the area selection's three strategies, and Calculate
    // (023's fit) tilts the array down so that its top box aims at the zone's farthest receiver
    // point (57 m away, 6.8 m down) and splays the boxes below as the fit places them.
    [Fact]
    public void AutoSplayAimsTheArrayAtTheZoneInFrontOfIt()
    {
        using (var s = new MainWindowSession())
        {
            var array = AddArray(s, 4, 8);
            var zone = AudienceZoneState.CreateZone("Rectangle");
            zone.Drag(new System.Drawing.PointF(20, -2), new System.Drawing.PointF(60, 2), null, false);
            s.Project.Diagram.Add(zone);
            // Selected as a click in the top view selects it: the side view shows its section.
            s.Field<AppServices>("services").mwak.Add(array);
            string[][] lists = null;
            ModalWindows.Visit(form =>
            {
                lists = ModalWindows.Descendants(form).OfType<ComboBox>().Select(list => list.Items.Cast<object>().Select(item => item.ToString()).ToArray()).ToArray();
                ModalWindows.Descendants(form).OfType<Button>().Single(button => button.Text == "Calculate").PerformClick();
            }, () => s.Click("autoSplayToolStripMenuItem"));
            Assert.Equal(new[] { "1: L1", "2: L1", "3: L1", "4: L1" }, lists[1]);
            Assert.Equal(new[] { "currentAngleLimits", "tiltAngleKept", "userDefinedLimits" }, lists[2]);
            Assert.Equal(-6.8, array.Mode.Elevation.Degrees, 1);
            Assert.Equal(new[] { "0", "2", "0", "5" }, array.Selection.Markers.Select(marker => marker.Node.Label));
        }
    }

    // The compatibility entry that the import stores with a line-array definition: "true" for a
    // needed plugin that asks for no modules or for known ones only, "false" for an unknown one.
    [Fact]
    public void ADefinitionsPluginIsCompatibleUnlessItAsksForAModuleUnknownHere()
    {
        var check = new FocusCompatibilityCheck(new PluginCompatibilityChecker(new PluginSettings()));
        Func<string, string> entry = modules => check.CreateCompatibilityEntry(new[]
        {
            new AppHost.MetadataEntry("soundSourceType", "Line array"),
            new AppHost.MetadataEntry("hasExternals", "false"),
            new AppHost.MetadataEntry("pluginMetadata", "[{\"DefaultName\":\"P\",\"Version\":\"1\",\"NecessaryForGll\":true,\"ExceptionsFromNecessityForGll\":[],\"MandatoryModules\":[" + modules + "],\"OptionalModules\":[]}]"),
        }).Value;
        Assert.Equal("true", entry(""));
        Assert.Equal("true", entry("\"Units\""));
        Assert.Equal("false", entry("\"LineArrayMechanics\""));
    }

    /// <summary>A user-data folder whose system-definition folder (Temp) holds one definition file.</summary>
    private static string UserData(string name)
    {
        var userData = Path.Combine(Path.GetTempPath(), "sys-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(userData, "Temp"));
        File.WriteAllText(Path.Combine(userData, "Temp", "Tower.gll"), Definition(name));
        return userData;
    }

    /// <summary>The main window started with the edition's user-data folder set in the registry
    /// (as the installer sets it) for as long as its start-up scan runs.</summary>
    private static MainWindowSession Start(string userData)
    {
        var key = Registry.CurrentUser.CreateSubKey(LineArrayPlugin.ServiceLocator.GetServices().wbcd);
        try
        {
            key.SetValue("UserData Path", userData);
            return new MainWindowSession();
        }
        finally
        {
            key.DeleteValue("UserData Path");
        }
    }

    private static string Definition(string name)
    {
        return "name = " + name + "\nmanufacturer = Acme\nkind = loudspeaker\nbox = " + name + ", 120, 90, 60\nlogo = " + Logo + "\n";
    }

    /// <summary>A line array of three L1 boxes (or as many as given, hung as high as given) made by
    /// the source factory one step below the licence check (as ReportTests), added to the window's
    /// project and selected; its definition supplies a preset of four boxes.</summary>
    internal static IToolWorkspace AddArray(MainWindowSession s, int boxes = 3, double height = 0)
    {
        var entry = MappingTests.Definition("L1.gll", "name = L1", "manufacturer = Acme", "kind = line", "box = L1, 130, 90, 10, 0.6, 0.4, 0.6", "splay = L1, 0, 2, 5",
            "configuration = L1, Standard", "configuration = L1, Long", "preset = Long throw, L1",
            "element = L1, -3, Long", "element = L1, -1.5, Long", "element = L1, 0, Standard", "element = L1, 0, Standard");
        var array = (IToolWorkspace)s.NewSource(entry, new StateStoreImpl());
        array.Selection.Channel = boxes;
        array.Settings.lghs = height;
        s.Add(array);
        return array;
    }

    /// <summary>Runs an action and gives the title and texts of the first modal window it shows,
    /// read by ModalWindows.Visit in the tick that confirms it, so that it can't close unread.</summary>
    private static string[] Shown(Action action)
    {
        string[] shown = null;
        ModalWindows.Visit(form => shown = shown ?? new[] { form.Text }.Concat(ModalWindows.Descendants(form).Select(c => c.Text)).ToArray(), action);
        return shown;
    }
}
