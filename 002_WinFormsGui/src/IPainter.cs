using System.Drawing;

/// <summary>
/// Paints the content of the drawing control
/// </summary>
internal interface IPainter
{
    /// <summary>
    /// Paint on the given graphics
    /// </summary>
    /// <param name="graphics"></param>
    void Paint(Graphics graphics);
}
