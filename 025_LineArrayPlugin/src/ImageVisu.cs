/*
 * Exported overlay that shows the image of the skin belonging to the current selection. Selection
 * changes and the provider's SkinChanged both run UpdateSkin, which detaches from the old skin's
 * Invalidated, asks the provider for a skin, and then either switches to a skin with a new Id and
 * rebuilds the image, re-attaches to the same skin, or clears the image when none is found.
 * Invalidated on the attached skin rebuilds the image.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using S3;
    using BRASATRA.Drawing.TwoD.GuiInterfaces;

    [Export]
    internal class ImageVisu : OverlayBase
    {
        #region Construction and destruction
        public ImageVisu(IObjectCollection selection, ISkinProvider skinProvider, IChannelIndices channelIndices)
        {
            this.qvgf = ChartAlignment.Near;
            this.selection = selection;
            this.selection.ValueChanged += this.UpdateSkin;
            this.skinProvider = skinProvider;
            this.channelIndices = channelIndices;
            this.skinProvider.SkinChanged += this.UpdateSkin;
            this.UpdateSkin();
        }
        #endregion // Construction and destruction

        #region ILayer implementation
        #region Facade
        public override int LayerHeight => this.channelIndices.Index12;

        public override ICollection<IWarningElement> Images => this.images;

        public override ChartAlignment FirstLayer => ChartAlignment.Near;
        #endregion // Facade
        #endregion // ILayer implementation

        #region Work methods
        private void UpdateSkin()
        {
            // Detaching first and attaching again in each branch keeps a single Invalidated
            // subscription per skin.
            if (this.skin != null)
            {
                this.skin.Invalidated -= this.UpdateImage;
            }

            if (this.skinProvider.TryGetSkin(this.selection.Value, out var primeArray))
            {

                // A matching Id keeps the existing skin object and its image; the image is rebuilt
                // only when the Id differs.
                if (this.skin is null || primeArray.Id != this.skin.Id)
                {
                    this.skin = primeArray;
                    this.UpdateImage();
                    this.skin.Invalidated += this.UpdateImage;
                }
                else
                {
                    this.skin.Invalidated += this.UpdateImage;
                }
            }
            else
            {
                this.skin = null;
                this.ClearImage();
            }
        }

        private void UpdateSkin(object value)
        {
            this.UpdateSkin();
        }

        private void UpdateImage()
        {
            this.images.Clear();
            // scalingFactor makes the image's pixel height equal skin.Height. For skin.Height 200
            // and a 300 by 100 image the factor is 2, so the image is drawn 600 wide and 200 high,
            // placed at Primary minus twice Secondary.
            var scalingFactor = this.skin.Height / this.skin.Image.Height;
            this.images.Add(new ImageVisuShape(this.skin.Image, this.skin.Image.Width * scalingFactor, this.skin.Height,
                                    this.skin.Primary - this.skin.Secondary * scalingFactor, AxisScale.Primary, this.skin.Width));
            this.qkol();
        }

        private void ClearImage()
        {
            this.images.Clear();
            this.qkol();
        }
        #endregion // Work methods

        #region Implementation
        #region Fields
        private readonly IObjectCollection selection;
        private readonly ISkinProvider skinProvider;
        private readonly IChannelIndices channelIndices;
        private List<IWarningElement> images = new List<IWarningElement>();
        private ISkin skin;
        #endregion // Fields
        #endregion // Implementation
    }
}
