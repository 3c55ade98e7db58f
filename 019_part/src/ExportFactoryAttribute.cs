using System;

/// <summary>
/// Marks a factory class to be exported to the composition container.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class ExportFactoryAttribute : Attribute
{
}
