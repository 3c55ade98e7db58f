namespace LineArrayPlugin
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Joins the side view plot and its colour legend into one bitmap on white: Horizontal puts
    /// the second bitmap to the right of the first, Vertical below it. The inputs stay the
    /// caller's.
    /// </summary>
    internal class SideViewProjection : IBitmapCombiner
    {
        public Bitmap Combine(Bitmap first, Bitmap second, Alignment2 alignment)
        {
            bool beside = alignment == Alignment2.Horizontal;
            int width = beside ? first.Width + second.Width : Math.Max(first.Width, second.Width);
            int height = beside ? Math.Max(first.Height, second.Height) : first.Height + second.Height;
            var result = new Bitmap(width, height);
            using (var graphics = Graphics.FromImage(result))
            {
                graphics.Clear(Color.White);
                graphics.DrawImage(first, 0, 0, first.Width, first.Height);
                if (beside)
                {
                    graphics.DrawImage(second, first.Width, 0, second.Width, second.Height);
                }
                else
                {
                    graphics.DrawImage(second, 0, first.Height, second.Width, second.Height);
                }
            }

            return result;
        }
    }
}
