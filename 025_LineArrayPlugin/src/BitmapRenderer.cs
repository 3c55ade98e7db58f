/*
 * Renders a 24-bit RGB bitmap of the requested size. The whole canvas is first painted white, and
 * the selection's End then draws onto it through bxnk only when the parameters are muted,
 * document.ydqy holds at least one entry and the selection can resize; in every other case the
 * caller gets a plain white image.
 */
using System.Drawing;

namespace LineArrayPlugin
{

    class BitmapRenderer : IImageFactory
    {
        private readonly IDocumentContext document;
        private readonly ISelectableItem selection;
        private readonly IParameterSet parameters;

        public BitmapRenderer(IDocumentContext document, ISelectableItem selection, IParameterSet parameters)
        {
            this.document = document;
            this.selection = selection;
            this.parameters = parameters;
        }

        public Bitmap CreateBitmap(int width, int height)
        {
            var bmg = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (var graphics = Graphics.FromImage(bmg))
            {
                using (var whiteBrush = new SolidBrush(Color.White))
                {
                    // The rectangle reaches 2 pixels past every edge, so a 100x50 bitmap is filled
                    // from (-2,-2) with size 104x54.
                    graphics.FillRectangle(whiteBrush, -2, -2, width + 4, height + 4); // Just to be sure
                }

                if (this.parameters.IsMuted && this.document.ydqy.Count > 0 && this.selection.CanResize)
                {
                    this.selection.End.bxnk(graphics, width, height);
                }
            }
            // The Graphics is disposed before this point, so all drawing is finished, and the
            // caller owns the returned Bitmap and must dispose it.
            return bmg;
        }
    }
}
