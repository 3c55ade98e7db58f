/*
 * Wraps exactly three triangle vertices and exposes them read-only.
 */
using System;
using System.Collections.Generic;
using BRASATRA.Drawing.GUI.Interfaces;

/// <summary>
/// Polyface triangle implementation.
/// </summary>
public class PolyfaceTriangle
    : IPolyfaceTriangle
{
    private readonly IReadOnlyList<IPolyfaceTriangleVertex> vertices;

    public PolyfaceTriangle(IReadOnlyList<IPolyfaceTriangleVertex> triangleVertices)
    {
        // Any other count throws ArgumentException, and a null list fails earlier when Count is
        // accessed. The accepted list is kept by reference.
        if (triangleVertices.Count != 3)
        {
            throw new ArgumentException(
                "The triangle needs three points.");
        }
        vertices = triangleVertices;
    }

    public IReadOnlyList<IPolyfaceTriangleVertex> Vertices
    {
        get
        {
            return vertices;
        }
    }
}
