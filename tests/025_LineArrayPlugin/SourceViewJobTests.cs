using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LineArrayPlugin;
using Xunit;

// The top view and the level view with sources in the project, driven in the main window.
[Collection("Program parts")]
public class SourceViewJobTests
{
    // Scale to fit takes in every source: a loudspeaker and a line array each have their plan
    // outline (two empty outlines ended the program in libgdiplus).
    [Fact]
    public void ScaleToFitShowsBothSources()
    {
        using (var s = new MainWindowSession())
        {
            AddTwoSources(s);
            s.Click("scaleToFitToolStripMenuItem");
            var top = s.Field<TopViewDockContent>("topView");
            var view = TopViewJobTests.Canvas(top).ClientRectangle;
            Assert.True(view.Contains(TopViewJobTests.PixelOf(top, new PointF(0, 0))));
            Assert.True(view.Contains(TopViewJobTests.PixelOf(top, new PointF(12, 6))));
        }
    }

    // Pressing the mouse on a source selects it, and the side view's section turns along it,
    // from its box (at Z 0, hanging to -0.4 m) up to the highest source (the line array 8 m up).
    [Fact]
    public void PressingOnASourceSelectsIt()
    {
        using (var s = new MainWindowSession())
        {
            var first = AddTwoSources(s);
            s.Click("scaleToFitToolStripMenuItem");
            var top = s.Field<TopViewDockContent>("topView");
            var pixel = TopViewJobTests.PixelOf(top, new PointF(0, 0));
            TopViewJobTests.Mouse(top, "OnMouseDown", MouseButtons.Left, pixel);
            s.Pump();
            Assert.Same(first, s.Project.Parameters);
            var section = ((ChartContainer)s.Field<AppContainer>("container").GetContainer().Resolve<IChartContainer>(ServiceKeys.ComponentKey22)).ujbp;
            Assert.True(section.Min.Y <= -0.4 && section.Max.Y >= 8, section.Min.Y + " " + section.Max.Y);
        }
    }

    // File > Exit disposes the level view; the side view's camera, which outlives it, no longer
    // reaches it when it moves.
    [Fact]
    public void AClosedLevelViewNoLongerFollowsTheCamera()
    {
        var s = new MainWindowSession();
        var camera = s.Field<AppContainer>("container").GetContainer().Resolve<IEnvelope>();
        s.Dispose();
        var changed = (Delegate)camera.GetType().GetField("Changed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(camera);
        Assert.DoesNotContain(changed?.GetInvocationList() ?? new Delegate[0], handler => handler.Target is LevelView);
    }

    // The rigging view's Export writes the array's metafile (libgdiplus records none: the file
    // stays empty, README) and gives the screen's device context back, which Mono's
    // Graphics.Dispose does not (ObjectBusy, then a fatal error when it is finalized): a second
    // export works after the first.
    [Fact]
    public void TheRiggingViewExportsItsMetafileTwice()
    {
        var files = new[] { Guid.NewGuid(), Guid.NewGuid() }.Select(id => System.IO.Path.Combine(System.IO.Path.GetTempPath(), id.ToString("N") + ".emf")).ToArray();
        using (var s = new MainWindowSession())
        {
            AddTwoSources(s);
            var rigging = s.Field<WeifenLuo.WinFormsUI.Docking.DockContent>("riggingView");
            rigging.Activate();
            s.Pump();
            foreach (var file in files)
            {
                ModalWindows.ChooseFile(file, () => MappingJobTests.Private<Button>(rigging, "buttonExportMetafile").PerformClick());
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            Assert.True(System.IO.File.Exists(files[1]));
        }
        foreach (var file in files)
            System.IO.File.Delete(file);
    }

    /// <summary>A loudspeaker at the origin and a line array at (12, 6) 8 m up, made one step below the
    /// licence check and added as Edit > Add line array adds them; the loudspeaker is given back.</summary>
    private static IWorkspaceItem AddTwoSources(MainWindowSession s)
    {
        var box = s.NewSource(MappingTests.Definition("P1.gll", "name = P1", "manufacturer = Acme", "kind = loudspeaker", "box = P1, 100, 90, 10, 0.5, 0.4, 0.5"), new StateStoreImpl());
        s.Add(box);
        var array = s.NewSource(MappingTests.Definition("L1.gll", "name = L1", "manufacturer = Acme", "kind = line", "box = L1, 130, 90, 10, 0.6, 0.4, 0.6", "splay = L1, 0, 2, 5"), new StateStoreImpl());
        ((SourceBase)array).Settings = new Vector32(12, 6, 8);
        s.Add(array);
        return box;
    }
}
