using System.Threading;

/// <summary>
/// Identity of an object: each new ObjectId differs from every other, and equality is identity.
/// 026 calls it ItemKey (vuqk makes a new one).
/// </summary>
public class ObjectId
{
    private static int last;
    private readonly int number = Interlocked.Increment(ref last);

    public static ObjectId vuqk() => new ObjectId();

    public override string ToString() => "#" + number;
}
