using System.Text;
using LineArrayPlugin;
using Xunit;

// The program's parts share static state (the theme, the database, the definitions' caches): one at a time.
[Collection("Program parts")]
public class CredentialCheckTests
{
    [Fact]
    public void AnImportedSystemIsMarkedUnlicensedAndItsTileStaysDisabled()
    {
        using (var parts = new ProgramParts())
        {
            var file = Encoding.UTF8.GetBytes("name = Tower 12\nmanufacturer = Acme\nkind = line\nbox = T12, 120, 90, 10, 0.6, 0.3, 0.4\nsplay = T12, 0, 2, 5\nlogo = iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==\n");
            using (var container = parts.Container())
            {
                // The licence field ImportItemBuilder writes into the database item: the manage and
                // selection listings show only items whose field is "true".
                var license = container.GetContainer().Resolve<IIdentified>().CheckLicense(SystemDefinitionRepository.GetAcousticModel(file));
                Assert.Equal(parts.ProjectInfo.Version, license.Key);
                Assert.Equal("false", license.Value);
            }

            var tile = parts.SystemDefinitions.Wrap(parts.SystemDefinitions.Decode(file, "Tower.gll"), true);
            Assert.IsType<CredentialTile>(tile);
            Assert.False(tile.IsEnabled);
        }
    }
}
