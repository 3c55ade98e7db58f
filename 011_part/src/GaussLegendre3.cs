/// <summary>
/// Fixed three-point rule: nodes are fractions of an interval's width, and weights summing to 1
/// turn the weighted samples into a mean.
/// </summary>
public class GaussLegendre3 : ISeriesData
{
    public int Count { get { return nodes.Length; } }
    /// <summary>
    /// Both properties return the shared static arrays themselves, so a write through them changes
    /// the rule for every user.
    /// </summary>
    public double[] Frequencies { get { return nodes; } }
    public double[] Levels { get { return weights; } }

    private static readonly double[] nodes = new double[] {  0.11270166,
                                              0.5,
                                              0.88729834 
                                            };

    private static readonly double[] weights = new double[] {  0.2777777777777778,
                                              0.4444444444444444,
                                              0.2777777777777778 
                                            };
}
