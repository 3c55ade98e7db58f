/*
 * Exports a rendered bitmap either to the clipboard or to an image file chosen in an export
 * dialog, drawing a watermark onto it first in both cases. The constructor checks the injected
 * bitmap source, dialog factory and watermark sink for null. When saving, the file extension picks
 * the image format.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    internal class ImageExporter : IToggle
    {
        /// <summary>
        /// Read-only wrapper, so Add or Remove on it throws NotSupportedException; each extension
        /// here has a matching case in SaveToFile.
        /// </summary>
        private static readonly IList<FileFilter> supportedFormats = new List<FileFilter>
        {
            new FileFilter("bmp", BRASATRA.Focus.Strings.BmpFileFilter),
            new FileFilter("gif", BRASATRA.Focus.Strings.GifFileFilter),
            new FileFilter("jpg", BRASATRA.Focus.Strings.JpgFileFilter),
            new FileFilter("jpeg", BRASATRA.Focus.Strings.JpegFileFilter),
            new FileFilter("png", BRASATRA.Focus.Strings.PngFileFilter),
            new FileFilter("tif", BRASATRA.Focus.Strings.TifFileFilter),
            new FileFilter("tiff", BRASATRA.Focus.Strings.TiffFileFilter)
        }.AsReadOnly();

        private readonly IBitmapSource bitmapSource;
        private readonly DialogFactory dialogFactory;
        private readonly IBitmapSink watermarkAdder;

        public ImageExporter(IBitmapSource bitmapSource, DialogFactory dialogFactory, IBitmapSink watermarkAdder)
        {
            EnsureNotNull(bitmapSource, "SideViewEditorToImageConverter");
            EnsureNotNull(dialogFactory, "GuiFactory");
            EnsureNotNull(watermarkAdder, "WatermarkAdder");
            this.bitmapSource = bitmapSource;
            this.dialogFactory = dialogFactory;
            this.watermarkAdder = watermarkAdder;
        }

        public static IList<FileFilter> SupportedFormats
        {
            get { return supportedFormats; }
        }

        public void CopyToClipboard()
        {
            Bitmap bitmap = bitmapSource.Render();
            // The watermark is drawn onto the rendered bitmap itself before it reaches the
            // clipboard.
            watermarkAdder.AddWatermark(bitmap);
            Clipboard.SetImage(bitmap);
        }

        public void SaveToFile()
        {
            ExportDialog dialog = dialogFactory.Create<ExportDialog>();
            dialog.SetFilters(SupportedFormats);
            // Nothing is rendered or written when the dialog returns false.
            if (dialog.ShowDialog())
            {
                string fileName = dialog.FileName;
                Bitmap bitmap = bitmapSource.Render();
                watermarkAdder.AddWatermark(bitmap);
                // Lower-casing makes the match case-insensitive, so Photo.PNG is saved as PNG;
                // only the extension of the chosen name selects the format.
                switch (Path.GetExtension(fileName).ToLowerInvariant())
                {
                    case ".bmp":
                        bitmap.Save(fileName, ImageFormat.Bmp);
                        return;
                    case ".gif":
                        bitmap.Save(fileName, ImageFormat.Gif);
                        return;
                    case ".jpg":
                        bitmap.Save(fileName, ImageFormat.Jpeg);
                        return;
                    case ".jpeg":
                        bitmap.Save(fileName, ImageFormat.Jpeg);
                        return;
                    case ".png":
                        bitmap.Save(fileName, ImageFormat.Png);
                        return;
                    case ".tiff":
                        bitmap.Save(fileName, ImageFormat.Tiff);
                        return;
                    case ".tif":
                        bitmap.Save(fileName, ImageFormat.Tiff);
                        return;
                    default:
                        // A name without an extension gives an empty string and ends here too,
                        // after the bitmap has already been rendered and watermarked.
                        throw new ArgumentException("Unsuported Filetype");
                }
            }
        }

        private void EnsureNotNull(object value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
    }
}
