/// <summary>
/// Fixed five-point rule with nodes given as fractions of an interval's width.
/// </summary>
public class GaussLegendre5 : ISeriesData
{
    public int Count { get { return nodes.Length; } }
    public double[] Frequencies { get { return nodes; } }
    public double[] Levels { get { return weights; } }

    /// <summary>
    /// Nodes are symmetric about the middle node 0.5; each outer pair sums to 1, such as 0.04691008
    /// + 0.95308992.
    /// </summary>
    private static readonly double[] nodes = new double[] {  0.04691008,
                                            0.23076534,
                                            0.5,
                                            0.76923466,
                                            0.95308992
                                            };
    /// <summary>
    /// Weights sum to 1: 2 × (0.11846344 + 0.23931434) + 0.28444444 = 1.
    /// </summary>
    private static readonly double[] weights = new double[] {  0.11846344,
                                            0.23931434,
                                            0.28444444,
                                            0.23931434,
                                            0.11846344
                                            };
}
