/*
 * Creates a new bitmap of the given size and pixel format and paints every pixel with one color;
 * the caller owns and disposes the result.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

public static class BitmapFactory
{
    /// <summary>
    /// Creates a bitmap filled with the given color.
    /// </summary>
    public static Bitmap CreateSolid(
        int width,
        int height,
        Color color,
        PixelFormat format = PixelFormat.Format32bppArgb)
    {
        // Sizes below 1 throw ArgumentException here, with the same checks and messages that
        // BitmapExtensions uses.
        ValidateSize(width, height);

        // The format must allow a Graphics object, because Graphics.FromImage throws for indexed
        // formats.
        Bitmap result = new Bitmap(width, height, format);

        using (Graphics graphics = Graphics.FromImage(result))
        {
            using (Brush brush = new SolidBrush(color))
            {
                graphics.FillRectangle(
                    brush,
                    new Rectangle(0, 0, width, height));
            }
        }

        return result;
    }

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
}
