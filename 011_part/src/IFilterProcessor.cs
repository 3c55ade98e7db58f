/// <summary>
/// Extends IFilterResponse with operations on sample buffers. One takes short samples into a double
/// output, one maps an input array to an output array, and the rest work on double arrays given as
/// arguments, either in place or into result and out arrays.
/// </summary>
public interface ISampleFilterProcessor : IFilterResponse
{
    void ProcessSamples(short[] samples, double[] output);
    void ApplyFilter(double[] input, double[] output);
    void ScaleOutput(double factor, double[] values);
    void ClampValues(double[] values);
    void SquareValues(double[] values);
    void AbsoluteValues(double[] values);
    void InvertValues(double[] values);
    void AddValues(double[] source, double[] target);
    void SubtractValues(double[] source, double[] target);
    void MultiplyAccumulate(double[] first, double[] second, double[] third, double[] result);
    void SplitOutputs(double[] input, double[] reference, out double[] first, out double[] second);
    void AccumulateTerms(double[] first, double[] second, double[] third, double[] result);
}
