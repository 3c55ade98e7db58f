/// <summary>
/// Read-only series exposing a count plus frequency and level arrays.
/// </summary>
public interface ISeriesData
{
    int Count { get; }
    double[] Frequencies { get; }
    double[] Levels { get; }
}
