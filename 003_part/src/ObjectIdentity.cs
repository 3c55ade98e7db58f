using System;
using System.Threading;

/// <summary>
/// Identity of a live object, unique within the running program. Saving uses it to write an
/// object that is reachable twice only once.
/// </summary>
public class ObjectIdentity : IEquatable<ObjectIdentity>
{
    private static long _last;
    private readonly long _value;

    public ObjectIdentity()
    {
        _value = Interlocked.Increment(ref _last);
    }

    public long Value
    {
        get { return _value; }
    }

    public static explicit operator long(ObjectIdentity id)
    {
        return id._value;
    }

    public bool Equals(ObjectIdentity other)
    {
        return !ReferenceEquals(other, null) && other._value == _value;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ObjectIdentity);
    }

    public override int GetHashCode()
    {
        return _value.GetHashCode();
    }

    public override string ToString()
    {
        return _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    // The line-array views call an identity FrameInfo: Create() (vuqk() where 026 and 018 call it)
    // makes a new one, and its number serves as an unsigned key (Id or gyap, or the identity
    // itself where a ulong is asked).
    public static ObjectIdentity Create()
    {
        return new ObjectIdentity();
    }

    public static ObjectIdentity vuqk()
    {
        return Create();
    }

    public ulong Id
    {
        get { return (ulong)_value; }
    }

    public ulong gyap
    {
        get { return Id; }
    }

    public static implicit operator ulong(ObjectIdentity id)
    {
        return (ulong)id._value;
    }
}
