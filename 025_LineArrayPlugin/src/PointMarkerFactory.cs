/*
 * Exported factory that turns each Point2D into a new WarningImageOverlay, passing along the theme
 * resources, layer indices and point sink it received once at construction.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
  [Export]
  internal class PointMarkerFactory : IWireFromSource
  {
    private readonly ThemeResources themeManager;

    private readonly IChannelIndices layerInfo;

    private readonly IPointSink pointSink;

    public PointMarkerFactory(ThemeResources themeManager, IChannelIndices layerInfo, IPointSink pointSink)
    {
      this.themeManager = themeManager;
      this.layerInfo = layerInfo;
      this.pointSink = pointSink;
    }

    public IChildView CreateWire(Point2D point)
    {
      return new WarningImageOverlay(themeManager, layerInfo, point, pointSink);
    }
  }
}
