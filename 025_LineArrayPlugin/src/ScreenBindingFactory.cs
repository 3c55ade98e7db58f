/*
 * Exported factory that builds a new AlignedPlane for each solver; all the planes it creates share
 * the one extent source given to the constructor.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ScreenBindingFactory : IChannelWriterFactory
    {
        public ScreenBindingFactory(IExtentSource extentSource)
        {
            this.extentSource = extentSource;
        }

        public IProjectionBinding CreateWriter(DefaultSolver solver)
        {
            return new AlignedPlane(solver, extentSource);
        }

        private readonly IExtentSource extentSource;
    }
}
