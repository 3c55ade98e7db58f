/*
 * Builds a snapshot of the audience areas for the audience-areas plugin interface. Each item
 * container in the groups collection becomes a named group, and each of its children becomes an
 * area. The flat list of areas is then collected from those groups. For each area the snapshot
 * records whether its payload appears in the document context's ydqz sequence, its opacity as ear
 * height, its text, and its shapes as triangles. Each triangle is mapped through the group owner's
 * solver, with Z raised by the opacity. Every call to GetCurrentConfiguration builds new objects,
 * so later edits to the source items show up only on the next call.
 */
using System.Collections.Generic;
using System.Linq;
using S4.Plugin.AudienceAreas;

namespace LineArrayPlugin
{
    internal class AudienceAreasProvider : S4.Plugin.AudienceAreas.IAudienceAreas
    {
        private readonly IItemCollection2<IItemContainer> groups;
        private readonly IDocumentContext documentContext;

        public AudienceAreasProvider(IItemCollection2<IItemContainer> groups, IDocumentContext documentContext)
        {
            this.groups = groups;
            this.documentContext = documentContext;
        }

        /// <summary>
        /// The groups are materialized with ToArray before SelectMany runs. Because of this, the
        /// flat Areas list and each group's Areas hold the same area instances. A lazy sequence
        /// would run CreateGroup again and build a second, separate set of areas and triangles.
        /// </summary>
        public S4.Plugin.AudienceAreas.IAudienceAreasConfiguration GetCurrentConfiguration()
        {
            var groupItems = groups.Items.Select(CreateGroup).ToArray();
            return new AudienceAreasConfigurationItem(groupItems.SelectMany(groupItem => groupItem.Areas).ToArray(), groupItems);
        }

        /// <summary>
        /// ToArray converts every child at once, so all triangle conversion happens here and not
        /// when a consumer enumerates Areas.
        /// </summary>
        private AudienceAreaGroupItem CreateGroup(IItemContainer group)
        {
            return new AudienceAreaGroupItem()
            {
                Name = group.Text,
                Areas = group.Children.Select(area => new AudienceAreaItem(area, group, documentContext)).ToArray()
            };
        }

        private class AudienceAreaGroupItem : S4.Plugin.AudienceAreas.IAudienceAreaGroup
        {
            private string name;
            private IEnumerable<S4.Plugin.AudienceAreas.IAudienceArea> areas;
            public string Name { get { return name; } set { name = value; } }
            public IEnumerable<S4.Plugin.AudienceAreas.IAudienceArea> Areas { get { return areas; } set { areas = value; } }
        }

        private class AudienceAreaItem : S4.Plugin.AudienceAreas.IAudienceArea
        {
            public AudienceAreaItem(IEditableItem area, IItemContainer group, IDocumentContext documentContext)
            {
                // Casting to object makes == a reference comparison against each element. A null
                // payload never counts as active, because a matching null element is returned as
                // null and fails the != null test.
                isActive = documentContext.ydqz.FirstOrDefault(element => area.Payload == (object)element) != null;
                // The same opacity value is added to every vertex Z in ConvertPoint, so the
                // triangles already sit at ear height.
                earHeight = area.Opacity;
                name = area.Text;
                // Each shape is mapped through the solver of the group's Owner, so all areas in
                // one group share one transform.
                triangles = area.Shapes.Select(shape => ConvertTriangle(shape, group.Owner, area)).ToArray();
            }

            private readonly IEnumerable<S4.Plugin.AudienceAreas.Triangle> triangles;
            public IEnumerable<S4.Plugin.AudienceAreas.Triangle> Triangles { get { return triangles; } }
            private readonly bool isActive;
            public bool IsActive { get { return isActive; } }
            private readonly double earHeight;
            public double EarHeight { get { return earHeight; } }
            private readonly string name;
            public string Name { get { return name; } }

            /// <summary>
            /// Only vertices 0, 1 and 2 of the edge loop are read, so any further vertices are
            /// ignored.
            /// </summary>
            private S4.Plugin.AudienceAreas.Triangle ConvertTriangle(EdgeLoop triangle, DefaultSolver transform, IEditableItem area)
            {
                return new S4.Plugin.AudienceAreas.Triangle(
                    ConvertPoint(triangle.get_ekyg(0), transform, area),
                    ConvertPoint(triangle.get_ekyg(1), transform, area),
                    ConvertPoint(triangle.get_ekyg(2), transform, area)
                );
            }
            /// <summary>
            /// The point is transformed first and then offset. For example, a transformed Z of 0
            /// with an opacity of 1.2 gives a Z of 1.2, while X and Y pass through unchanged.
            /// </summary>
            private S4.Plugin.AudienceAreas.Vector3 ConvertPoint(Point3D point, DefaultSolver transform, IEditableItem area)
            {
                point = transform.wdlw(point);
                return new S4.Plugin.AudienceAreas.Vector3(
                    point.get_quhw(0),
                    point.get_quhw(1),
                    point.get_quhw(2) + area.Opacity
                );
            }
        }

        /// <summary>
        /// Holds the flat area array and the group array exactly as GetCurrentConfiguration built
        /// them, so they share area instances.
        /// </summary>
        private class AudienceAreasConfigurationItem : S4.Plugin.AudienceAreas.IAudienceAreasConfiguration
        {
            public AudienceAreasConfigurationItem(S4.Plugin.AudienceAreas.IAudienceArea[] areas, AudienceAreaGroupItem[] groups)
            {
                this.areas = areas;
                this.groups = groups;
            }

            private readonly IEnumerable<S4.Plugin.AudienceAreas.IAudienceArea> areas;
            public IEnumerable<S4.Plugin.AudienceAreas.IAudienceArea> Areas { get { return areas; } }
            private readonly IEnumerable<S4.Plugin.AudienceAreas.IAudienceAreaGroup> groups;
            public IEnumerable<S4.Plugin.AudienceAreas.IAudienceAreaGroup> Groups { get { return groups; } }
        }
    }
}
