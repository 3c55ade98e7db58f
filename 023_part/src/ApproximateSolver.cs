using System.Collections.Generic;
using System.Linq;
using Vector2 = Point2D;

/// <summary>
/// Climbs from the smallest candidates: each pass steps every peg from start to end to its next
/// candidate (SnapSegmentIndices) and keeps the step only when the squared error falls, until a
/// pass keeps none.
/// </summary>
internal class ApproximateSolver : ISolver {
    public void Solve(IPath path, List<Vector2> targets, Frame frame, int start, int end) {
        var pegs = path.FlattenSegments().ToArray();
        for (var i = start; i <= end && i < pegs.Length; i++) {
            pegs[i].CandidateIndex = 0;
        }

        double err = path.SumSquaredErrors(frame, targets, start, end);
        var improved = true;
        while (improved) {
            improved = false;
            for (var column = start; column <= end; column++) {
                int[] saved = pegs.Select(peg => peg.CandidateIndex).ToArray();
                if (!path.SnapSegmentIndices(column)) {
                    continue;
                }

                double newErr = path.SumSquaredErrors(frame, targets, start, end);
                if (newErr < err) {
                    err = newErr;
                    improved = true;
                } else {
                    for (var k = 0; k < pegs.Length; k++) {
                        pegs[k].CandidateIndex = saved[k];
                    }
                }
            }
        }
    }
}
