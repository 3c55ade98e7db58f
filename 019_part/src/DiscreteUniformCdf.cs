/// <summary>
/// CDF over the integers 0 to count−1: it truncates x, adds one and divides by count. For example,
/// count 4 and x 2.5 give 0.75.
/// </summary>
public class DiscreteUniformCdf : ICdf {
    private readonly int count;

    public DiscreteUniformCdf(int count) {
        this.count = count;
    }

    public double Evaluate(double x) {
        if (x < 0.0) {
            return 0.0;
        }
        if (x > (double)(count - 1)) {
            return 1.0;
        }
        return (double)((int)x + 1) / (double)count;
    }
}
