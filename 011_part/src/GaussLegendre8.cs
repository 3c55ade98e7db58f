/// <summary>
/// Fixed eight-point rule, stored with more digits than the smaller rules; nodes are fractions of
/// an interval's width, and Levels gives the weight for the node at the same index.
/// </summary>
public class GaussLegendre8 : ISeriesData
{
    public int Count { get { return nodes.Length; } }
    public double[] Frequencies { get { return nodes; } }
    public double[] Levels { get { return weights; } }

    /// <summary>
    /// Nodes pair symmetrically about 0.5, node k with node 7 - k, e.g. 0.019855071751232023 +
    /// 0.980144928248768 ≈ 1.
    /// </summary>
    private static readonly double[] nodes = new double[] {  0.019855071751232023,
                                            0.10166676129318652,
                                            0.2372337950418355,
                                            0.408282678752175,
                                            0.5917173212478251,
                                            0.7627662049581645,
                                            0.8983332387068135,
                                            0.980144928248768,
                                            };
    /// <summary>
    /// The four distinct weights sum to about 0.5, so all eight sum to about 1 and the weighted
    /// mean of a constant is that constant.
    /// </summary>
    private static readonly double[] weights = new double[]{  0.050614268145188,
                                            0.111190517226687,
                                            0.1568533229389435,
                                            0.181341891689181,
                                            0.181341891689181,
                                            0.1568533229389435,
                                            0.111190517226687,
                                            0.050614268145188,
                                            };
}
