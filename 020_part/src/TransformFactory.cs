/*
 * Hands out a new PerspectiveTransform on every call; that transform keeps no state between
 * conversions.
 */
using System.ComponentModel.Composition;

/// <summary>
/// Factory that creates perspective transforms.
/// </summary>
[Export]
public class TransformFactory
    : IConverterProvider
{
    /// <inheritdoc />
    public IColorConverter CreateConverter()
    {
        return new PerspectiveTransform();
    }
}
