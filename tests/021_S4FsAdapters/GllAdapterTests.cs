/*
 * Drives the GLL adapters against real files in a fresh temporary folder. GllSourceLoader checks
 * that a path names an existing .gll file, GllSourceFactory with GllReader decodes it into a load
 * result, and the descriptor, type-name, sub-array and banner providers read the decoded system.
 * Files are plain key = value lines with # lines as comments, and the logo is a PNG written as
 * Base64.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using S4Fs.Adapters;
using Xunit;

public class S4FsAdapterTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "gll-" + Guid.NewGuid().ToString("N"));

    public S4FsAdapterTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    private string Write(string name, params string[] lines)
    {
        var path = Path.Combine(folder, name);
        File.WriteAllLines(path, lines);
        return path;
    }

    /// <summary>
    /// Load requires mypj to be set before handing mypi to the factory, so every caller gets a
    /// decoded result.
    /// </summary>
    private static ILoadResult Load(string path)
    {
        var request = new GllSourceLoader(new FileSystem()).LoadGll(path, null);
        Assert.True(request.mypj);
        return new GllSourceFactory(new GllReader()).Create(request.mypi);
    }

    [Fact]
    public void ASystemFileIsLoadedThroughTheAdapters()
    {
        string logo;
        // A blank 200 × 120 PNG, encoded as Base64 for the logo line.
        using (var bitmap = new Bitmap(200, 120))
        using (var stream = new MemoryStream())
        {
            bitmap.Save(stream, ImageFormat.Png);
            logo = Convert.ToBase64String(stream.ToArray());
        }
        var path = Write("X12.GLL", "# a line array", "name = X12", "manufacturer = Acme", "source = Acme data",
            "revision = 1.5", "kind = line", "colour = FF0000FF", "enableForSubArrays = true", "logo = " + logo);

        var result = Load(path);

        Assert.Equal(LoadStatus.Success, result.Status);
        var system = result.Instance.mypi;
        var descriptor = new DescriptorFactory().CreateDescriptor(system);
        // The revision 1.5 is shown with two decimals.
        Assert.Equal(new[] { "X12", "1.50", "Acme", "Acme data" }, new[] { descriptor.Key, descriptor.DisplayValue, descriptor.Category, descriptor.Source });
        Assert.Equal("Line array", new SpeakerTypeNameProvider().GetTypeName(system));
        Assert.Equal("true", new SubArrayFlagProvider().CreateOption(system).Value);
        var banner = new BannerProvider().GetBanners(system).Single();
        // The banner name joins the lower-cased manufacturer, the name and the two-decimal
        // revision, and the image is scaled to 468 × 60.
        Assert.Equal("acme.x12.1.50_Banner468", banner.Name);
        Assert.Equal(new Size(468, 60), banner.Image.Size);
    }

    [Fact]
    public void OnlyExistingGllFilesAreRequested()
    {
        var loader = new GllSourceLoader(new FileSystem());
        // A path that does not exist and an existing file without the .gll extension both come
        // back with mypk set.
        Assert.True(loader.LoadGll(Path.Combine(folder, "missing.gll"), null).mypk);
        Assert.True(loader.LoadGll(Write("X12.txt", "name = X12"), null).mypk);
    }

    [Fact]
    public void AFileThatDoesNotDecodeIsReportedAsFailed()
    {
        // This file has only three entries and kind = tower; the factory reports
        // InstantiationFailed instead of throwing.
        var result = Load(Write("broken.gll", "name = X12", "manufacturer = Acme", "kind = tower"));

        Assert.Equal(LoadStatus.InstantiationFailed, result.Status);
        Assert.True(result.Instance.mypk);
    }
}
