using Vector2 = Point2D;
using System.Collections.Generic;
using System.Linq;


public class FitArguments {
    /// <summary>
    /// Circuit to be splayed.
    /// </summary>
    internal IPath Path { get; private set; }
    /// <summary>
    /// Positions of pegs along the circuit that will be splayed.
    /// </summary>
    internal IEnumerable<Vector3> Points { get; private set; }
    /// <summary>
    /// (Inclusive) index of the first peg to start splaying at.
    /// </summary>
    internal int StartIndex { get; private set; }
    /// <summary>
    /// (Inclusive) index of the last peg to splay.
    /// </summary>
    internal int EndIndex { get; private set; }
    /// <summary>
    /// Defines how a circuit will be splayed.
    /// </summary>
    internal SolverMode Mode { get; private set; }
    /// <summary>
    /// Whether the first peg is left as it is instead of being aligned before solving.
    /// </summary>
    internal bool SkipFirstAlignment { get; private set; }
    /// <summary>
    /// Controls the gap between pegs at which they are split into separate clusters.
    /// </summary>
    internal double Distance { get; private set; }
    public FitArguments(IPath path, IEnumerable<Vector3> points, int startIndex, int endIndex, SolverMode mode, bool skipFirstAlignment, double distance) {
        this.Path = path;
        // The points are copied into a list, so later changes to the caller's sequence have no
        // effect and it is enumerated only once.
        this.Points = points.ToList();
        this.StartIndex = startIndex;
        this.EndIndex = endIndex;
        this.Mode = mode;
        this.SkipFirstAlignment = skipFirstAlignment;
        this.Distance = distance;
    }
}
public class PathSmoother {
    private readonly FitArguments args;
    public PathSmoother(FitArguments args) {
        if (args == null) {
            throw new System.ArgumentNullException(nameof(args));
        }
        this.args = args;
    }
    public void Run() {
        if (!args.Path.Segments.Any()) {
            // Nothing to splay.
            return;
        }
        // Work on a copy of the circuit - really useful for when it needs to be modified.
        var working = new WorkingPath(args.Path);
        // Find the frame of the pegs to splay
        Frame frame = working.ComputeFrame(args.StartIndex, args.EndIndex);
        // Find all pegs on the forward side of the frame
        var points = working.FilterPointsInFrame(args.Points, frame);
        // Splaying requires at least two pegs to use radial difference
        if (points.Count < 2) {
            // Nothing to do.
            return;
        }
        // Both ends are inclusive. Example: StartIndex 2 and EndIndex 5 give 4 targets.
        int count = args.EndIndex - args.StartIndex + 1;
        var targets = ComputeTargets(working, frame, points, args.Distance * 1.1, count);
        // Splaying failed, so abort.
        if (!targets.Any()) {
            // Nothing to do.
            return;
        }
        // Targets are reversed so that their order follows the pegs when the last chained segment
        // sits above the first.
        if (working.IsReversed()) {
            targets.Reverse();
        }
        var start = args.StartIndex;
        // Align the first peg before the rest are solved
        if (!args.SkipFirstAlignment) {
            // Find the position of the circuit's first peg by summing the transforms of previous pegs
            var accumulator = new TransformAccumulator();
            PathSegment segment = null;
            var index = 0;
            foreach (PathSegment head in working.Segments) {
                if (index > start) {
                    break;
                }
                // segment stays the last peg summed, so its points are read in the frame the
                // accumulator holds.
                segment = head;
                accumulator.twvr(working.Transform);
                while (index <= start) {
                    accumulator.twvr(segment.Translation);
                    accumulator.twvr(segment.Rotation);
                    index++;
                    PathSegment next = segment.Next;
                    if (next == null || index > start) {
                        break;
                    }
                    segment = next;
                }
            }
            // Now find the offset that brings the first peg onto its target
            Vector3 origin = working.Transform.wdlw(default(Vector3));
            Vector3 center = accumulator.wdlw(segment.CenterPoint);
            Vector3 startPoint = accumulator.wdlw(segment.StartPoint);
            Vector3 basePoint = accumulator.wdlw(Vector3.qbyr());
            Vector3 axis = startPoint - basePoint;
            double offset = PathExtensions.ComputeArcError(origin, center, axis, working.Origin, frame, targets[0]);
            working.AddOffset(offset);
            // The start index and the target list advance together, so targets[k] stays matched to
            // peg start + k.
            start++; // The first peg is placed, so solving starts at the next one
            targets.RemoveAt(0);
        }
        // The solver changes only the working copy. Its state is copied back before the source is
        // finished.
        new SolverFactory().Create(args.Mode).Solve(working, targets, frame, start, args.EndIndex);
        working.CopyStateTo(args.Path);
        working.Finish();
    }
    /// <summary>
    /// Finds the radial positions of pegs that should be placed.
    /// </summary>
    /// <param name="center">Center the areas are measured from</param>
    /// <param name="points">Positions of the pegs in one cluster</param>
    /// <param name="count">How many positions to produce (number of pegs to produce)</param>
    /// <param name="clockwiseRotation">Whether the cluster's outer peg is placed first</param>
    /// <param name="firstCounterClockwise">Whether sampling starts at the cluster's first peg</param>
    private IEnumerable<Vector2> SampleCluster(Vector2 center, Vector2[] points, int count, bool clockwiseRotation, bool firstCounterClockwise) {
        var result = new List<Vector2>();
        var index = 0;
        // The cluster chosen as first emits its reference end peg directly, and that position
        // counts towards count.
        if (clockwiseRotation) {
            result.Add(firstCounterClockwise ? points[0] : points.Last());
            index++;
        }

        // Compute the cumulative area between polar lines of list, and find total.
        double total = FanArea(center, points);
        // Positions are spread along the straight line from the first point to the last at
        // i/(count+1), so neither end is reached. Example: count 3 gives fractions 1/4, 2/4 and
        // 3/4.
        if (total < 1e-7 || points.Length <= count) {
            // Area is degenerate, or
            // not enough area in any segment to make this work
            // so interpolate positions linearly.
            var axis = points[points.Length - 1] - points[0];
            for (int i = index; i < count; i++) {
                result.Add(points[0] + axis * (i / (count + 1d)));
            }

            return result;
        }

        // The share is a fan-area budget per position. When this cluster emits its end peg itself,
        // the count is reduced by half a share. Example: total 10 and count 3 give share 10/2.5 =
        // 4.
        double share = total / (count - (clockwiseRotation ? .5 : 0));
        // Starting the tally at half a share centres each position in its share. Example: total 9,
        // count 3 gives share 3, so positions fall at accumulated fan areas 1.5, 4.5 and 7.5.
        double area = share / 2.0; // Start the area tally correctly

        if (clockwiseRotation) {
            // Leave one note free for later interpolation
            area *= 2.0;
        }

        int cursor;
        if (firstCounterClockwise) {
            cursor = 0;
        } else {
            // Go in from the edge, not the middle
            cursor = points.Length - 1;
        }

        // In both modes the last position is due once the accumulated fan area reaches total minus
        // half a share, so it is reached before the fan's last triangle is used up.
        while (index < count) {
            // Accumulate area one step at a time.
            area += TriangleArea(points[cursor] - center, points[cursor + (firstCounterClockwise ? 1 : -1)] - center);
            cursor += firstCounterClockwise ? 1 : -1;
            // One triangle can span several shares, so several positions may take the same point.
            for (; area >= (index + 1) * share; index++) {
                result.Add(points[cursor]);
            }
        }

        return result;
    }
    private List<Vector2> ComputeTargets(IPath path, Frame frame, List<Vector3> points, double distance, int count) {
        // Project the pegs into the frame, then split them into clusters of nearby pegs
        var data = new SampleContext();
        data.Center = frame.sojr(path.Transform.wdlw(default(Vector3)));
        var clusters = new List<List<Vector2>>();
        var cluster = new List<Vector2>();
        var enumerator = points.GetEnumerator();
        // Run only gets this far with at least two points, so the first MoveNext always yields a
        // point.
        enumerator.MoveNext();
        var point = enumerator.Current;
        var projected = frame.sojr(point);
        cluster.Add(projected);
        var previous = enumerator.Current;
        while (enumerator.MoveNext()) {
            point = enumerator.Current;
            projected = frame.sojr(point);
            if ((previous - enumerator.Current).LengthSquared > System.Math.Pow(distance, 2)) {
                // next note is too far away, split.
                if (cluster.Count >= 2) {
                    // This notes set is sufficiently large to include in the final set.
                    clusters.Add(cluster);
                }
                // Either way, overwrite.
                cluster = new List<Vector2>();
                cluster.Add(projected);
            } else {
                // Next note is close enough, so add it
                cluster.Add(projected);
            }
            previous = enumerator.Current;
        }

        // The final cluster is always added, even with a single peg. A single-peg cluster has zero
        // fan area.
        clusters.Add(cluster); // Add leftover notes

        var sums = clusters.Cast<List<Vector2>>().Select(data.ArcArea).ToList();
        data.TotalArea = 0;
        sums.ForEach(data.Accumulate);
        // An empty list tells Run to abort without touching the circuit.
        if (data.TotalArea < double.Epsilon) {
            return new List<Vector2>();
        }

        data.TotalArea = System.Math.Max(1e-7, data.TotalArea);

        double share = data.TotalArea / count;
        int[] counts = new int[sums.Count];
        var remainders = new List<(int, double)>();
        int assigned = 0;
        for (var i = 0; i < sums.Count; i++) {
            double remainder = sums[i];
            // Floors never add up to more than count, so the number left to hand out is never
            // negative.
            counts[i] = (int) System.Math.Floor(remainder / share);
            assigned += counts[i];
            remainder -= share * counts[i]; // Remove assigned area
            remainders.Add((i, remainder));
        }

        // Clusters are sorted by unassigned area, largest first.
        remainders.Sort((x, y) => y.Item2.CompareTo(x.Item2));
        // Each remainder is less than one share, so at most one extra peg goes to each cluster and
        // the index stays within the list. Example: sums 5, 3 and 2 with count 4 give share 2.5,
        // floors 2, 1 and 0, and the extra peg goes to the cluster with remainder 2.
        for (var i = 0; i < count - assigned; i++) {
            // Increment segments with most unassigned area.
            counts[remainders[i].Item1]++;
        }

        // Find the reference direction in the frame
        data.Direction = frame.sojr(new Vector3(0, 0, 1)) - frame.sojr(Vector3.qbyr());
        // Make sure it's normalized - very important for subsequent vector math.
        data.Direction = data.Direction.remv();

        // Both vectors are normalised, so a dot product cannot go below -1 and any cluster beats
        // this start value.
        double best = -1.1; // Must be smaller than any dot product
        int bestIndex = -1; // Index of the cluster that holds the first note
        var fromStart = true; // False if the first cluster starts from its last peg
        for (var i = 0; i < clusters.Count; i++) {
            // Find which cluster end lies closest to the reference direction
            Vector2 direction = clusters[i][0] - data.Center;
            direction = direction.remv();
            var dot = direction * data.Direction;
            // A strict comparison keeps the earlier cluster, and its start end, when dot products
            // tie.
            if (dot > best) {
                fromStart = true;
                best = dot;
                bestIndex = i;
            }

            direction = clusters[i].Last() - data.Center;
            direction = direction.remv();
            dot = direction * data.Direction;
            if (dot > best) {
                fromStart = false;
                best = dot;
                bestIndex = i;
            }
        }

        var result = new List<Vector2>();
        for (var i = 0; i < clusters.Count; i++) {
            // Subdivide each cluster by the number of pegs assigned to it,
            // and orient the first element of the first cluster
            result.AddRange(SampleCluster(data.Center, clusters[i].ToArray(), counts[i], i == bestIndex, fromStart));
        }

        // This is necessary - otherwise the sides of an URP will cross, inverting it.
        result.Sort(data.CompareByProjection);

        return result;
    }
    /// <summary>
    /// Find area of a triangle from the origin to the two points provided.
    /// </summary>
    private static double TriangleArea(Vector2 first, Vector2 second) {
        // Half the absolute cross product, so the turning direction is ignored. Example: (1, 0)
        // and (0, 1) give 0.5.
        return System.Math.Abs(first[0] * second[1] - first[1] * second[0]) / 2.0d;
    }
    /// <summary>
    /// For positions relative to the center, find total accumulated area.
    /// </summary>
    /// <param name="center">Center the areas are measured from</param>
    /// <param name="points">All positions</param>
    private static double FanArea(Vector2 center, Vector2[] points) {
        double total = 0.0;
        // n points give n - 1 triangles. A single point gives 0.
        for (var i = 0; i < points.Length - 1; i++) {
            total += TriangleArea(points[i] - center, points[i + 1] - center);
        }

        return total;
    }
    private sealed class SampleContext {
        public Vector2 Center;
        public double TotalArea;
        public Vector2 Direction;
        internal double ArcArea(List<Vector2> points) {
            return FanArea(Center, points.ToArray());
        }
        internal void Accumulate(double area) {
            TotalArea += area;
        }
        internal int CompareByProjection(Vector2 first, Vector2 second) {
            Vector2 offset = second - Center;
            double projection = offset.remv() * Direction;
            // Second is compared against first, so positions sort by falling projection onto
            // Direction.
            return projection.CompareTo((first - Center).remv() * Direction);
        }
    }
}
internal static partial class PathExtensions {
    /// <summary>
    /// Obtain the frame of a circuit.
    /// </summary>
    internal static Frame ComputeFrame(this IPath path, int start, int end) {
        // This computation is O(N) of pegs; not too bad.
        var result = default(Vector3);
        var index = 0;
        foreach (var head in path.Segments) {
            if (index > end) {
                // We've gone past our range entirely, so break and return the result.
                break;
            }

            var segment = head;
            var accumulator = new TransformAccumulator();
            accumulator.twvr(path.Transform);
            while (segment != null && index <= end) {
                accumulator.twvr(segment.Translation);
                accumulator.twvr(segment.Rotation);
                var direction = accumulator.wdlw(segment.StartPoint) - accumulator.wdlw(Vector3.qbyr());
                // The first peg at or after start whose direction has a non-zero X or Y is
                // used. Earlier pegs are skipped.
                if ((direction.X != 0 || direction.Y != 0) && index >= start) {
                    result = direction;
                    break;
                }

                index++;
                segment = segment.Next;
            }

            if (result.X != 0 || result.Y != 0) {
                break;
            }
        }

        // No direction found, so fall back to the rotation of the transform.
        if (result.X == 0 && result.Y == 0) {
            var rotation = AngleMath.fmeg(path.Transform.mtgm);
            var angle = rotation.Item1;
            result = new Vector3(System.Math.Cos(angle), System.Math.Sin(angle), 0d);
        }

        var flattened = result;
        flattened = flattened.qbyt(0.0);
        Vector3 origin = path.Transform.wdlw(default(Vector3));
        return new Frame(new Plane(origin, new Vector3(0, 0, 1), flattened), origin, flattened);
    }
    /// <summary>
    /// Find the subset of the provided list of positions that lie on the forward side of the frame's direction from the path's origin.
    /// </summary>
    internal static List<Vector3> FilterPointsInFrame(this IPath path, IEnumerable<Vector3> points, Frame frame) {
        Vector3 entryPos = path.Transform.wdlw(default(Vector3)); // Radial position of the entrypoint.
        Vector3 entryDir = frame.sojr(new Vector2(1, 0)) - frame.sojr(default(Vector2)); // Entry direction
        var newList = new List<Vector3>();
        foreach (var elem in points) {
            var p = elem;
            // Points exactly on the line through the entry point are kept, because a zero dot
            // product passes.
            if (((new Vector3(p.X, p.Y, 0)) - entryPos) * entryDir >= 0) {
                newList.Add(p);
            }
        }

        return newList;
    }
    /// <summary>
    /// Compares the height of the first segment's center with that of the last chained segment's center.
    /// </summary>
    internal static bool IsReversed(this IPath path) {
        var helper = new TransformAccumulator();
        helper.twvr(path.Transform);
        PathSegment seg = path.Segments[0];
        helper.twvr(seg.Translation);
        helper.twvr(seg.Rotation);
        Vector3 pos0 = helper.wdlw(seg.CenterPoint);
        var lastHelper = new TransformAccumulator();
        lastHelper.twvr(path.Transform);
        seg = path.Segments[path.Segments.Count - 1];
        lastHelper.twvr(seg.Translation);
        lastHelper.twvr(seg.Rotation);
        while (seg.Next != null) {
            seg = seg.Next;
            lastHelper.twvr(seg.Translation);
            lastHelper.twvr(seg.Rotation);
        }

        Vector3 pos1 = lastHelper.wdlw(seg.CenterPoint);
        return pos1.Z > pos0.Z;
    }
    /// <summary>
    /// Steps the segment at the given index to its next candidate and snaps the following
    /// segments to the candidate nearest to the same offset.
    /// </summary>
    internal static bool SnapSegmentIndices(this IPath path, int column) {
        bool found = false; // Found the column
        var offset = 0.0;
        var index = 0;

        foreach (var segment in path.Segments) {
            var seg = segment;
            // Snapping runs once per head. Heads after the one holding the column are snapped, and
            // pegs later in the same chain keep their index.
            if (found) {
                double target = seg.Candidates[seg.CandidateIndex] + offset;
                double nearestDistance = double.MaxValue;
                int nearest = -1;
                for (var i = 0; i < seg.Candidates.Count; i++) {
                    double t = System.Math.Abs(seg.Candidates[i] - target);
                    if (t < nearestDistance) {
                        nearestDistance = t;
                        nearest = i;
                    }
                }

                // This stays -1 only when a segment has no candidates.
                seg.CandidateIndex = nearest;
            }

            while (seg != null) {
                // The column only steps when it has a further candidate. Otherwise found stays
                // false and the method returns false.
                if (index == column && seg.CandidateIndex < seg.Candidates.Count - 1) {
                    found = true;
                    // The gap between the new candidate and the old one is applied to every head
                    // that follows.
                    offset = seg.Candidates[seg.CandidateIndex + 1] - seg.Candidates[seg.CandidateIndex];
                    seg.CandidateIndex++;
                }

                index++;
                seg = seg.Next;
            }
        }

        return found;
    }
    /// <summary>
    /// Computes the shortest angle between two angles e.g. 359 and 1.
    /// https://gamedev.net/forums/topic/436725-shortest-difference-between-two-angles/3837084/
    /// </summary>
    /// <param name="a1">Angle 1</param>
    /// <param name="a2">Angle 2</param>
    internal static double AngleDifference(double a1, double a2) {
        // Result is in [0, π]. Example: 0.1 and 2π - 0.1 give 2π - 0.2, which folds to 0.2.
        double result = System.Math.Abs(a1 - a2);
        result %= System.Math.PI * 2;
        if (result > System.Math.PI) {
            result = 2 * System.Math.PI - result;
        }

        return result;
    }
    /// <summary>
    /// Returns a list containing all pegs present in a circuit.
    /// This guarantees that no callers will ever produce an error when they try to remove from them.
    /// </summary>
    internal static IEnumerable<PathSegment> FlattenSegments(this IPath path) {
        var result = new List<PathSegment>();
        foreach (PathSegment head in path.Segments) {
            for (PathSegment cell = head; cell != null; cell = cell.Next) {
                result.Add(cell);
            }
        }

        return result;
    }
    /// <summary>
    /// Compute the error between the given node positions and the positions of the
    /// pegs between start and end.
    /// </summary>
    internal static double SumSquaredErrors(this IPath path, Frame frame, List<Vector2> targets, int start, int end) {
        double err = 0.0;
        var i = 0; // Overall peg index, for clipping.
        var nodePositions = targets;

        // Enumerate through nodes we are solving for.
        using (var enumerator = nodePositions.GetEnumerator()) {
            // One target is used per peg from start to end, in order. The enumerator moves only on
            // pegs that are solved.
            enumerator.MoveNext();
            foreach (var elem in path.Segments) {
                if (i > end) {
                    break;
                }

                var node = elem;
                // Get the start position of this particular note.
                var accumulator = new TransformAccumulator();
                accumulator.twvr(path.Transform);
                do {
                    accumulator.twvr(node.Translation);
                    accumulator.twvr(node.Rotation);
                    if (i >= start) {
                        // Compute cumulative position of note thus far,
                        // interpolate the angle based on that position.
                        var p0 = accumulator.wdlw(new Vector3());
                        var center = accumulator.wdlw(node.CenterPoint);
                        var startAxis = accumulator.wdlw(node.StartPoint) - accumulator.wdlw(Vector3.qbyr());
                        var endAxis = accumulator.wdlw(node.EndPoint) - accumulator.wdlw(Vector3.qbyr());
                        var angle = ComputeArcError(p0, center, startAxis, endAxis, frame, enumerator.Current);
                        var angleDiff = AngleDifference(0.0, angle);
                        err += angleDiff * angleDiff;
                        enumerator.MoveNext();
                    }

                    i++;
                    node = node.Next;
                } while (node != null && i <= end);
            }
        }

        return err;
    }
    /// <summary>
    /// Returns a modified, normalized angle based on the input parameters.
    /// </summary>
    internal static double ComputeArcError(Vector3 playerPosition, Vector3 pegPosition, Vector3 pegDirection, Vector3 reference, Frame frame, Vector2 target) {
        // Transform the input positions into "diagram space" based on the frame.
        var playerAxis = frame.sojr(new Vector2(1, 0)) - frame.sojr(default(Vector2));
        var playerUp = frame.sojr(new Vector2(0, 1)) - frame.sojr(default(Vector2));
        var player = frame.sojr(playerPosition);
        var peg = frame.sojr(pegPosition);
        var pegAxis = frame.sojr(pegDirection) - frame.sojr(Vector3.qbyr());
        // Include entry angular offset
        double sign = reference * playerAxis.qbyr(playerUp) > 0 ? 1 : -1;

        // Basic law of sines/cosines.
        var toTarget = target - player;
        double targetDistance = System.Math.Sqrt(toTarget * toTarget);
        var toPeg = peg - player;
        double pegDistance = System.Math.Sqrt(toPeg * toPeg);
        // A peg that sits on the player position gives no usable direction to project from.
        if (pegDistance < 1e-7) {
            // No need to do any fancy projection.
            return InterpolateAngle(target, sign, pegAxis, player);
        } else {
            var fromPeg = player - peg;
            // The cosine of the angle between the peg axis and the direction back to the player.
            // Acos gives a value in [0, π].
            double pegAngle = System.Math.Acos(pegAxis * fromPeg / System.Math.Sqrt((pegAxis * pegAxis) * (fromPeg * fromPeg)));
            if (pegAngle < 1e-7) {
                // Peg is inside, so just interpolate.
                return InterpolateAngle(target, sign, pegAxis, player);
            } else {
                // Interpolation doesn't look nice on large angles, so do this
                double ratio = pegDistance * System.Math.Sin(pegAngle) / targetDistance;
                // Asin is defined only on [-1, 1], so ratios outside that range fall back to plain
                // interpolation.
                if (ratio > 1) {
                    return InterpolateAngle(target, sign, pegAxis, player);
                } else if (ratio < -1) {
                    return InterpolateAngle(target, sign, pegAxis, player);
                } else {
                    double sideAngle = System.Math.Asin(ratio);
                    // Law of sines: the third angle of the triangle is π minus the other two.
                    var length = System.Math.Sin(System.Math.PI - pegAngle - sideAngle) * targetDistance / System.Math.Sin(pegAngle);
                    var arc = peg + pegAxis.remv() * length - player;
                    var chord = target - player;
                    return sign * Vector2.remv(arc, chord);
                }
            }
        }
    }
    /// <summary>
    /// Compute the angle between the axis and the direction from the origin to the point, weighted by the given sign.
    /// </summary>
    private static double InterpolateAngle(Vector2 point, double weight, Vector2 axis, Vector2 origin) {
        return weight * Vector2.remv(axis, point - origin);
    }
}
internal class WorkingPath : IPath {
    private readonly AffineTransform baseTransform;
    private readonly IPath source;
    /// <summary>
    /// Current rotation offset added to the transform.
    /// </summary>
    private double offset;
    private readonly List<PathSegment> segments = new List<PathSegment>();
    /// <summary>
    /// WARNING: Do not often randomly create these! They are expensive to create since they must copy every segment of the circuit every time.
    /// </summary>
    internal WorkingPath(IPath path) {
        source = path;
        // Only the rotation and scale parts of the source transform are kept here. The rotation
        // offset is added on top when Transform is read.
        baseTransform = new AffineTransform(new RotationAboutPoint(path.Transform.mtgm), new ScaleStep(path.Transform.mtgl));
        // Copy and instantiate
        foreach (SegmentSnapshot snapshot in path.Segments.Select(segment => new SegmentSnapshot(segment))) {
            segments.Add(snapshot);
        }
    }
    public IList<PathSegment> Segments => segments;
    public AffineTransform Transform {
        get {
            // The transform is rebuilt on every read, so AddOffset takes effect the next time
            // Transform is read.
            var rotation = new RotationAboutPoint(source.Origin, offset);
            return new AffineTransform(RotationAboutPoint.xpck(baseTransform.mtgm, rotation), baseTransform.mtgl);
        }
    }
    public Vector3 Origin => source.Origin;
    public void AddOffset(double value) {
        offset += value;
    }
    public void Finish() {
        source.Finish();
    }
    public IContext Context => source.Context;
    /// <summary>
    /// Copy all of the modified values of this instance to a target instance,
    /// typically the original circuit.  Should be called when all modifications
    /// are done.
    /// </summary>
    internal void CopyStateTo(IPath target) {
        // Walks both chains in step. The target must have the same number of heads and chain
        // lengths as this copy.
        target.AddOffset(offset);
        for (var i = 0; i < segments.Count; ++i) {
            var celOrg = segments[i];
            var celMod = target.Segments[i];
            while (celOrg != null) {
                celMod.CandidateIndex = celOrg.CandidateIndex;
                celOrg = celOrg.Next;
                celMod = celMod.Next;
            }
        }
    }
}
internal class SegmentSnapshot : PathSegment {
    private readonly SegmentSnapshot next;
    private readonly PathSegment inner;
    private int index;
    internal SegmentSnapshot(PathSegment segment) {
        inner = segment;
        var chain = segment.Next;
        // The candidate index is held here, so solving changes only the snapshot until CopyStateTo
        // runs.
        index = inner.CandidateIndex;
        if (chain != null) {
            // The whole chain is copied recursively, one snapshot per chained segment.
            next = new SegmentSnapshot(chain);
        }
    }
    public bool IsClosed => inner.IsClosed;
    public Vector3 StartPoint => inner.StartPoint;
    public Vector3 CenterPoint => inner.CenterPoint;
    public TranslationStep Translation => inner.Translation;
    /// <summary>
    /// The rotation uses the snapshot's own index, so a changed CandidateIndex shows up immediately
    /// in the transforms.
    /// </summary>
    public RotationStep Rotation => new RotationStep(new RotationAboutPoint(inner.EndPoint, inner.Candidates[index]));
    public Vector3 EndPoint => inner.EndPoint;
    public IList<double> Candidates => inner.Candidates;
    public int CandidateIndex {
        get => index;
        set => index = value;
    }
    public PathSegment Next => next;
    public string Label => inner.Label;
}
internal class OptimizedSolver : ISolver {
    public void Solve(IPath path, List<Vector2> targets, Frame frame, int start, int end) {
        var steps = CollectDistinctCandidates(path, start, end);
        var range = path.FlattenSegments().ToArray();

        double err = double.MaxValue;
        // Best list of candidate indices found so far.
        List<int> offsets = new List<int>();
        // Each distinct candidate value is tried as a uniform step, and each try is scored by the
        // full squared error.
        foreach (var elem in steps.Select(step => MapToCandidateIndices(path, step, start, end).ToArray())) {
            for (var i = start; i <= end; i++) {
                range[i].CandidateIndex = elem[i - start];
            }

            double newErr = path.SumSquaredErrors(frame, targets, start, end);
            // A strict comparison keeps the first step found when errors tie.
            if (newErr < err) {
                err = newErr;
                // The indices are copied, because the loop overwrites the circuit's indices on the
                // next step.
                offsets = elem.ToList();
            }
        }

        // Now finally restore the best one
        for (var i = start; i <= end; i++) {
            range[i].CandidateIndex = offsets[i - start];
        }
    }
    /// <summary>
    /// Find possible distinct steps of a particular range in a circuit.
    /// </summary>
    /// <param name="path">Provided circuit</param>
    /// <param name="start">Starting peg</param>
    /// <param name="end">Ending peg</param>
    private IEnumerable<double> CollectDistinctCandidates(IPath path, int start, int end) {
        var results = new List<double>();
        var range = path.FlattenSegments().ToArray();
        for (var i = start; i <= end; i++) {
            // Duplicates are removed by exact double equality.
            foreach (var part in range[i].Candidates.Where(candidate => !results.Contains(candidate))) {
                results.Add(part);
            }
        }

        return results;
    }
    /// <summary>
    /// For a given step size, transform the pegs between start and end into the indices
    /// of the candidates nearest to the accumulated steps.
    /// </summary>
    private IEnumerable<int> MapToCandidateIndices(IPath path, double step, int start, int end) {
        List<int> indices = new List<int>();
        int i = 0;
        foreach (var circuit in path.Segments) {
            PathSegment elem = circuit;
            double sum = 0.0;
            do {
                // The peg at start + k aims at (k + 1) times the step. Sum holds the candidates
                // already chosen, so one peg's rounding is made up by the next. Example: step 0.3
                // gives targets 0.3, 0.6 and 0.9.
                double target = (i - start + 1) * step;
                double nearestDistance = double.MaxValue;
                int nearest = -1;
                for (int c = 0; c < elem.Candidates.Count; c++) {
                    double t = System.Math.Abs(sum + elem.Candidates[c] - target);
                    if (t < nearestDistance) {
                        nearestDistance = t;
                        nearest = c;
                    }
                }

                // Pegs before start still take part in the search, but their choice is neither
                // recorded nor added to sum.
                if (i >= start) {
                    indices.Add(nearest);
                    sum += elem.Candidates[nearest];
                }

                i++;
                elem = elem.Next;
            } while (elem != null && i <= end);
        }

        return indices;
    }
}
public class SolverFactory : ISolverFactory {
    public ISolver Create(SolverMode mode) {
        switch (mode) {
            case SolverMode.Optimized:
                return new OptimizedSolver();
            case SolverMode.Approximate:
                return new ApproximateSolver();
            // Any mode other than Optimized or Approximate uses the nearest-match solver.
            default:
                return new NearestSolver();
        }
    }
}
internal class NearestSolver : ISolver {
    public void Solve(IPath path, System.Collections.Generic.List<Vector2> targets, Frame frame, int start, int end) {
        var index = 0; // iteration count
        System.Collections.Generic.List<Vector2>.Enumerator enumerator = targets.GetEnumerator();
        enumerator.MoveNext();
        for (var i = 0; i < path.Segments.Count; i++) {
            if (index > end) {
                break;
            }

            PathSegment segment = path.Segments[i];
            var accumulator = new TransformAccumulator();
            accumulator.twvr(path.Transform);
            do {
                accumulator.twvr(segment.Translation);
                accumulator.twvr(segment.Rotation);
                if (index >= start) {
                    Vector3 origin = accumulator.wdlw(new Vector3());
                    var center = accumulator.wdlw(segment.CenterPoint);
                    var startAxis = accumulator.wdlw(segment.StartPoint) - accumulator.wdlw(Vector3.qbyr());
                    var endAxis = accumulator.wdlw(segment.EndPoint) - accumulator.wdlw(Vector3.qbyr());
                    double angle = PathExtensions.ComputeArcError(origin, center, startAxis, endAxis, frame, enumerator.Current);
                    int best = 0;
                    var candidates = segment.Candidates;
                    var current = segment.CandidateIndex;
                    // Candidates are compared as offsets from the current one, because the
                    // measured angle already includes the current rotation.
                    double reference = candidates[current];
                    double bestDiff = PathExtensions.AngleDifference(candidates[0] - reference, angle);
                    for (var c = 1; c < candidates.Count; c++) {
                        var diff = PathExtensions.AngleDifference(candidates[c] - reference, angle);
                        // Ties go to the lowest candidate index.
                        if (diff < bestDiff) {
                            bestDiff = diff;
                            best = c;
                        }
                    }

                    segment.CandidateIndex = best;
                    accumulator.twvr();
                    accumulator.twvr();
                    accumulator.twvr(segment.Translation);
                    accumulator.twvr(segment.Rotation);
                    enumerator.MoveNext();
                }

                index++;
                segment = segment.Next;
            } while (segment != null && index <= end);
        }
    }
}
