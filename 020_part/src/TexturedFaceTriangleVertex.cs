/*
 * Stores a position index and a texture coordinate index for one corner of a textured triangle.
 */
using BRASATRA.Drawing.GUI.Interfaces;

/// <summary>
/// Textured face triangle vertex implementation.
/// </summary>
public class TexturedFaceTriangleVertex
    : ITexturedFaceTriangleVertex
{
    private readonly int positionIndex;
    private readonly int textureCoordinateIndex;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TexturedFaceTriangleVertex"/> class.
    /// </summary>
    public TexturedFaceTriangleVertex(
        int vertexPositionIndex,
        int vertexTextureCoordinateIndex)
    {
        // Both indices are kept exactly as given, with no range checks, so negative values are
        // accepted.
        positionIndex = vertexPositionIndex;
        textureCoordinateIndex = vertexTextureCoordinateIndex;
    }

    public int PositionIndex
    {
        get
        {
            return positionIndex;
        }
    }

    public int TextureCoordinateIndex
    {
        get
        {
            return textureCoordinateIndex;
        }
    }
}
