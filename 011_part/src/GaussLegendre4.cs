/// <summary>
/// Fixed four-point rule in the same layout as the three-point one, with nodes given as fractions
/// of an interval's width.
/// </summary>
public class GaussLegendre4 : ISeriesData
{
    public int Count { get { return nodes.Length; } }
    public double[] Frequencies { get { return nodes; } }
    public double[] Levels { get { return weights; } }

    private static readonly double[] nodes = new double[] {  0.06943184,
                                            0.33000948,
                                            0.66999052,
                                            0.93056816
                                            };
    /// <summary>
    /// Weights are symmetric and sum to 1: 2 × (0.17392742 + 0.32607258) = 1; the nodes likewise
    /// pair to 1, e.g. 0.06943184 + 0.93056816.
    /// </summary>
    private static readonly double[] weights = new double[] {  0.17392742,
                                            0.32607258,
                                            0.32607258,
                                            0.17392742
                                            };
}
