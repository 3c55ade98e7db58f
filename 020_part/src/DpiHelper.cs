/*
 * Returns the horizontal DPI of the graphics surface for the current process's main window handle,
 * read once and then cached. Once SetDpiOverride has run, the override is returned from then on
 * and the cached value is no longer consulted.
 */
using System.Diagnostics;
using System.Drawing;

/// <summary>
/// Provides the horizontal DPI of the screen, which can be overridden.
/// </summary>
public static class DpiHelper
{

    /// <summary>
    /// Filled on the first read without an override and never refreshed afterwards.
    /// </summary>
    private static float? cachedDpi;
    private static float overrideDpi = 0;
    private static bool isOverridden = false;

    public static float DpiScale
    {
        get
        {
            // The value is raw dots per inch, such as 96, not a ratio.
            if (isOverridden)
            {
                return overrideDpi;
            }
            if (!cachedDpi.HasValue)
            {
                cachedDpi = ReadSystemDpi();
            }
            return cachedDpi.Value;
        }
    }

    private static float ReadSystemDpi()
    {
        using (Graphics graphics = Graphics.FromHwnd(Process
            .GetCurrentProcess()
            .MainWindowHandle))
        {
            return graphics.DpiX;
        }
    }

    internal static void SetDpiOverride(double dpi)
    {
        isOverridden = true;
        overrideDpi = (float)dpi;
    }
}
