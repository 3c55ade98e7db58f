/*
 * Exported factory that wraps the given extent source, solver and origin in a new TransformedPlane
 * on each call.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ProjectionBindingFactory : IChannelWriter
    {
        public IProjectionBinding WriteChannel(IExtentSource extentSource, DefaultSolver solver, Point3D origin)
        {
            return new TransformedPlane(extentSource, solver, origin);
        }
    }
}
