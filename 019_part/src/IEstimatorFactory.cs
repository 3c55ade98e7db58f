/// <summary>
/// Creates a mean estimator for a given confidence level.
/// </summary>
public interface IEstimatorFactory {
    IMeanEstimator CreateEstimator(double confidence);
}
