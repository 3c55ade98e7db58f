/*
 * Supplies angle-arc visuals through IWireLengthFactory: each CreateWireWithLength call builds a
 * new AngleArcVisual that shares the one injected ThemeResources.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
  [Export]
  internal class AngleArcFactory : IWireLengthFactory
  {
    private readonly ThemeResources themeManager;

    public AngleArcFactory(ThemeResources themeManager)
    {
      this.themeManager = themeManager;
    }

    public IWireWithLength CreateWireWithLength(int zOrder, double length)
    {
      return new AngleArcVisual(themeManager, zOrder, length);
    }
  }
}
