/*
 * Stores a polyline's vertices, relative thickness, id and layer id, all supplied at construction
 * and exposed through read-only properties.
 */
using System;
using System.Collections.Generic;
using BRASATRA.Drawing.GUI.Interfaces;

/// <summary>
/// Read only polyline implementation.
/// </summary>
public class Polyline3D
    : IPolyline, ILayered
{
    private readonly IEnumerable<IPolylineVertex> vertices;
    private readonly double relativeThickness;
    private readonly ulong id;
    private readonly int layerId;

    public Polyline3D(
        double thickness,
        IEnumerable<IPolylineVertex> polylineVertices,
        ulong polylineId,
        int polylineLayerId)
    {
        relativeThickness = thickness;
        // The sequence is kept as given, so a lazily evaluated enumerable runs again every time
        // Vertices is enumerated.
        vertices = polylineVertices;
        id = polylineId;
        layerId = polylineLayerId;
    }

    public IEnumerable<IPolylineVertex> Vertices
    {
        get
        {
            return vertices;
        }
    }

    public double RelativeThickness
    {
        get
        {
            return relativeThickness;
        }
    }

    public ulong Id
    {
        get
        {
            return id;
        }
    }

    public int LayerId
    {
        get
        {
            return layerId;
        }
    }

    public event Action LayerIdChanged;

    public event Action Changed;
}
