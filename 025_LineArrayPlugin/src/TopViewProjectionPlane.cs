/*
 * Holds a fixed projection for the top view, built once in the constructor. It has its origin at
 * (0,0,0), axes along X and Y, and a screen transform positioned at (0,0,-1).
 */
using System;

namespace LineArrayPlugin
{
  class TopViewProjectionPlane : IExtentSource
  {
    private ProjectionTransform extent;

    public TopViewProjectionPlane()
    {
      Extent = new ProjectionTransform(new ScreenTransform(new IPosition(0, 0, -1), 0), new IPosition(0, 0, 0),
                                        new IPosition(1, 0, 0),
                                        new IPosition(0, 1, 0));
    }

    public ProjectionTransform Extent { get => extent; private set => extent = value; }

    public event Action Resized;
  }
}
