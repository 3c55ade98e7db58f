/*
 * Opens a flow group by wrapping the given path sink in a new SoundSourceProcessor on every call.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// Creates <see cref="SoundSourceProcessor"/> instances.
    /// </summary>
    [Export]
    internal class SoundSourceGroupFactory : IFlowProvider
    {
        /// <inheritdoc/>
        public IFlowGroup Open(IPathSink sink)
        {
            return new SoundSourceProcessor(sink);
        }
    }
}
