using System.Drawing;
using System.Threading;

namespace LineArrayPlugin
{
    /// <summary>
    /// A fixed colour used where a theme colour is asked for: the same colour in every highlight
    /// state, with an id of its own that no theme change reports.
    /// </summary>
    public class ColorBrush : IColorSetting
    {
        private static long lastId = long.MinValue / 2;
        private readonly long id = Interlocked.Increment(ref lastId);

        public ColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }

        public Color Value => Color;

        public Color ipxs => Color;

        public Color MyColor => Color;

        public long Id => id;

        public long Key => id;

        public long ipxt => id;

        public ColorPalette Palette => new ColorPalette(null, Color);

        public ColorPalette ipxu => Palette;
    }
}
