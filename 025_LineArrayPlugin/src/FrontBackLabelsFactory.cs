/*
 * Holds the dialog factory, highlight source, scaling factors and side-view settings that every
 * area shares. CreateWireFrom combines them with the per-call area, theme and layer indices into a
 * new FrontBackLabels. Null shared values surface only as ArgumentNullException from that
 * constructor.
 */
namespace LineArrayPlugin
{
  internal class FrontBackLabelsFactory : IWireCreatorFrom
  {
    private readonly IDialogFactory dialogFactory;

    private readonly IObjectCollection highlightedObject;

    private readonly IPoint2D scalingFactors;

    private readonly IBoundsSetting sideViewSettings;

    public FrontBackLabelsFactory(IDialogFactory dialogFactory, IObjectCollection highlightedObject, IPoint2D scalingFactors, IBoundsSetting sideViewSettings)
    {
      this.dialogFactory = dialogFactory;
      this.highlightedObject = highlightedObject;
      this.scalingFactors = scalingFactors;
      this.sideViewSettings = sideViewSettings;
    }

    public IChildView CreateWireFrom(IEditableItem area, ThemeResources themeManager, IChannelIndices layerInfo)
    {
      return new FrontBackLabels(dialogFactory, area, themeManager, layerInfo, highlightedObject, scalingFactors, sideViewSettings);
    }
  }
}
