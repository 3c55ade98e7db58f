/*
 * Creates a new SoundSourceGroupView over the given sink on each call; the view subscribes to the
 * sink and builds its entries before it is returned.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// Creates <see cref="SoundSourceGroupView"/> instances.
    /// </summary>
    [Export]
    internal class SoundSourceViewFactory2 : IValueHolderFactory
    {
        /// <inheritdoc/>
        public IValueHolder2 Create(IPathSink sink)
        {
            return new SoundSourceGroupView(sink);
        }
    }
}
