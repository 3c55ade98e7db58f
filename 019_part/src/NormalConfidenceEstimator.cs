/*
 * Estimates a sample mean with a symmetric normal-approximation error margin at a confidence level
 * fixed at construction. The constructor turns the confidence into a two-sided z-score once.
 * Estimate then makes one pass for the mean and a second pass for the unbiased variance, and
 * MeanInterval carries the result.
 */
using System;
using System.Collections.Generic;

public class NormalConfidenceEstimator : IMeanEstimator {
    private readonly double zScore;

    public NormalConfidenceEstimator(double confidence) {
        double alpha = 1.0 - confidence;
        // Takes the 1 − α/2 quantile of the standard normal; confidence 0.95 gives the 0.975
        // quantile, z ≈ 1.96.
        zScore = MathNet.Numerics.Distributions.Normal.InvCDF(0.0, 1.0, 1.0 - 0.5 * alpha);
    }

    /// <summary>
    /// Samples are enumerated twice, so the sequence must yield the same values on each pass. One
    /// sample makes the variance 0/0, which is NaN, and no samples make the mean NaN too.
    /// </summary>
    public MeanInterval Estimate(IEnumerable<double> samples) {
        double sum = 0.0;
        int count = 0;
        foreach (double sample in samples) {
            count++;
            sum += sample;
        }
        double mean = sum / (double)count;
        double squaredDeviations = 0.0;
        foreach (double sample in samples) {
            double deviation = sample - mean;
            squaredDeviations += deviation * deviation;
        }
        double variance = squaredDeviations / (double)(count - 1);
        // The margin is z times the standard error. For example, variance 4, 16 samples and z 1.96
        // give 1.96 × 0.5 = 0.98.
        double errorMargin = zScore * Math.Sqrt(variance / (double)count);
        return new MeanInterval(sum / (double)count, errorMargin);
    }

    /// <summary>
    /// Immutable result holding the mean and the error margin computed by Estimate.
    /// </summary>
    public class MeanInterval {
        private readonly double mean;
        private readonly double errorMargin;

        public MeanInterval(double mean, double errorMargin) {
            this.mean = mean;
            this.errorMargin = errorMargin;
        }

        public double Mean {
            get {
                return mean;
            }
        }

        public double ErrorMargin {
            get {
                return errorMargin;
            }
        }
    }
}
