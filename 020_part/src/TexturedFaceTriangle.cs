/*
 * Holds exactly three textured triangle vertices, copied from the given sequence and exposed
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Drawing.GUI.Interfaces;

/// <summary>
/// Textured face triangle implementation.
/// </summary>
public class TexturedFaceTriangle
    : ITexturedFaceTriangle
{
    private readonly IEnumerable<ITexturedFaceTriangleVertex> vertices;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TexturedFaceTriangle"/> class.
    /// </summary>
    public TexturedFaceTriangle(
        IEnumerable<ITexturedFaceTriangleVertex> triangleVertices)
    {
        Guard.NotNull(triangleVertices, "vertices");

        // Count() walks the whole sequence, and any length other than 3 throws ArgumentException.
        if (triangleVertices.Count() != 3)
        {
            throw new ArgumentException(
                "The triangle needs three points");
        }
        // Copying into a new list detaches the triangle from the caller's sequence, so later
        // changes to that sequence do not alter the stored vertices.
        vertices = new List<ITexturedFaceTriangleVertex>(triangleVertices);
    }

    public IEnumerable<ITexturedFaceTriangleVertex> Vertices
    {
        get
        {
            return vertices;
        }
    }
}
