using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using LineArrayPlugin;
using S4.Report;
using Xunit;

// The program's parts share static state (the theme, the database, the definitions' caches): one at a time.
[Collection("Program parts")]
public class ReportTests
{
    [Fact]
    public void AReportOfAOneArrayProjectHoldsTheArraysNameAndElementCount()
    {
        using (var parts = new ProgramParts())
        using (var container = parts.Container())
        {
            var windsor = container.GetContainer();
            var project = parts.MakeCurrent();

            // A line array of three boxes, made by the source factory the licence check wraps
            // (LicensedSourceFactory refuses every source here), with the inputs the project's
            // source manager hands it, and added to the project as File > Add line array adds it.
            var entry = MappingTests.Definition("L1.gll", "name = L1", "manufacturer = Acme", "kind = line",
                "box = L1, 130, 90, 10, 0.6, 0.4, 0.6", "splay = L1, 0, 2, 5");
            var placement = (RenderContext)project.Canvas.Settings;
            var reference = new ChannelInfo2(1, true, placement.StartOffset);
            reference.Channels[0].SetSpectrum((SoundPath)placement.Spectrum.Clone());
            reference.Refresh();
            var array = (IToolWorkspace)windsor.Resolve<IInstantiator>().Create(entry, placement,
                new FilterStage(project.Options, reference).OutputBuffer, reference, project.Options, new StateStoreImpl());
            Assert.True(project.Layout.vgns(array, null));
            project.Attach(this, array);
            // Named and given three boxes as the source's properties and the rigging view do.
            array.Label = "Left hang";
            array.Selection.Channel = 3;

            // The array's chapter as the project report (SoundSourceReport, which also needs the
            // main window's views) makes it for a line array, from the services AppServices hands
            // it, written by the report document as File > Create report writes it.
            var messages = new MessageCollection();
            var chapter = new LineArrayReport(array, windsor.Resolve<IVisibilityState>(), new ReportBuilderFactory(), windsor.Resolve<IResolver>(),
                new SeverityMessagesReportFactory(messages), messages, windsor.Resolve<IPluginLookup>(), windsor.Resolve<IFactory>());
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            try
            {
                var settings = ReportSettings.jokv();
                settings.layp.cebz = false;
                settings.layq = 0;
                new S4.Report.ReportDocument().aiel(file, new ReportSection2(ReportFormat.Html), new List<string>(), chapter, settings,
                    new ReportImage(new Bitmap(1, 1), 1f, "title", new List<string>()));
                var text = File.ReadAllText(file);

                // The name and element count rows (their labels hidden strings: their keys).
                Assert.Matches(new Regex(@"sekg:</td>\s*<td[^>]*>Left hang<"), text);
                Assert.Matches(new Regex(@"seja:</td>\s*<td[^>]*>3<"), text);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
