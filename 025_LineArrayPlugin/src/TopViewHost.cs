/*
 * Exports a host whose Shape is one ViewportBoundsProvider, created in the constructor and
 * returned on every read.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
  [Export]
  class TopViewHost : IHasShape
  {
    readonly IPositionHolder shape;

    public TopViewHost()
    {
      shape = new ViewportBoundsProvider();
    }
    public IPositionHolder Shape => shape;
  }
}
