/*
 * Binds the shared highlight source, theme resources and layer indices once. Write then turns each
 * IConnection into its own CoverageAreaHighlight, which throws ArgumentNullException if the
 * connection or any shared argument is null.
 */
namespace LineArrayPlugin
{
  internal class CoverageAreaHighlightFactory : IWireWriter<IConnection>
  {
    private readonly IObjectCollection highlightedArea;

    private readonly IChannelIndices layerInfo;

    private readonly ThemeResources themeManager;

    public CoverageAreaHighlightFactory(IObjectCollection highlightedArea, ThemeResources themeManager, IChannelIndices layerInfo)
    {
      this.highlightedArea = highlightedArea;
      this.themeManager = themeManager;
      this.layerInfo = layerInfo;
    }

    public IChildView Write(IConnection coverageArea)
    {
      return new CoverageAreaHighlight(coverageArea, highlightedArea, themeManager, layerInfo);
    }
  }
}
