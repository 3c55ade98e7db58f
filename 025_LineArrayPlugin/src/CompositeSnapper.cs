using System.Collections.Generic;
using System.Drawing; 

namespace LineArrayPlugin {
  /// <summary>
  /// Chains several resolvers into one. Calls the resolvers in the list in given order.
  /// When the value changes, no further resolver is asked.
  /// </summary>
  internal class CompositeSnapper : PointSnapper {
    /// <summary>
    /// Holds the resolvers linked in this wrapper class.
    /// </summary>
    private readonly List<PointSnapper> snappers;

    /// <summary>
    /// Make an empty list. Resolver will return input value.
    /// </summary>
    public CompositeSnapper() : this(new PointSnapper[] { }) {
    }

    /// <summary>
    /// Create the resolver chain using a given set of resolvers.
    /// The specified resolvers will be called in order of the array.
    /// </summary>
    /// <param name="items">Array of resolvers to use.</param>
    public CompositeSnapper(PointSnapper[] items) {
      // The array is copied, so changing it later does not change the chain.
      snappers = new List<PointSnapper>(items);
    }

    /// <summary>
    /// See <see cref="PointSnapper.SnapPoint"/>.
    /// Asks the first resolver in the list for the value. When the result
    /// differs from the input value, done. Otherwise asks the next resolver
    /// and so on.
    /// </summary>
    public override PointF SnapPoint(PointF point, List<PointF> references, List<Segment> segments, SizeMode mode) {
      PointF rt = point;
      // The call runs in the loop update, so the condition stops at the first resolver whose
      // result differs from point. Every resolver receives the original point, not an earlier
      // result. A resolver returning the point exactly counts as no snap, and an empty list
      // returns point.
      for (int i = 0; rt==point && i < snappers.Count; rt = snappers[i].SnapPoint(point, references, segments, mode), i++) {
      }
      return rt;
    }

    /// <summary>
    /// See <see cref="PointSnapper.Measure"/>.
    /// </summary>
    public override double Measure(List<Segment> segments, SizeMode mode) {
      double rt = double.NaN;
      // NaN means no answer and passes on to the next resolver. If all give NaN, or the list is
      // empty, the result is 0.
      for (int i = 0; double.IsNaN(rt) && i < snappers.Count; rt = snappers[i].Measure(segments, mode), i++) {
      }
      if (double.IsNaN(rt)) rt = 0;
      return rt;
    }
      
    /// <summary>
    /// See <see cref="PointSnapper.MeasureFlagged"/>.
    /// </summary>
    public override double MeasureFlagged(List<Segment> segments, bool flag, SizeMode mode) {
      double rt = double.NaN;
      // Same NaN chaining as Measure, with flag passed to each resolver.
      for (int i = 0; double.IsNaN(rt) && i < snappers.Count; rt = snappers[i].MeasureFlagged(segments, flag, mode), i++) {
      }
      if (double.IsNaN(rt)) rt = 0;
      return rt;
    }
      
    /// <summary>
    /// See <see cref="PointSnapper.OffsetVector"/>.
    /// </summary>
    public override Angle2 OffsetVector(List<Segment> segments, SizeMode mode) {
      Angle2 rt = new Angle2();
      // An undefined angle passes on to the next resolver. If none answers, the result is a zero
      // angle.
      for (int i = 0; rt.IsUndefined && i < snappers.Count; rt = snappers[i].OffsetVector(segments, mode), i++) {
      }
      if (rt.IsUndefined) rt=new Angle2(0);
      return rt;
    }

    /// <summary>
    /// See <see cref="PointSnapper.GetWeight"/>.
    /// </summary>
    public override double GetWeight() {
      if (snappers != null && snappers.Count > 0) {
        // Only the first resolver's weight counts; an empty chain weighs 0.
        return snappers[0].GetWeight();
      }
      return 0;
    }
  }
}
