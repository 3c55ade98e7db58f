/// <summary>
/// Fixed six-point rule in the layout of the smaller rules: Count is the node count, Frequencies
/// the nodes and Levels the matching weights.
/// </summary>
public class GaussLegendre6 : ISeriesData
{
    public int Count { get { return nodes.Length; } }
    public double[] Frequencies { get { return nodes; } }
    public double[] Levels { get { return weights; } }

    /// <summary>
    /// Nodes pair symmetrically about 0.5, e.g. 0.03376524 + 0.96623476 = 1.
    /// </summary>
    private static readonly double[] nodes = new double[] {  0.03376524,
                                            0.16939531,
                                            0.38069041 ,
                                            0.6193095900000001,
                                            0.83060469,
                                            0.96623476
                                            };

    /// <summary>
    /// Weights sum to about 1: 2 × (0.08566225 + 0.18038079 + 0.23395697) = 1.00000002.
    /// </summary>
    private static readonly double[] weights = new double[] {  0.08566225,
                                            0.18038079,
                                            0.23395697,
                                            0.23395697,
                                            0.18038079,
                                            0.08566225
                                            };

}
