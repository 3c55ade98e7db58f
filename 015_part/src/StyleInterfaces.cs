using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// A colour style: its plain colour and the colour it takes in each highlight state. Size is the
/// style's id, as the ids that IThemeFactory.InvalidatedIds reports.
/// </summary>
public interface IStyle
{
    long Size { get; }
    Color Color { get; }
    IStateColorMap ColorMap { get; }
}

/// <summary>
/// A gradient style: the plain gradient and the gradient of each highlight state.
/// </summary>
public interface IGradientStyle
{
    long Size { get; }
    IColorSampler Gradient { get; }
    IPositionalColor HighlightGradient { get; }
}

/// <summary>
/// An image style: the plain image and the image of each highlight state.
/// </summary>
public interface IImageStyle
{
    long Size { get; }
    Image Image { get; }
    IStateImageMap ImageMap { get; }
}

/// <summary>
/// Hands out the styles of a theme by name, and tells when they change.
/// </summary>
public interface IThemeFactory
{
    event Action Invalidated;
    event Action<List<long>> InvalidatedIds;
    IStyle GetColorStyle(string nm);
    IGradientStyle GetGradientStyle(string nm);
    IImageStyle GetImageStyle(string nm);
}
