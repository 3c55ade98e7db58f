using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The handles of a component taken from its definition's frames when it is made: each frame
    /// edge, a segment from start to end. A later change of the frames makes a new collection.
    /// </summary>
    internal class FrameCollection
    {
        public FrameCollection(IEnumerable<ISurface> frames)
        {
            Surfaces = frames.ToList();
        }

        public ICollection<ISurface> Surfaces { get; }
    }
}
