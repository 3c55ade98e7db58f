/// <summary>
/// Maps a double array to another double array through Transform.
/// </summary>
public interface IVectorTransform
{
    double[] Transform(double[] values);
}
