using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ResourceReleaser : IPointSink
    {
        /// <summary>
        /// Disposes each resource it receives. The resource must not be used afterwards.
        /// </summary>
        public void Accept(IResource resource)
        {
            resource.Dispose();
        }
    }
}
