/*
 * Builds the composite visual for one sound source: a ChildViewContainer tied to the source's
 * owner and the projection plane. It links one child from each injected connector factory, in the
 * order the enumeration yields them.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
  class SoundSourceVisualFactory : IWireWriter<ISectionItem>
  {
    private readonly IEnumerable<IConnectorFactory> factories;
    private readonly IExtentSource plane;

    public SoundSourceVisualFactory(IExtentSource topViewProjectionPlane, IEnumerable<IConnectorFactory> soundSourceVisuFactories)
    {
      Guard.NotNull(topViewProjectionPlane, "topViewProjectionPlane");
      Guard.NotNull(soundSourceVisuFactories, "soundSourceVisuFactories");
      plane = topViewProjectionPlane;
      factories = soundSourceVisuFactories;
    }

    public ElementVisuBase Write(ISectionItem soundSource)
    {
      var visuMan = new ChildViewContainer(soundSource.Owner, plane);
      foreach (var r in factories)
      {
        visuMan.Link(r.CreateConnector(soundSource));
      }

      return visuMan;
    }
  }
}
