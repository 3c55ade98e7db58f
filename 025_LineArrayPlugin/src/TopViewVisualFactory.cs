/*
 * Wraps the sound source collection in a VisuCollection. Its visual for each item comes from a
 * SoundSourceVisualFactory, so every source gets one child from each sub factory, drawn on the
 * given plane.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
  [Export]
  class TopViewVisualFactory : IPortFactory
  {
    private readonly IEnumerable<IConnectorFactory> subFactories;

    public TopViewVisualFactory(IEnumerable<IConnectorFactory> subVisuFactories)
    {
      Guard.NotNull(subVisuFactories, "subVisuFactories");
      subFactories = subVisuFactories;
    }

    public ElementVisu CreatePort(IItemCollection2<ISectionItem> soundSources, IExtentSource plane)
    {
      // A new SoundSourceVisualFactory is made for each call, bound to that call's plane and
      // sharing the stored sub factories.
      return new VisuCollection<ISectionItem>(soundSources, new SoundSourceVisualFactory(plane, this.subFactories));
    }
  }
}
