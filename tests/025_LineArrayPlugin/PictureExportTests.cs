/*
 * Renders a side view, saves it to a bitmap file through ImageExporter, and checks the saved
 * picture's size, frame, interior and title pixels. Each test instance creates its own temporary
 * folder in the constructor and deletes it with its contents in Dispose. The collection attribute
 * keeps xUnit from running this class in parallel with other tests in the ModalWindows collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using LineArrayPlugin;
using Xunit;

[Collection(nameof(ModalWindows))]
public class PictureExportTests : IDisposable
{
    /// <summary>
    /// The GUID in "N" form is 32 hex digits without hyphens, so concurrent runs never share a
    /// folder.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "picture-" + Guid.NewGuid().ToString("N"));

    public PictureExportTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        // The recursive delete also removes the exported bitmap, so nothing is left in the temp
        // path.
        Directory.Delete(folder, true);
    }

    [Fact]
    public void TheSideViewIsSavedAsAPictureOfItsExtentWithItsFrameAndTheWatermark()
    {
        // A side view 0.1 m wide and 0.05 m high, shown on a canvas of 377 by 188 pixels: the
        // picture has the size it is shown at.
        var chart = new ConfigurationBuilder().Build();
        chart.Extent.SetRange(new Point2D(0, 0), new Point2D(0.1, 0.05));
        ((System.Windows.Forms.Control)((ChartContainer)chart).CreateView()).Size = new Size(377, 188);
        var document = Fake.Of<IDocumentContext>();
        var spectrum = new ColorSpectrumModel(true);
        var mapping = new MappingSettingsModel();
        var sideView = new SideViewBitmapRenderer(new SystemRenderer(chart, new ViewportBoundsProvider(), new List<ChildItem>()), new SideViewProjection(),
            new EnableMonitor(mapping, document, spectrum), new BitmapRenderer(document, spectrum, mapping), new ReportFactoryBase.DefaultViewMetrics());
        var file = Path.Combine(folder, "side.bmp");
        var dialog = new ExportDialog();
        dialog.ywfj(file);
        // The fake DialogFactory answers Create with the dialog prepared above, so the exporter
        // saves to the file the test reads back.
        var exporter = new ImageExporter(sideView, Fake.Of<DialogFactory>(("Create", (Func<ExportDialog>)(() => dialog))), new WatermarkAdder(new TalnoLiaProfile()));

        ModalWindows.Confirm(exporter.SaveToFile);

        using (var picture = new Bitmap(file))
        {
            Assert.Equal(new Size(377, 188), picture.Size);
            // Column 0 is part of the black frame, while a point well inside the view stays white.
            Assert.Equal(Color.Black.ToArgb(), picture.GetPixel(0, 100).ToArgb());
            Assert.Equal(Color.White.ToArgb(), picture.GetPixel(100, 100).ToArgb());
            // The title is drawn in the top right corner, its right edge 102 pixels from the border.
            var corner = from x in Enumerable.Range(150, 126) from y in Enumerable.Range(1, 30) select picture.GetPixel(x, y).ToArgb();
            Assert.Contains(corner, argb => argb != Color.White.ToArgb());
            // The last 100 columns before the right frame column (276 to 375) stay white, so the
            // title ends left of them.
            Assert.All(from x in Enumerable.Range(276, 100) from y in Enumerable.Range(1, 30) select picture.GetPixel(x, y).ToArgb(), argb => Assert.Equal(Color.White.ToArgb(), argb));
        }
    }
}
