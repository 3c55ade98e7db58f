/// <summary>
/// Cumulative distribution function evaluated at a single real value.
/// </summary>
public interface ICdf {
    double Evaluate(double x);
}
