/*
 * Bundles one triangle corner's position index, normal, and front and back Phong colors, all fixed
 * at construction.
 */
using BRASATRA.Drawing.GUI.Interfaces;

/// <summary>
/// Polyface triangle vertex implementation.
/// </summary>
public class PolyfaceTriangleVertex
    : IPolyfaceTriangleVertex
{
    private readonly int positionIndex;
    private readonly ColorVector normal;
    private readonly IPhongColor frontColor;
    private readonly IPhongColor backColor;

    public PolyfaceTriangleVertex(
        int vertexPositionIndex,
        ColorVector vertexNormal,
        IPhongColor vertexFrontColor,
        IPhongColor vertexBackColor)
    {
        // Values are stored exactly as given: the index is not range-checked and nothing is tested
        // for null, so negative indices or missing colors are accepted.
        positionIndex = vertexPositionIndex;
        normal = vertexNormal;
        frontColor = vertexFrontColor;
        backColor = vertexBackColor;
    }

    public int PositionIndex
    {
        get
        {
            return positionIndex;
        }
    }

    public ColorVector Normal
    {
        get
        {
            return normal;
        }
    }

    public IPhongColor FrontColor
    {
        get
        {
            return frontColor;
        }
    }

    public IPhongColor BackColor
    {
        get
        {
            return backColor;
        }
    }
}
