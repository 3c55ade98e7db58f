using System.Linq;
using LineArrayPlugin;
using Xunit;

[Collection("Program parts")]
public class ContainerTests
{
    // The AppServices members MainWindow reads (services.mw..).
    private static readonly string[] UsedByMainWindow = { "mwag","mwah","mwaj","mwak","mwam","mwaq","mwar","mwas","mwat","mwau","mwav","mwaw","mwax","mway","mwaz","mwba","mwbb","mwbc","mwbd","mwbe","mwbf","mwbg","mwbh","mwbi","mwbj","mwbl","mwbm","mwbn","mwbo","mwbp","mwbq","mwbr","mwbs","mwbt","mwbu","mwbv","mwbw","mwbx","mwby","mwbz","mwca","mwcb","mwcd","mwce","mwcf","mwcg","mwch","mwci","mwcj","mwck","mwcl","mwcn","mwco","mwcp","mwcr","mwcs","mwcu","mwcv","mwcw","mwcx","mwcy","mwcz","mwda","mwde","mwdg","mwdi","mwdj","mwdk","mwdl","mwdm","mwdo","mwdp","mwdq","mwdr" };

    // The program's assembly, and the file system package the program reads files through (mwcw).
    private static readonly System.Reflection.Assembly[] Own = { typeof(AppServices).Assembly, typeof(System.IO.Abstractions.FileSystem).Assembly };

    // MainWindow.InitializeViews: the container, every component registered, resolves the window's
    // services, and each member the window reads is an object of the program's own.
    [Fact]
    public void TheMainWindowsServicesResolveToTheProgramsOwnObjects()
    {
        using (var parts = new ProgramParts())
        {
            var container = parts.Container();
            var services = container.GetContainer().Resolve<AppServices>();
            var notOwn = UsedByMainWindow
                .Select(name => new { name, value = typeof(AppServices).GetProperty(name).GetValue(services) })
                .Where(member => member.value == null || !Own.Contains(member.value.GetType().Assembly))
                .Select(member => member.name + ": " + member.value?.GetType().FullName);
            Assert.Empty(notOwn);
        }
    }
}
