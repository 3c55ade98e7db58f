/*
 * Creates a new element inside the audience zone that owns a container, spanning two points, and
 * returns it wrapped as an editable view. The zone is found among the diagram nodes by reference
 * equality with the container's payload.
 */
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class DimensionCreator : IGeometryCalculator
    {
        private readonly IDiagram diagram;

        public DimensionCreator(IDiagram diagram)
        {
            this.diagram = diagram;
        }

        public IEditableItem CreateDimension(Point2D start, Point2D end, IItemContainer container)
        {
            // First throws if no node is the payload, so the container must belong to a zone
            // already in the diagram.
            AudienceZoneBase zone = ((IEnumerable<AudienceZoneBase>)diagram.Nodes).First(z => (object)z == container.Payload);
            // The name is Strings.sego formatted with one past the current layout count (3
            // elements gives 4), and coordinates go in the order start.X, end.X, start.Y, end.Y.
            return new ZoneSourceView(zone.Layout.uveb(zone, string.Format(BRASATRA.Focus.Strings.sego, zone.Layout.Count + 1), start.X, end.X, start.Y, end.Y, Alignment3.glsi, false), zone);
        }
    }
}
