/*
 * Builds a mapping points data object for a given group set, handing each object the same GUI
 * framework, through which it reads the set's members.
 */
using Geometry;

namespace LineArrayPlugin
{
    /// <summary>
    /// Factory for <see cref="LevelLineMappingPointsDataObject"/>.
    /// </summary>
    internal class LevelLineMappingPointsDataObjectFactory : IBuildFactory
    {
        private readonly GuiFramework guiFramework;

        public LevelLineMappingPointsDataObjectFactory(GuiFramework guiFramework)
        {
            this.guiFramework = guiFramework;
        }

        public IChannelData Build(IGroupSet levelLinePoints)
        {
            return new LevelLineMappingPointsDataObject(levelLinePoints, guiFramework);
        }
    }
}
