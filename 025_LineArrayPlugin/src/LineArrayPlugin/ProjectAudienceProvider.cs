using System.Drawing;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The project's audience zones as an optimization sees them: whether a source stands inside
    /// one of them (seen from above).
    /// </summary>
    internal class ProjectAudienceProvider : IHitTester2
    {
        private readonly ProjectModel project;

        public ProjectAudienceProvider(ProjectModel project)
        {
            this.project = project;
        }

        public bool TestHit(IWorkspaceItem item)
        {
            Vector32 position = item.Settings;
            PointF point = new PointF((float)position.X, (float)position.Y);
            return project.Nodes.Any(zone => zone.ContainsPoint(point));
        }
    }
}
