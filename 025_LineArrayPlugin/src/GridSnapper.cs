/*
 * Snaps each coordinate of a point to a multiple of the box width when it lies within a tolerance
 * of that multiple, except for Tertiary speaker settings, whose points pass through unchanged.
 */
using System;
using S4.Core;

namespace LineArrayPlugin
{
  internal class GridSnapper : IPointTransform
  {
    private readonly IBoxSettings boxSettings;

    private readonly ISpeakerSetting speakerSetting;

    private readonly IPoint2D scale;

    public GridSnapper(IBoxSettings box, ISpeakerSetting setting, IPoint2D pointScale)
    {
      boxSettings = box;
      speakerSetting = setting;
      scale = pointScale;
    }

    public Point2D Transform(Point2D point)
    {
      if (speakerSetting.Kind == ChannelKind.Tertiary)
      {
        return point;
      }

      return new Point2D(Snap(point.X, scale.X),
                      Snap(point.Y, scale.Y));
    }

    private double Snap(double value, double factor)
    {
      var tolerance = speakerSetting.Count * Metrics.MmPerPixel * factor;
      var remainder = value % boxSettings.Width;
      if (Math.Abs(remainder) < tolerance)
      {
        // With width 100 and tolerance 5, 203 has remainder 3 and drops to 200, and -203 has
        // remainder -3 and goes to -200.
        return value - (Math.Abs(remainder) * Math.Sign(remainder));
      }

      if (Math.Abs(remainder) > boxSettings.Width - tolerance)
      {
        // With width 100 and tolerance 5, 198 has remainder 98, which is above 95, so it rises to
        // 200.
        return value + ((boxSettings.Width - Math.Abs(remainder)) * Math.Sign(remainder));
      }

      return value;
    }
  }
}
