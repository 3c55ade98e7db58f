/// <summary>
/// Maps one double to another through Evaluate.
/// </summary>
public interface IScalarFunction
{
    double Evaluate(double value);
}
