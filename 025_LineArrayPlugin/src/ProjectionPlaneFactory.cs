using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
  /// <summary>
  /// Very basic model for the whole horizontal plane of the (2-D-)TopView
  /// </summary>
  [Export]
  class ProjectionPlaneFactory : IEndpointProvider
  {
    private IExtentSource plane;
    public IExtentSource Endpoint
    {
      get
      {
        // Created on first read and then reused, so every caller of Endpoint gets the same plane
        // instance.
        if (plane == null)
        {
          plane = new TopViewProjectionPlane();
        }
        return plane;
      }
    }
  }
}
