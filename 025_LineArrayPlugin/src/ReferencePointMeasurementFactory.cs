/*
 * Exported factory whose importing constructor receives the flag set factory, the length and angle
 * visual factories and the scaling factors once. CreateWire adds the per-call reference point,
 * area, theme and layer indices and returns a new ReferencePointMeasurement, which rejects any
 * null argument with ArgumentNullException.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
  [Export]
  internal class ReferencePointMeasurementFactory : IWireCreator
  {
    private readonly IFlagSetFactory flagSetFactory;

    private readonly IWireLookup lengthIndicatorFactory;

    private readonly IWireLengthFactory angleSymbolFactory;

    private readonly IPoint2D scalingFactors;

    [ImportingConstructor]
    public ReferencePointMeasurementFactory(IFlagSetFactory flagSetFactory, IWireLookup lengthIndicatorFactory, IWireLengthFactory angleSymbolFactory, IPoint2D scalingFactors)
    {
      this.flagSetFactory = flagSetFactory;
      this.lengthIndicatorFactory = lengthIndicatorFactory;
      this.angleSymbolFactory = angleSymbolFactory;
      this.scalingFactors = scalingFactors;
    }

    public IChildView CreateWire(IValueControl referencePoint, IEditableItem area, ThemeResources themeManager, IChannelIndices layerInfo)
    {
      return new ReferencePointMeasurement(referencePoint, area, flagSetFactory, themeManager, layerInfo, lengthIndicatorFactory, angleSymbolFactory, scalingFactors);
    }
  }
}
