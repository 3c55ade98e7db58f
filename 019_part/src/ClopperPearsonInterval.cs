/// <summary>
/// Exact binomial confidence interval for a success proportion, with bounds taken as
/// beta-distribution quantiles through MathNet. Confidence 0.95 gives the 0.025 quantile of Beta(s,
/// n−s+1) as the lower bound and the 0.975 quantile of Beta(s+1, n−s) as the upper. Zero successes
/// pin the lower bound to 0 and all successes pin the upper bound to 1, which also keeps a zero
/// shape parameter out of the beta calls. The point estimate is successes/trials, so zero trials
/// gives NaN or infinity.
/// </summary>
public class ClopperPearsonInterval : IConfidenceInterval {
    private readonly int successes;
    private readonly int trials;
    private readonly double proportion;

    public ClopperPearsonInterval(int successes, int trials) {
        this.trials = trials;
        this.successes = successes;
        proportion = (double)successes / (double)trials;
    }

    public double PointEstimate {
        get {
            return proportion;
        }
    }

    public double LowerBound(double confidence) {
        if (successes == 0) {
            return 0.0;
        }
        return MathNet.Numerics.Distributions.Beta.InvCDF((double)successes, (double)(trials - successes + 1), 0.5 * (1.0 - confidence));
    }

    public double UpperBound(double confidence) {
        if (successes == trials) {
            return 1.0;
        }
        return MathNet.Numerics.Distributions.Beta.InvCDF((double)(successes + 1), (double)(trials - successes), 0.5 + 0.5 * confidence);
    }
}
