/// <summary>
/// Exported factory returning a normal-approximation mean estimator for each confidence level.
/// </summary>
[ExportFactory]
public class NormalEstimatorFactory : IEstimatorFactory {
    public IMeanEstimator CreateEstimator(double confidence) {
        return new NormalConfidenceEstimator(confidence);
    }
}
