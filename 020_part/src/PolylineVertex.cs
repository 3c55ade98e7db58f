/*
 * Pairs a position with a color for one polyline vertex; both are set in the constructor and never
 * change.
 */
using System.Drawing;
using BRASATRA.Drawing.GUI.Interfaces;

/// <summary>
/// Read only polyline vertex.
/// </summary>
public class PolylineVertex
    : IPolylineVertex
{
    private readonly ColorVector position;
    private readonly Color color;

    public PolylineVertex(
        ColorVector vertexPosition,
        Color vertexColor)
    {
        position = vertexPosition;
        color = vertexColor;
    }

    public ColorVector Position
    {
        get
        {
            return position;
        }
    }

    public Color Color
    {
        get
        {
            return color;
        }
    }
}
