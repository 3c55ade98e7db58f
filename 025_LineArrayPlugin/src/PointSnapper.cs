using System.Collections.Generic;
using System.Drawing;

namespace LineArrayPlugin {
  /// <summary>
  /// <para>Base class of the snapping resolvers.
  /// The static utility methods on this class apply a resolver
  /// and fall back to the input value when no resolver is given.</para>
  /// <para>
  /// Resolvers are composable, see <see cref="CompositeSnapper"/>.
  /// </para>
  /// </summary>
  internal abstract class PointSnapper {
    /// <summary>
    /// Resolves the resulting point.
    /// </summary>
    /// <param name="point">Original point.</param>
    /// <param name="references">Reference points.</param>
    /// <param name="segments">Reference segments.</param>
    /// <param name="mode">Snap size mode.</param>
    /// <returns>New computed point that will be ultimately used.</returns>
    public abstract PointF SnapPoint(PointF point, List<PointF> references, List<Segment> segments, SizeMode mode);

    /// <summary>
    /// See <see cref="SnapPoint"/>
    /// </summary>
    public abstract double Measure(List<Segment> segments, SizeMode mode);

    /// <summary>
    /// See <see cref="SnapPoint"/>
    /// </summary>
    public abstract double MeasureFlagged(List<Segment> segments, bool flag, SizeMode mode);

    /// <summary>
    /// See <see cref="SnapPoint"/>
    /// </summary>
    public abstract Angle2 OffsetVector(List<Segment> segments, SizeMode mode);

    /// <summary>
    /// Gets the weight of this resolver.
    /// </summary>
    public abstract double GetWeight();

    /// <summary>
    /// Resolves the given point. If <paramref name="snapper"/> is null,
    /// <paramref name="point"/> will be returned.
    /// </summary>
    /// <param name="point">Original point.</param>
    /// <param name="snapper">Resolver. If null: no snap.</param>
    /// <param name="references">Reference points.</param>
    /// <param name="segments">Reference segments.</param>
    /// <param name="mode">Snap size mode.</param>
    /// <returns>Computed point that will ultimately be used.</returns>
    public static PointF Snap(PointF point, PointSnapper snapper, PointF[] references, Segment[] segments, SizeMode mode) {
      // Each resolver call gets fresh lists built from the arrays, so a resolver can change them
      // without touching the caller's arrays. With no resolver the point is returned unchanged.
      if (snapper != null) {
        return snapper.SnapPoint(point, new List<PointF>(references), new List<Segment>(segments), mode);
      }
      return point;
    }

    public static double Snap(PointSnapper snapper, Segment[] segments, SizeMode mode) {
      if (snapper != null) {
        return snapper.Measure(new List<Segment>(segments), mode);
      }
      // With no resolver the measure is 0.
      return 0;
    }

    public static double Snap(PointSnapper snapper, Segment[] segments, bool flag, SizeMode mode) {
      if (snapper != null) {
        return snapper.MeasureFlagged(new List<Segment>(segments), flag, mode);
      }
      // With no resolver the flagged measure is 0.
      return 0;
    }

    public static Angle2 GetOffset(PointSnapper snapper, Segment[] segments, SizeMode mode) {
      if (snapper != null) {
        return snapper.OffsetVector(new List<Segment>(segments), mode);
      }
      // With no resolver this is a defined zero angle, not an undefined one, so a caller applying
      // it gets a direction of 0.
      return new Angle2(0);
    }
  }
}
