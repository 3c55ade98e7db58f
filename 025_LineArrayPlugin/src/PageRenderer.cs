/*
 * Renders a source level's filter view into a new bitmap of the requested size on a white
 * background. A FilterController is built from service-locator settings, units and the active
 * theme. The caller owns the returned bitmap, and the controller is disposed once rendering
 * finishes.
 */
namespace LineArrayPlugin
{
    using System.Drawing;

    internal class PageRenderer
    {
        private readonly SourceLevel sourceLevel;

        public PageRenderer(SourceLevel sourceLevel)
        {
            this.sourceLevel = sourceLevel;
        }

        public Bitmap RenderBitmap(int width, int height)
        {
            using (var controller = new FilterController(this.sourceLevel, ServiceLocator.GetSettings(), ServiceLocator.GetUnits(), ThemeManager.ActiveTheme, new DefaultFilterOptions(), null, false))
            {
                var bitmap = new Bitmap(width, height);
                // If drawing fails, the bitmap is disposed before the exception is rethrown, so a
                // failed render hands out no bitmap.
                try
                {
                    var graphics = Graphics.FromImage(bitmap);
                    // Fills the image with opaque white before the controller draws on it.
                    graphics.Clear(Color.FromArgb(red: 255, green: 255, blue: 255));
                    controller.Render(graphics, width, height, ThemeManager.ActiveTheme);
                }
                catch
                {
                    bitmap.Dispose();
                    throw;
                }

                return bitmap;
            }
        }
    }
}
