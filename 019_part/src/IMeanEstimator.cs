/*
 * Reduces a sequence of samples to a mean and error margin.
 */
using System.Collections.Generic;

public interface IMeanEstimator {
    NormalConfidenceEstimator.MeanInterval Estimate(IEnumerable<double> samples);
}
