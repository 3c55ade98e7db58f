/// <summary>
/// Static access point to one shared instance of each fixed rule, for 3, 4, 5, 6 and 8 points only;
/// each property hands out that instance's node or weight array, which Quadrature reads by index.
/// </summary>
internal class GaussRules
{
    static public double[] Gauss3Nodes { get { return gauss3.Frequencies; } }
    static public double[] Gauss3Weights { get { return gauss3.Levels; } }

    static public double[] Gauss4Nodes { get { return gauss4.Frequencies; } }
    static public double[] Gauss4Weights { get { return gauss4.Levels; } }

    static public double[] Gauss5Nodes { get { return gauss5.Frequencies; } }
    static public double[] Gauss5Weights { get { return gauss5.Levels; } }

    static public double[] Gauss6Nodes { get { return gauss6.Frequencies; } }
    static public double[] Gauss6Weights { get { return gauss6.Levels; } }

    static public double[] Gauss8Nodes { get { return gauss8.Frequencies; } }
    static public double[] Gauss8Weights { get { return gauss8.Levels; } }
    /// <summary>
    /// Created once during type initialization, so every caller of the properties receives the same
    /// array objects.
    /// </summary>
    static private readonly GaussLegendre3 gauss3 = new GaussLegendre3();
    static private readonly GaussLegendre4 gauss4 = new GaussLegendre4();
    static private readonly GaussLegendre5 gauss5 = new GaussLegendre5();
    static private readonly GaussLegendre6 gauss6 = new GaussLegendre6();
    static private readonly GaussLegendre8 gauss8 = new GaussLegendre8();
}
