/*
 * Builds a natural cubic spline through strictly ascending sample points and evaluates it anywhere
 * between the first and last x. The constructor copies and validates the inputs, then
 * ComputeCoefficients solves a tridiagonal system once to get the per-segment coefficients.
 * Interpolate finds the segment by binary search and evaluates that segment's cubic in the offset
 * from its left knot. Nothing changes after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Matrix = RealMatrix;
using Vector = RealVector;
using LinearSolver = RealLuSolver;

public class CubicSplineInterpolator {
    /// <summary>
    /// Kept as a List so Interpolate can call BinarySearch, which relies on the ascending order the
    /// constructor enforces.
    /// </summary>
    private readonly List<double> xs;

    private readonly double[] ys;

    /// <summary>
    /// Per-segment coefficients b, c and d of y = ys[i] + b·t + c·t² + d·t³, where t = x − xs[i].
    /// </summary>
    private double[] linearCoefficients;

    /// <summary>
    /// Has one entry per knot rather than per segment, because each cubic and linear coefficient
    /// uses the values at both ends of its segment. Both end entries stay zero, which gives the
    /// natural boundary condition.
    /// </summary>
    private double[] quadraticCoefficients;

    private double[] cubicCoefficients;

    public CubicSplineInterpolator(IEnumerable<double> xValues, IEnumerable<double> yValues) {
        Guard.NotNull(xValues, "xValues");
        Guard.NotNull(yValues, "yValues");
        xs = new List<double>(xValues);
        ys = yValues.ToArray();
        if (xs.Count != ys.Length) {
            throw new ArgumentException("Length of x-value and y-value arrays must match.");
        }
        // Strict order keeps every spacing positive, since the coefficient formulas divide by it,
        // and gives BinarySearch a single well-defined segment for each x.
        for (int i = 1; i < xs.Count; i++) {
            if (xs[i] <= xs[i - 1])
                throw new ArgumentException("X values must be in strictly ascending order.");
        }
        this.ComputeCoefficients();
    }

    public double Interpolate(double x) {
        if (x < xs[0] || x > xs[xs.Count - 1]) {
            throw new ArgumentException("X value out of range.");
        }
        // A miss returns the complement of the insertion index, and subtracting one gives the
        // segment's left knot. For example, xs {0,1,2} and x 1.5 give ~2, then 2, then segment 1.
        int num = xs.BinarySearch(x);
        if (num < 0) {
            num = ~num;
            num--;
        }
        // An exact hit on the last knot has no segment to its right, so the last segment is used
        // instead. In that example, x 2 gives index 2, then 1.
        if (num == xs.Count - 1) {
            num--;
        }
        return EvaluatePolynomial(x - xs[num], ys[num], linearCoefficients[num], quadraticCoefficients[num], cubicCoefficients[num]);
    }

    private static double EvaluatePolynomial(double offset, double constant, double linear, double quadratic, double cubic) {
        return constant + linear * offset + quadratic * offset * offset + cubic * offset * offset * offset;
    }

    private void ComputeCoefficients() {
        double[] spacing = new double[xs.Count - 1];
        for (int i = 0; i < xs.Count - 1; i++) {
            spacing[i] = xs[i + 1] - xs[i];
        }
        // Rows cover interior knots only, j from 1 to Count−2. The end quadratic coefficients are
        // zero, so their terms drop out and the matrix stays tridiagonal.
        Matrix matrix = new Matrix(xs.Count - 2, xs.Count - 2);
        Vector rightHandSide = new Vector(xs.Count - 2);
        for (int j = 1; j < xs.Count - 1; j++) {
            if (j > 1) {
                matrix[j - 1, j - 2] = spacing[j - 1];
            }
            matrix[j - 1, j - 1] = 2.0 * (spacing[j - 1] + spacing[j]);
            if (j < xs.Count - 2) {
                matrix[j - 1, j] = spacing[j];
            }
            // Right side of h[j−1]·c[j−1] + 2(h[j−1]+h[j])·c[j] + h[j]·c[j+1] = 3(right slope −
            // left slope), obtained by matching first derivatives at knot j.
            rightHandSide[j - 1] = 3.0 * ((ys[j + 1] - ys[j]) / spacing[j] - (ys[j] - ys[j - 1]) / spacing[j - 1]);
        }
        Vector solution = new LinearSolver(matrix).Solve(rightHandSide);
        // Solution values fill indices 1 to Count−2; indices 0 and Count−1 keep their default
        // zero.
        quadraticCoefficients = new double[xs.Count];
        for (int k = 1; k < xs.Count - 1; k++) {
            quadraticCoefficients[k] = solution[k - 1];
        }
        cubicCoefficients = new double[xs.Count - 1];
        linearCoefficients = new double[xs.Count - 1];
        // d comes from the change in c across the segment, and b from the secant slope corrected
        // by c, so each cubic passes through both of its knots.
        for (int l = 0; l < xs.Count - 1; l++) {
            cubicCoefficients[l] = (quadraticCoefficients[l + 1] - quadraticCoefficients[l]) / (3.0 * spacing[l]);
            linearCoefficients[l] = (ys[l + 1] - ys[l]) / spacing[l] - (2.0 * quadraticCoefficients[l] + quadraticCoefficients[l + 1]) * spacing[l] / 3.0;
        }
    }
}
