/// <summary>
/// Exported factory that builds an exact beta-quantile binomial interval for each successes/trials
/// pair.
/// </summary>
[ExportFactory]
public class BinomialIntervalFactory : IBinomialIntervalFactory {
    public IConfidenceInterval CreateInterval(int successes, int trials) {
        return new ClopperPearsonInterval(successes, trials);
    }
}
