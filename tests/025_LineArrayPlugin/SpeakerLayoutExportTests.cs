using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using LineArrayPlugin;
using Xunit;

[Collection(nameof(ModalWindows))]
public class SpeakerLayoutExportTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "xld-" + Guid.NewGuid().ToString("N"));

    public SpeakerLayoutExportTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    private static IWorkspaceItem Element(string label, string model, Vector32 position, FilterCache eq)
    {
        return Fake.Of<IWorkspaceItem>(("Label", label), ("Settings", position),
            ("Info", Fake.Of<ISystemInfo>(("Description", model))),
            ("Surface", Fake.Of<IDocumentSession>(("Palette", eq))),
            ("Controller", Fake.Of<IDocumentView>(("tvyx", new DefaultSolver()))));
    }

    [Fact]
    public void TheXldFileHoldsBothElementsWithTheirPlaceDelayAndLevels()
    {
        var louder = new FilterCache(new FilterBankFactory()) { GlobalGain = new Decibels(6), GlobalDelay = 2.3456 };
        var flat = new FilterCache(new FilterBankFactory());
        var global = new ChainConfig();
        global.ocjw.GlobalDelay = 0.5;
        var document = Fake.Of<IDocumentContext>(("Name", "Hall"), ("Version", "Hall 1"), ("Options", global),
            ("Views", new List<IWorkspaceItem> { Element("Top", "X12", new Vector32(1.5, -2, 3.25), louder), Element("Bottom", "X12", new Vector32(1.5, -2, 2.5), flat) }));
        var dialog = new ExportDialog();
        dialog.ywfi(folder);
        var exporter = new SpeakerLayoutExporter(new TalnoLiaProfile(), Fake.Of<IViewSettings>(("yvwj", dialog)), new FileSystem(), new MessageBoxFactory());

        ModalWindows.Confirm(() => exporter.Submit(document));

        var lines = File.ReadAllLines(Path.Combine(folder, "Hall 1.xld"));
        Assert.Equal("; TalnoLia+ - Hall", lines[0]);
        Assert.Contains("\"FileType\",\"Loudspeakers\"", lines);
        var bands = Acoustics.mevb().GetFrequencies().Length;
        var top = lines.SkipWhile(line => line != "\"Label\",\"Top\"").Take(9).ToArray();
        Assert.Equal(new[] { "\"Label\",\"Top\"", "\"Position\",1.5,-2,3.25" }, top.Take(2));
        Assert.Equal(new[] { "\"Speaker\",\"X12\"", "\"Delay/Align\",2,846", "\"dB 1m\"," + string.Join(",", Enumerable.Repeat("0", bands)), "\"Watts\",0", "\"Phase\",0", ";" }, top.Skip(3));
        var bottom = lines.SkipWhile(line => line != "\"Label\",\"Bottom\"").Take(9).ToArray();
        Assert.Equal(new[] { "\"Label\",\"Bottom\"", "\"Position\",1.5,-2,2.5" }, bottom.Take(2));
        Assert.Equal(new[] { "\"Speaker\",\"X12\"", "\"Delay/Align\",0,500", "\"dB 1m\"," + string.Join(",", Enumerable.Repeat("-6", bands)), "\"Watts\",0", "\"Phase\",0", ";" }, bottom.Skip(3));
    }
}
