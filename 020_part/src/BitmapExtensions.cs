/*
 * Provides resizing, raw byte extraction and pixel format conversion for GDI+ bitmaps as extension
 * methods. Resize and ConvertFormat each draw the source into a newly allocated bitmap through a
 * Graphics object and return it. The source is left untouched, and the caller owns and must
 * dispose the result. ToBytes locks the pixels read-only, copies them out and always unlocks them
 * again. The static supportedFormats list is the only shared state: ConvertFormat checks both ends
 * of a conversion against it, and SupportedPixelFormats exposes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

/// <summary>
/// Bitmap extension methods to allowing for convenient usage of bitmaps.
/// </summary>
public static class BitmapExtensions
{
    /// <summary>
    /// Formats that ConvertFormat accepts as source or as target. Indexed formats such as
    /// Format8bppIndexed are absent, and Graphics.FromImage, which ConvertFormat draws through,
    /// throws for indexed images.
    /// </summary>
    private static readonly List<PixelFormat> supportedFormats
        = new List<PixelFormat>
        {
            PixelFormat.Format16bppRgb555,
            PixelFormat.Format16bppRgb565,
            PixelFormat.Format24bppRgb,
            PixelFormat.Format32bppRgb,
            PixelFormat.Format32bppPArgb,
            PixelFormat.Format48bppRgb,
            PixelFormat.Format64bppPArgb,
            PixelFormat.Format32bppArgb,
            PixelFormat.Format64bppArgb
        };

    /// <summary>
    /// Stretches the whole source to exactly width by height without keeping the aspect ratio: a
    /// 200x100 bitmap resized to 50x50 is squeezed to a quarter of its width and half its height.
    /// Sizes below 1 throw before any bitmap is allocated.
    /// </summary>
    public static Bitmap Resize(
        this Bitmap bitmap,
        int width,
        int height)
    {
        ValidateSize(width, height);

        Rectangle rect = new Rectangle(0, 0, width, height);

        Bitmap result = new Bitmap(width, height);
        // The new bitmap copies the source DPI so the result keeps the same physical density;
        // otherwise it would carry the default resolution.
        result.SetResolution(
            bitmap.HorizontalResolution,
            bitmap.VerticalResolution);

        using (Graphics graphics = Graphics.FromImage(result))
        {
            // SourceCopy writes source pixels, alpha included, over the blank target instead of
            // blending with it; the remaining settings select the highest-quality sampling GDI+
            // offers.
            graphics.CompositingMode
                = CompositingMode.SourceCopy;
            graphics.CompositingQuality
                = CompositingQuality.HighQuality;
            graphics.InterpolationMode
                = InterpolationMode.HighQualityBicubic;
            graphics.SmoothingMode
                = SmoothingMode.HighQuality;
            graphics.PixelOffsetMode
                = PixelOffsetMode.HighQuality;

            using (ImageAttributes wrapMode
                = new ImageAttributes())
            {
                // Mirroring the image at its borders gives the bicubic filter real pixels to
                // sample past the edges; without it those samples fall outside the image and leave
                // a faint semi-transparent rim along the borders.
                wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                graphics.DrawImage(
                    bitmap,
                    rect,
                    0,
                    0,
                    bitmap.Width,
                    bitmap.Height,
                    GraphicsUnit.Pixel,
                    wrapMode);
            }
        }

        return result;
    }

    /// <summary>
    /// Gets the data of the given bitmap.
    /// </summary>
    public static byte[] ToBytes(this Bitmap bitmap)
    {
        // Only Format32bppArgb is accepted, so every pixel is four bytes in blue, green, red,
        // alpha order; other bitmaps must be converted first, for instance with ConvertFormat.
        if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
        {
            throw new ArgumentException(string.Format(
                "The given image is required to have a pixel format of "
                + "{0} but has {1}.",
                PixelFormat.Format32bppArgb,
                bitmap.PixelFormat));
        }

        BitmapData bitmapData = null;
        try
        {
            Rectangle rect = new Rectangle(
                0,
                0,
                bitmap.Width,
                bitmap.Height);

            bitmapData = bitmap.LockBits(
                rect,
                ImageLockMode.ReadOnly,
                bitmap.PixelFormat);

            // Stride is the byte length of one row; for 4-byte pixels it equals width times 4, so
            // a 10x5 bitmap gives 40 * 5 = 200 bytes, copied row after row from Scan0.
            int totalBytes = bitmapData.Stride * bitmap.Height;
            byte[] data = new byte[totalBytes];
            Marshal.Copy(
                bitmapData.Scan0,
                data,
                0,
                totalBytes);

            return data;
        }
        finally
        {
            // LockBits may throw before bitmapData is assigned, and the null check keeps
            // UnlockBits from running on a lock that was never taken; a lock that was taken is
            // always released, even if the copy fails.
            if (bitmapData != null)
            {
                bitmap.UnlockBits(bitmapData);
            }
        }
    }

    /// <summary>
    /// Converts the given bitmap to the given format.
    /// Note: Not all conversions are supported.
    /// </summary>
    /// <param name="bitmap">The bitmap to convert.</param>
    /// <param name="targetFormat">The format to convert to.</param>
    /// <returns>
    /// The converted bitmap.
    /// </returns>
    public static Bitmap ConvertFormat(
        this Bitmap bitmap,
        PixelFormat targetFormat)
    {
        // An identical source and target format is rejected rather than copied, so callers must
        // compare the formats themselves when a plain copy is acceptable.
        if (bitmap.PixelFormat == targetFormat)
        {
            throw new InvalidOperationException(string.Format(
                "The given bitmap already has the requested format "
                + "({0}->{1}).",
                bitmap.PixelFormat,
                targetFormat));
        }

        // The source is checked before the target, so when both formats are unsupported the source
        // problem is reported.
        if (!supportedFormats.Contains(bitmap.PixelFormat))
        {
            throw new InvalidOperationException(string.Format(
                "There is no conversion from the given bitmaps format "
                + "available ({0}->{1}).",
                bitmap.PixelFormat,
                targetFormat));
        }

        if (!supportedFormats.Contains(targetFormat))
        {
            throw new InvalidOperationException(string.Format(
                "There is no conversion to the requested bitmap "
                + "format available ({0}->{1}).",
                bitmap.PixelFormat,
                targetFormat));
        }

        Bitmap result = new Bitmap(
            bitmap.Width,
            bitmap.Height,
            targetFormat);

        using (Graphics graphics = Graphics.FromImage(result))
        {
            // Drawing into a rectangle of the source's pixel size scales the image to fill the
            // result exactly, even when the two bitmaps have different resolutions.
            graphics.DrawImage(
                bitmap,
                new Rectangle(
                    0,
                    0,
                    result.Width,
                    result.Height));
        }

        return result;
    }

    /// <summary>
    /// Rejects zero and negative sizes. Width is checked first, so 0 by 0 reports the width.
    /// </summary>
    private static void ValidateSize(int width, int height)
    {
        if (width < 1)
        {
            throw new ArgumentException(string.Format(
                "Invalid width ({0}).",
                width));
        }

        if (height < 1)
        {
            throw new ArgumentException(string.Format(
                "Invalid height ({0}).",
                height));
        }
    }

    /// <summary>
    /// Gets an enumeration over the most common bitmap
    /// formats (that can be converted to)
    /// </summary>
    public static IEnumerable<PixelFormat> SupportedPixelFormats
    {
        // Returns the same list that ConvertFormat checks, not a copy.
        get
        {
            return supportedFormats;
        }
    }
}
