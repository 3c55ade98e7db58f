/// <summary>How much an incompatibility weighs for a kind of system (line array, loudspeaker, cluster).</summary>
public enum Severity2
{
    Low,
    Medium,
    Critical,
}
