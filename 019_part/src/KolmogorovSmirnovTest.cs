/*
 * Runs a one-sample Kolmogorov–Smirnov goodness-of-fit test of samples against any ICdf. Passes
 * sorts the samples and measures the largest gap between the empirical CDF and the model CDF on
 * both sides of each step. It then compares that gap with an asymptotic critical value fixed in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class KolmogorovSmirnovTest {
    private readonly ICdf cdf;
    private readonly double criticalCoefficient;

    public KolmogorovSmirnovTest(ICdf cdf, double significance) {
        // sqrt(−ln(α/2)/2) is the asymptotic two-sided coefficient. For example, α 0.05 gives
        // sqrt(1.844) ≈ 1.358, and with 100 samples a gap of up to about 0.136 passes.
        criticalCoefficient = Math.Sqrt(-0.5 * Math.Log(0.5 * significance));
        this.cdf = cdf;
    }

    public bool Passes(IEnumerable<double> samples) {
        List<double> sorted = samples.ToList();
        sorted.Sort();
        int count = sorted.Count();
        double maxDistance = 0.0;
        for (int i = 0; i < sorted.Count; i++) {
            double value = sorted[i];
            // Sentinels one unit outside the data make the first value always start a step and the
            // last value always end one.
            double previous = (i == 0) ? (sorted[0] - 1.0) : sorted[i - 1];
            double next = (i + 1 == sorted.Count) ? (sorted[i] + 1.0) : sorted[i + 1];
            // Within a run of equal values, only the first checks the left limit against i/n and
            // only the last checks the value itself against (i+1)/n, so ties form one jump.
            if (value > previous) {
                double below = JustBelow(value);
                double lowerStep = (double)i / (double)count;
                double lowerDistance = Math.Abs(cdf.Evaluate(below) - lowerStep);
                maxDistance = Math.Max(maxDistance, lowerDistance);
            }
            if (value < next) {
                double upperStep = (double)(i + 1) / (double)count;
                double upperDistance = Math.Abs(cdf.Evaluate(value) - upperStep);
                maxDistance = Math.Max(maxDistance, upperDistance);
            }
        }
        // With no samples, count is zero, the threshold becomes infinite and the test passes.
        double threshold = criticalCoefficient / Math.Sqrt(count);
        return maxDistance <= threshold;
    }

    /// <summary>
    /// Steps slightly left of value, by a relative 1e−10 or at least the smallest positive double,
    /// so a discrete CDF is read before its jump.
    /// </summary>
    private double JustBelow(double value) {
        double x = Math.Abs(value) / 1E+10;
        return value - Math.Max(x, double.Epsilon);
    }
}
