/*
 * Makes each workspace for the layout factory as a SoundArray, passing on the call's arguments
 * plus the project info received at construction.
 */
namespace LineArrayPlugin
{
    internal class ItemFactory : ILayoutFactory
    {
        private readonly IProjectInfo projectInfo;

        public ItemFactory(IProjectInfo info)
        {
            projectInfo = info;
        }

        public IWorkspace Create(IPlacement placement, IVector first, IVector second, ChainConfig config, IObjectCollection objects, IArchiveCodec codec)
        {
            return new SoundArray(placement, first, second, config, objects, codec, projectInfo);
        }
    }
}
