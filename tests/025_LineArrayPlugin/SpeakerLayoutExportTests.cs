using System;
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

    [Fact]
    public void TheXldFileHoldsOneBlockPerElementOfALinearArrayAtItsPosition()
    {
        using (var parts = new ProgramParts())
        using (var container = parts.Container())
        {
            var windsor = container.GetContainer();
            var project = parts.MakeCurrent();
            // The services the main window hands the project's layout for sub-arrays.
            project.Layout.Apply(windsor.Resolve<IClipFactory>());
            project.Layout.Apply(windsor.Resolve<IQueryEngine>());

            // A sub-array of one loudspeaker type, made by the source factory the licence check
            // wraps (LicensedSourceFactory refuses every source here), and added to the project.
            var entry = MappingTests.Definition("P1.gll", "name = P1", "manufacturer = Acme", "kind = loudspeaker", "box = P1, 100, 90, 10, 0.5, 0.4, 0.5");
            var placement = (RenderContext)project.Canvas.Settings;
            var reference = new ChannelInfo2(1, true, placement.StartOffset);
            reference.Channels[0].SetSpectrum((SoundPath)placement.Spectrum.Clone());
            reference.Refresh();
            var array = (LinearArraySource)windsor.Resolve<IInstantiator>().Create(entry, placement,
                new FilterStage(project.Options, reference).OutputBuffer, reference, project.Options);
            array.Label = "Sub";
            array.Settings = new Vector32(2, 1, 3);
            Assert.True(project.Layout.vgns(array, null));
            project.Attach(this, array);

            // Its LineArrayModel, as the sub-array's properties set it: the fewest boxes it allows
            // (three), 0.5 m apart, centred on the source.
            var clip = project.Layout.vgog(array.Content).irrw;
            clip.Index = 3;
            clip.Pitch = 0.5;

            var dialog = new ExportDialog();
            dialog.ywfi(folder);
            var exporter = new SpeakerLayoutExporter(parts.ProjectInfo, Fake.Of<IViewSettings>(("yvwj", dialog)), new FileSystem(), new MessageBoxFactory());
            ModalWindows.Confirm(() => exporter.Submit(project));

            var lines = File.ReadAllLines(Directory.GetFiles(folder, "*.xld").Single());
            Assert.Equal(new[] { "\"Label\",\"Sub #1\"", "\"Position\",2,0.5,3", "\"Label\",\"Sub #2\"", "\"Position\",2,1,3", "\"Label\",\"Sub #3\"", "\"Position\",2,1.5,3" },
                lines.Where(line => line.StartsWith("\"Label\"") || line.StartsWith("\"Position\"")));
        }
    }
}
