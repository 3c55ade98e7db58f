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

        /// <summary>A visual's picture is released like any other resource.</summary>
        public void Accept(ImageVisuShape shape)
        {
            shape.Dispose();
        }
    }
}
