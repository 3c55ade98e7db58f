namespace s4fs
{
    using System;

    /// <summary>
    /// Marks a factory that memoises the results of another factory of the same interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CachingFactoryAttribute : Attribute
    {
    }
}
