/*
 * Computes the cosine of the angle between two series after subtracting each series' mean, which
 * is their Pearson correlation. A lazy element-wise product is summed three times: once for each
 * norm and once for the cross term.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CosineSimilarity {
    public double Compute(double[] xValues, double[] yValues) {
        double xSum = xValues.Sum();
        double ySum = yValues.Sum();
        double xMean = xSum / xValues.Length;
        double yMean = ySum / xValues.Length;
        // Centering makes the result ignore constant offsets. A constant series has zero norm and
        // a zero cross term, so the final division gives NaN.
        double[] xCentered = (from value in xValues select value - xMean).ToArray();
        double[] yCentered = (from value in yValues select value - yMean).ToArray();
        double xNorm = Math.Sqrt(ElementwiseProduct(xCentered, xCentered).Sum());
        double yNorm = Math.Sqrt(ElementwiseProduct(yCentered, yCentered).Sum());
        return ElementwiseProduct(xCentered, yCentered).Sum() / (xNorm * yNorm);
    }

    /// <summary>
    /// Pairs elements by index up to the first array's length, so the second array must be at least
    /// as long.
    /// </summary>
    private IEnumerable<double> ElementwiseProduct(double[] first, double[] second) {
        for (int index = 0; index < first.Length; index++) {
            yield return first[index] * second[index];
        }
    }
}
