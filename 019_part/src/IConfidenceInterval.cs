/// <summary>
/// Point estimate with lower and upper bounds at a requested confidence.
/// </summary>
public interface IConfidenceInterval {
    double PointEstimate {
        get;
    }

    double LowerBound(double confidence);

    double UpperBound(double confidence);
}
