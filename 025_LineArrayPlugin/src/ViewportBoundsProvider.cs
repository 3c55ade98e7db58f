using S4.Core;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
  /// <summary>
  /// Bounds of a square of 1x1 units starting at the origin.
  /// </summary>
  [Export]
  internal class ViewportBoundsProvider : IPositionHolder
  {
    /// <summary>
    /// Always the same square from (0, 0) to (1, 1); nothing here reassigns it.
    /// </summary>
    public Rectangle2 Position => this.bounds;

    private Rectangle2 bounds = new Rectangle2(new Point2D(0, 0), new Point2D(1, 1));
  }
}
