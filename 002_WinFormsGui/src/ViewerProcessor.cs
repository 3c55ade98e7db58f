using ModelSettings = ChartFrame;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Represent the renderer of the viewer
/// </summary>
public interface IRenderer
{
    /// <summary>
    /// Draw the given list of visual objects
    /// </summary>
    /// <param name="visibleSceneElements"></param>
    /// <param name="graphics"></param>
    /// <param name="info"></param>
    void Draw(ICollection<NodeSource> visibleSceneElements, Graphics graphics,
        ModelSettings info);
}

/// <summary>
/// Represent the renderer factory
/// </summary>
public interface IRendererFactory
{
    /// <summary>
    /// create a renderer
    /// </summary>
    /// <returns></returns>
    IRenderer CreateRenderer();
}
