using System.Drawing;
using System.Drawing.Imaging;

/// <summary>
/// LockPixels must be called before any pixel access, and UnlockPixels afterwards.
/// </summary>
public class PixelBuffer
{
    private readonly Bitmap bitmap;
    private readonly int height;
    private readonly int width;
    private BitmapData bitmapData;
    private unsafe uint* pixels;

    public PixelBuffer(Bitmap bitmap)
    {
        this.bitmap = bitmap;
        width = this.bitmap.Width;
        height = this.bitmap.Height;
    }

    public unsafe void LockPixels(ImageLockMode mode)
    {
        // Locking as Format32bppRgb makes every pixel exactly one uint.
        bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), mode, PixelFormat.Format32bppRgb);
        pixels = (uint*)bitmapData.Scan0;
    }

    public void UnlockPixels()
    {
        bitmap.UnlockBits(bitmapData);
    }

    /// <summary>
    ///     Gets the color at the specified coordinates.
    /// </summary>
    public unsafe uint GetPixel(int x, int y)
    {
        // The top byte is masked off, leaving 24-bit RGB. The caller must keep x and y inside the
        // bitmap.
        return pixels[(y * width) + x] & 0xFFFFFF;
    }

    /// <summary>
    ///     Sets the color a the specified coordinates.
    ///     Color will not be set if coordinates are outside the image boundaries.
    /// </summary>
    private unsafe void SetPixel(int x, int y, uint color)
    {
        if (x >= 0 && y >= 0 && x < width && y < height)
        {
            pixels[(y * width) + x] = color;
        }
    }

    /// <summary>
    ///     Sets the color in a radius around the specified coordinates to the given color.
    /// </summary>
    public unsafe void FillRadius(int x, int y, int radius, uint color)
    {
        // A zero radius sets a single pixel, which is skipped if it lies outside the bitmap.
        if (radius == 0)
        {
            SetPixel(x, y, color);
            return;
        }

        // The square x±radius, y±radius is clamped to the bitmap. For example, x=2 with radius=3
        // fills columns 0 to 5.
        var top = System.Math.Max(0, y - radius);
        var bottom = System.Math.Min(height - 1, y + radius);
        var left = System.Math.Max(0, x - radius);
        var right = System.Math.Min(width - 1, x + radius);

        for (var row = top; row <= bottom; row++)
        {
            var line = pixels + (row * width);
            for (var column = left; column <= right; column++)
            {
                line[column] = color;
            }
        }
    }
}
