/*
 * Builds one banner image per source: the first logo scaled to 60 pixels high on a 468×60 bitmap,
 * or a bitmap filled with the source's colour when there is no usable logo. GetBanners builds an
 * export name from the source's lower-cased phhl and phhk and its revision. It wraps the image,
 * the PNG format and the fixed keywords in a private BannerImage. Logo bytes that Image.FromStream
 * rejects with ArgumentException fall back to the colour fill; other decoding errors propagate to
 * the caller.
 */
namespace S4Fs.Adapters
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Globalization;
    using s4fs;
    using IBannerItem = SpeakerBundles.IImageResource;

    [Export]
    public class BannerProvider : IBannerProvider
    {
        private const int Width = 468;
        private const int Height = 60;

        public static ImageFormat BannerImageFormat => ImageFormat.Png;

        public static IEnumerable<string> BannerKeywords => new[] { "logo", "banner" };

        public const string BannerNameFormat = "{0}_Banner468";

        public IEnumerable<IBannerItem> GetBanners(SourceData system)
        {
            var image = this.GetBannerImage(system);
            // Invariant culture and F2 keep the name the same in every locale: a Revision of 1.5
            // gives "1.50", never "1,50".
            var revision = string.Format(CultureInfo.InvariantCulture, "{0:F2}", system.Revision);
            var fileName = system.phhl.ToLower() + "." + system.phhk.ToLower() + "." + revision;
            // For phhl "AB", phhk "Cd" and Revision 1.5 the export name is "ab.cd.1.50_Banner468".
            var exportName = string.Format(BannerNameFormat, fileName);
            var result = new BannerImage(image, BannerImageFormat, exportName, BannerKeywords);

            return new List<IBannerItem> { result };
        }

        private static Bitmap CreateBlankBanner(SourceData system)
            => CreateBlankBanner(Color.FromArgb(system.Colour));

        /// <summary>
        /// The colour fills the whole 468×60 area; Color.FromArgb reads the int as packed ARGB, so
        /// an alpha byte of zero yields a fully transparent banner.
        /// </summary>
        private static Bitmap CreateBlankBanner(Color color)
        {
            var image = new Bitmap(Width, Height);
            using (var graphics = Graphics.FromImage(image))
            using (var brush = new SolidBrush(color))
            {
                graphics.FillRectangle(brush, 0, 0, image.Width, image.Height);
            }

            return image;
        }

        /// <summary>
        /// Only element 0 of Logos is used, so Logos must hold at least one element.
        /// </summary>
        private Bitmap GetBannerImage(SourceData system)
        {
            var banner = new Bitmap(Width, Height);

            if (system.Logos[0].Data.Length == 0)
            {
                return CreateBlankBanner(system);
            }

            var stream = new System.IO.MemoryStream(system.Logos[0].Data);
            var logo = FromStream(stream);

            if (logo is null)
            {
                return CreateBlankBanner(system);
            }

            using (var graphics = Graphics.FromImage(banner))
            {
                // Scale factor that maps the logo height onto 60 pixels. A 200×100 logo gives
                // 100/60 ≈ 1.667 and a drawn width of round(200/1.667) = 120, so the aspect ratio
                // is kept. Wider results are clipped at 468, and narrower ones leave the right
                // side as the bitmap's initial pixels.
                var ar = (float)logo.Height / banner.Height;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                var width = (int)Math.Round(logo.Width / ar);

                graphics.DrawImage(logo, 0, 0, width, Height);
            }

            return banner;
        }

        private static Image FromStream(System.IO.Stream stream)
        {
            try
            {
                return Image.FromStream(stream);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Immutable holder that exposes the constructor arguments unchanged as Name, Image, Tags
        /// and Format.
        /// </summary>
        private class BannerImage : IBannerItem
        {
            private readonly string exportName;
            private readonly Image image;
            private readonly IEnumerable<string> pictureNames;
            private readonly ImageFormat imageFormat;

            public BannerImage(Bitmap image, ImageFormat imageFormat, string exportName, IEnumerable<string> pictureNames)
            {
                this.exportName = exportName;
                this.image = image;
                this.pictureNames = pictureNames;
                this.imageFormat = imageFormat;
            }

            public string Name { get { return exportName; } }

            public Image Image { get { return image; } }

            public IEnumerable<string> Tags { get { return pictureNames; } }

            public ImageFormat Format { get { return imageFormat; } }
        }
    }
}
