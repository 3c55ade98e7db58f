/// <summary>
/// Creates a confidence interval from a count of successes and trials.
/// </summary>
public interface IBinomialIntervalFactory {
    IConfidenceInterval CreateInterval(int successes, int trials);
}
