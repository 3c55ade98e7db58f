/*
 * Creates ColorPlotVisual dimension lines: FindWire builds a new visual for the given zOrder on
 * each call, and every visual shares the injected theme and scaling factors.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
  [Export]
  internal class ColorPlotVisualFactory : IWireLookup
  {
    private readonly ThemeResources themeManager;

    private readonly IPoint2D scalingFactors;

    public ColorPlotVisualFactory(ThemeResources themeManager, IPoint2D scalingFactors)
    {
      this.themeManager = themeManager;
      this.scalingFactors = scalingFactors;
    }

    public IDualEndWire FindWire(int zOrder)
    {
      return new ColorPlotVisual(themeManager, scalingFactors, zOrder);
    }
  }
}
