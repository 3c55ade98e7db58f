/*
 * Produces the side-view image as a bitmap on a white background, extended by a legend on its
 * right when one is ready. Render and RenderWithWidth differ only in whether a width goes to the
 * bitmap factory, and both finish in AttachLegend.
 */
using System.Drawing;

namespace LineArrayPlugin
{
    internal class SideViewBitmapRenderer : IBitmapSource
    {
        private readonly IBitmapFactory bitmapFactory;
        private readonly IBitmapCombiner bitmapCombiner;
        private readonly IReadyState legendState;
        private readonly IImageFactory legendFactory;
        private readonly ReportFactoryBase.ViewMetrics viewMetrics;

        public SideViewBitmapRenderer(IBitmapFactory bitmapFactory, IBitmapCombiner bitmapCombiner, IReadyState legendState, IImageFactory legendFactory, ReportFactoryBase.ViewMetrics viewMetrics)
        {
            Guard.NotNull(bitmapFactory);
            Guard.NotNull(bitmapCombiner);
            Guard.NotNull(legendState);
            Guard.NotNull(legendFactory);
            Guard.NotNull(viewMetrics);
            this.bitmapFactory = bitmapFactory;
            this.bitmapCombiner = bitmapCombiner;
            this.legendState = legendState;
            this.legendFactory = legendFactory;
            this.viewMetrics = viewMetrics;
        }

        public Bitmap Render()
        {
            Bitmap bitmap = bitmapFactory.CreateBitmap(Color.White);
            return AttachLegend(bitmap);
        }

        public Bitmap RenderWithWidth(int width)
        {
            Bitmap bitmap = bitmapFactory.CreateBitmap(width, Color.White);
            return AttachLegend(bitmap);
        }

        private Bitmap AttachLegend(Bitmap bitmap)
        {
            // Without a ready legend the plain bitmap is returned unchanged.
            if (legendState.IsReady)
            {
                // The legend is 50 pixels wide at the default DPI, scaled by the DPI ratio and
                // truncated, so 144 over 96 DPI gives 75; its height matches the bitmap's.
                int legendWidth = (int)(50f * viewMetrics.CurrentDpi / viewMetrics.DefaultDpi);
                return bitmapCombiner.Combine(bitmap, legendFactory.CreateBitmap(legendWidth, bitmap.Height), Alignment2.Right);
            }

            return bitmap;
        }
    }
}
