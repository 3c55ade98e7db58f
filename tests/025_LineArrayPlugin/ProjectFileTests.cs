using System.Drawing;
using System.IO;
using LineArrayPlugin;
using Xunit;

// The program's parts share static state (the theme, the database, the definitions' caches): one at a time.
[Collection("Program parts")]
public class ProjectFileTests
{
    [Fact]
    public void AProjectSavedToACompressedFileLoadsBackWithItsSettingsAndReceiver()
    {
        using (var parts = new ProgramParts())
        {
            var project = parts.Project;
            project.Version = "Hall A";
            project.Height = 25;
            project.AddStroke(new ReceiverModel { Position = new PointF(3, 4), Z = 1.7 });
            var fileName = Path.GetTempFileName();

            // As MainWindow.SaveProject writes it: a plain header holding the version, then the
            // compressed project.
            var saved = new ProjectDocument();
            saved.miuz("EASEFocusProjectVersion", "3.0");
            saved.miur(fileName);
            project.Save(saved, "Project");
            saved.miur(fileName, ProjectDocument.upqf.Compressed, true);

            // As MainWindow.LoadProject reads it.
            ProjectDocument loaded;
            using (var reader = new BinaryReader(File.OpenRead(fileName)))
            {
                var header = new ProjectDocument();
                header.miun(reader.ReadString());
                Assert.Equal("3.0", header.miuk("EASEFocusProjectVersion", "0.0"));
                loaded = ProjectDocument.mitq(reader);
            }
            var copy = parts.NewProject();
            copy.LoadFrom(loaded, "Project");

            Assert.Equal("Hall A", copy.Version);
            Assert.Equal(25, copy.Height);
            var receiver = Assert.Single(copy.Strokes);
            Assert.Equal(new PointF(3, 4), receiver.Position);
            Assert.Equal(1.7, receiver.Z, 3);
            File.Delete(fileName);
        }
    }
}
