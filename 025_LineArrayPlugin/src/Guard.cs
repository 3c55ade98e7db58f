using System;

/// <summary>
/// Argument checks. The parts call the same null check under several names.
/// </summary>
public abstract class Guard
{
    protected Guard()
    {
    }

    /// <summary>
    /// Throws <see cref="ArgumentNullException"/> naming the argument when the value is null.
    /// </summary>
    public static void NotNull(object value, string name)
    {
        if (value == null)
        {
            throw new ArgumentNullException(name);
        }
    }

    public static void NotNull(object value) => NotNull(value, "value");

    public static void RequireNotNull(object value, string name) => NotNull(value, name);

    public static void RequireNotNull(object value) => NotNull(value, "value");

    public static void AssertIsNotNull(object value, string name) => NotNull(value, name);

    public static void EnsureIsNotNull(object value, string name) => NotNull(value, name);

    public static void ArgumentNotNull(object value, string name) => NotNull(value, name);
}

/// <summary>
/// The name 013 calls <see cref="Guard"/> by.
/// </summary>
public abstract class ArgumentGuard : Guard
{
}
