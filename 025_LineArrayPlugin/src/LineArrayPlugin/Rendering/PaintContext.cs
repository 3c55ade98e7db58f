using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// What a view paints into: the paint arguments (graphics and clip), and whether it paints on
    /// screen (false when it renders into a picture, so screen-only marks such as hover and
    /// selection handles are left out).
    /// </summary>
    internal class PaintContext
    {
        public PaintContext(PaintEventArgs args, bool onScreen)
        {
            Args = args;
            OnScreen = onScreen;
        }

        public PaintEventArgs Args { get; }

        public Graphics Graphics => Args.Graphics;

        public Rectangle ClipRectangle => Args.ClipRectangle;

        public bool OnScreen { get; }
    }

    /// <summary>Renders the view's current picture (ufof: a new bitmap of it).</summary>
    internal interface BitmapProvider
    {
        Bitmap ufof();
    }
}
