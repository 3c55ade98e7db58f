using System;
using System.IO;
using System.Linq;
using LineArrayPlugin;
using Xunit;

[Collection("Program parts")]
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

    // File > Export xld: one block a box of the project's sub-array, at the box's position and
    // aimed as the array.
    [Fact]
    public void TheXldFileHoldsOneBlockPerElementOfALinearArrayAtItsPosition()
    {
        using (var s = new MainWindowSession())
        {
            var project = s.Project;
            // A sub-array of one loudspeaker type, added to the project.
            var array = (LinearArraySource)s.NewSource(MappingTests.Definition("P1.gll", "name = P1", "manufacturer = Acme", "kind = loudspeaker", "box = P1, 100, 90, 10, 0.5, 0.4, 0.5"));
            array.Label = "Sub";
            array.Settings = new Vector32(2, 1, 3);
            array.Mode.Azimuth = new Angle2(30.0);
            array.Mode.Elevation = new Angle2(-10.0);
            s.Add(array);

            // Its LineArrayModel, as the sub-array's properties set it: the fewest boxes it allows
            // (three), 0.5 m apart, centred on the source.
            var clip = project.Layout.vgog(array.Content).irrw;
            clip.Index = 3;
            clip.Pitch = 0.5;
            s.Pump();

            var file = Path.Combine(folder, "Hall.xld");
            ModalWindows.ChooseFile(file, () => s.Click("exportXldMenuItem"));

            var lines = File.ReadAllLines(file);
            Assert.Equal(new[] { "\"Label\",\"Sub #1\"", "\"Position\",2,0.5,3", "\"Label\",\"Sub #2\"", "\"Position\",2,1,3", "\"Label\",\"Sub #3\"", "\"Position\",2,1.5,3" },
                lines.Where(line => line.StartsWith("\"Label\"") || line.StartsWith("\"Position\"")));
            // Its aiming (yaw 30, pitch -10) as the file states it: tilt, 90 + yaw, roll.
            Assert.Equal(Enumerable.Repeat("\"Ver/Hor/Rot\",-10,120,0", 3), lines.Where(line => line.StartsWith("\"Ver/Hor/Rot\"")));
        }
    }
}
