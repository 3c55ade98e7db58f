/*
 * Creates a new LevelSpectraDataObject on each CreateWorker call, all sharing the GUI framework
 * given to the constructor, which they use to raise their events.
 */
using Geometry;

namespace LineArrayPlugin
{
    /// <summary>
    /// Factory for <see cref="LevelSpectraDataObject"/>.
    /// </summary>
    internal class LevelSpectraDataObjectFactory : IWorkerProvider
    {
        private readonly GuiFramework guiFramework;

        public LevelSpectraDataObjectFactory(GuiFramework guiFramework)
        {
            this.guiFramework = guiFramework;
        }

        public IItemWorker CreateWorker()
        {
            return new LevelSpectraDataObject(guiFramework);
        }
    }
}
