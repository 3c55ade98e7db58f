using System;
using System.IO;
using LineArrayPlugin;
using Xunit;

// The program's parts share static state (the theme, the database, the definitions' caches): one at a time.
[Collection("Program parts")]
public class SystemDefinitionImportTests
{
    [Fact]
    public void AnImportedSystemDefinitionIsFoundAgainByItsSearchTerm()
    {
        using (var parts = new ProgramParts())
        {
            using (var container = parts.Container())
            {
                var windsor = container.GetContainer();
                var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(directory);
                File.WriteAllText(Path.Combine(directory, "Tower.gll"), "name = Tower 12\nmanufacturer = Acme\nkind = loudspeaker\nbox = Tower 12, 120, 90, 60\nlogo = iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==\n");
                // MainWindow's scan of the system-definition folders (ScanSystemDefinitions).
                var importer = new GllFileImporter(windsor.Resolve<System.IO.Abstractions.IFileSystem>(), new[] { directory }, windsor.Resolve<IFileLoader>(), windsor.Resolve<IQueryObjectFactory>());
                Exception error = null;
                importer.ErrorOccurred += exception => error = exception;
                importer.Run();
                Assert.Null(error);
                Assert.False(File.Exists(Path.Combine(directory, "Tower.gll")));

                // Found again in the database by a search term.
                var search = windsor.Resolve<IQueryObjectFactory>().CreateObjectsQuery();
                search.SetSearchText("tower");
                var item = Assert.Single(search.Execute());
                Assert.Equal("Tower 12", item.Name);
                // As the program takes a stored definition up again (with its banner as preview).
                Assert.Equal("Tower 12", parts.SystemDefinitions.Find(item.Id).Value.Name);

                // The manage dialog's listing (ManageSystemDefinitionsController's query model) shows
                // only items licensed for this program: the licence check refuses, so it stays hidden.
                using (var listing = windsor.Resolve<IDataSetBuilder>().Build(true))
                {
                    listing.Ranges.SearchText = "tower";
                    Assert.Empty(listing.Groups.PageItems);
                }
            }
        }
    }
}
