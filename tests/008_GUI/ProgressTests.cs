/*
 * Paints a DualProgressBar into a bitmap through DrawToBitmap and checks pixels. The tests show
 * that the primary bar is drawn inside the secondary one, and that ExchangeScales swaps which
 * value each drawn bar follows.
 */
using System.Drawing;
using Xunit;

public class GuiProgressTests
{
    private static Bitmap Paint(DualProgressBar bar)
    {
        var bmp = new Bitmap(bar.Width, bar.Height);
        bar.DrawToBitmap(bmp, new Rectangle(0, 0, bar.Width, bar.Height));
        return bmp;
    }

    [Fact]
    public void DualBarDrawsPrimaryInsideSecondaryAndCanExchangeThem()
    {
        using (var bar = new DualProgressBar())
        {
            bar.Size = new Size(152, 20);
            bar.PrimaryMaximum = 100;
            bar.SecondaryMaximum = 100;
            bar.PrimaryScaleMargin = 5;
            bar.PrimaryColor = Color.Red;
            bar.SecondaryColor = Color.Blue;
            bar.PrimaryValue = 50;
            bar.SecondaryValue = 25;
            using (Bitmap bmp = Paint(bar))
            {
                // 150 px of scale: the primary bar ends at 75, the secondary one at 37.
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(60, 10).ToArgb());
                // Row 2 lies in the outer band, so it shows the secondary colour up to x 37; x 100
                // is past both bar ends and stays white.
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(20, 2).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(100, 10).ToArgb());
            }

            bar.ExchangeScales = true;
            using (Bitmap bmp = Paint(bar))
            {
                // The outer bar now follows the primary value, the inner one the secondary.
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(60, 2).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(20, 10).ToArgb());
            }
        }
    }
}
