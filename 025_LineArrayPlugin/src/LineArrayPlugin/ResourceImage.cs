namespace LineArrayPlugin
{
    /// <summary>
    /// A theme image (015's IImageStyle) as the views and panels take it: Picture and ayfe are
    /// the image itself.
    /// </summary>
    internal class ResourceImage
    {
        private readonly IImageStyle style;

        public ResourceImage(IImageStyle style)
        {
            this.style = style;
        }

        public IImageStyle Style => style;

        public System.Drawing.Image Picture => style.Image;

        public System.Drawing.Image ayfe => style.Image;
    }
}
