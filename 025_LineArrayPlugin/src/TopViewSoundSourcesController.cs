/*
 * Sets up the top-view chart. It enables zoom and pan, builds one visual for all sound sources
 * from the port factory and projection plane, and makes that visual the container's only item. The
 * viewport range follows the host shape's position. Signal returns the container's view.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
  class TopViewSoundSourcesController : ISignalHolder
  {
    private readonly IPositionHolder positionHolder;
    private readonly ElementVisu visual;
    private readonly IChartContainer container;

    public TopViewSoundSourcesController(IHasShape topViewController, IItemCollection2<ISectionItem> soundSources, IPortFactory allSoundSourcesVisuFactory, IChartContainer topViewVisualizer, IEndpointProvider projectionPlaneFactory)
    {
      Guard.NotNull(topViewController,"topViewController");
      Guard.NotNull(soundSources,"soundSources");
      Guard.NotNull(allSoundSourcesVisuFactory,"allSoundSourcesVisuFactory");
      Guard.NotNull(topViewVisualizer,"topViewVisualizer");
      Guard.NotNull(projectionPlaneFactory,"projectionPlaneFactory");
      this.positionHolder = topViewController.Shape;
      // No sync happens at construction. The viewport takes the position range only after the
      // first Changed event.
      positionHolder.Position.Changed += OnPositionChanged;
      container = topViewVisualizer;
      this.container.ZoomEnabled = true;
      this.container.PanEnabled = true;
      container.Kind = AxisKind.Default;
      // The plane is taken from the provider once, here, and the resulting visual is kept as
      // Output.
      visual = allSoundSourcesVisuFactory.CreatePort(soundSources, projectionPlaneFactory.Endpoint);
      container.SetItems(new List<ElementVisu> { visual });
    }

    public object Signal => container.GetView();

    public IChartContainer Input => container;

    public ElementVisu Output => visual;

    private void OnPositionChanged()
    {
      // Copies the current Minimum and Maximum into the chart viewport on each position change.
      container.Viewport.SetRange(positionHolder.Position.Minimum, positionHolder.Position.Maximum);
    }
  }
}
