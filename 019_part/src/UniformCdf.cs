/// <summary>
/// CDF of a continuous uniform distribution on [lower, upper], rising linearly through the
/// precomputed reciprocal width. For example, lower 2, upper 6 and x 3 give 0.25.
/// </summary>
public class UniformCdf : ICdf {
    private readonly double lower;
    private readonly double upper;
    private readonly double inverseWidth;

    public UniformCdf(double lower, double upper) {
        this.lower = lower;
        this.upper = upper;
        inverseWidth = 1.0 / (upper - lower);
    }

    public double Evaluate(double x) {
        if (x < lower) {
            return 0.0;
        }
        if (x > upper) {
            return 1.0;
        }
        return (x - lower) * inverseWidth;
    }
}
