/*
 * Computes world-space outline points for placed sound sources and for the tool's current
 * selection, and a 2-D bounding box over an item's points. Each public entry builds a
 * DefaultSolver from the item's Settings position and inverted Mode axes. It then maps local 2-D
 * vertex locations through that solver with wdlw. The cluster and selection paths chain their
 * elements: each element is rotated by an angle summed over the elements so far and placed at an
 * anchor taken from the previous element's end. The vertex sequences are produced lazily, so the
 * model is read only when they are enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    internal static class SystemGeometry
    {
        /// <summary>
        /// The box spans X and Z of all points, widened by the margins on both sides; the
        /// third coordinate is ignored. For example, x values 2..5 with marginX 1 give 1..6. An
        /// item with no points makes Min throw.
        /// </summary>
        public static BoundingBox2 GetBounds(this IWorkspaceItem item, double marginX = 0d, double marginY = 0d)
        {
            // ToArray lets the four Min and Max passes share one snapshot instead of enumerating
            // GetItems four times.
            Point3D[] points = item.GetItems().ToArray();
            var minX = points.Min(point => point.X) - marginX;
            var maxX = points.Max(point => point.X) + marginX;
            var maxY = points.Max(point => point.Z) + marginY;
            var minY = points.Min(point => point.Z) - marginY;
            return new BoundingBox2(new Point2D(minX, minY), new Point2D(maxX, maxY));
        }

        /// <summary>
        /// Each element is placed on its own at its Position and is not chained to its neighbour;
        /// see the element overload of GetPoints.
        /// </summary>
        public static IEnumerable<Point3D> GetSpeakerPoints(LinearArraySource source)
        {
            DefaultSolver solver = CreateSolver(source);
            return GetPoints((IEnumerable<ArrayElement>)source.BoxCoordinates.Model.Elements, (CoordinateSource)solver);
        }

        public static IEnumerable<Point3D> GetCompoundPoints(LoudspeakerBox box)
        {
            DefaultSolver solver = CreateSolver(box);
            // Takes the entry selected by the box's BoxType from the payload list and uses its
            // vertices.
            var entries = (NamedItemList<EaseEntry>)((SimpleCredentialTile)box.Info).Payload.phhk.cccu;
            return GetPoints(entries.uskh(box.BoxType).Outline.nxaf.ToLocations(), (CoordinateSource)solver);
        }

        /// <summary>
        /// The outline is chosen by the source's definition kind. Any kind other than the three
        /// handled yields only the source's position, as a single point.
        /// </summary>
        public static IEnumerable<Point3D> GetSystemPoints(ExternalSoundSource source)
        {
            DefaultSolver solver = CreateSolver(source);
            switch (source.Info.Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    return GetPoints(source.LoudspeakerData.Model.Element.qgxx.rxvd.nxaf.ToLocations(), (CoordinateSource)solver);
                case SystemDefinitionType.Cluster:
                    return GetPoints(source.ClusterData, (CoordinateSource)solver);
                case SystemDefinitionType.Linearray:
                    return GetPoints(source.LinearraySystem, solver);
                default:
                    return GetOrigin(source);
            }
        }

        /// <summary>
        /// First yields the selection's free positions mapped by the workspace solver, then walks
        /// the selected elements, each one anchored where the previous one ended.
        /// </summary>
        public static IEnumerable<Point3D> EnumerateSystemPoints(IToolWorkspace workspace)
        {
            DefaultSolver origin = CreateSolver(workspace);
            var selectedPoints = workspace.Selection.utqm.tmkx
                .Select(position => position.qkau())
                .Select(location => TransformPoint((CoordinateSource)origin, location));
            foreach (var point in selectedPoints)
            {
                yield return point;
            }

            Location2 start = workspace.Selection.utqm.tmkv.qkau();
            // The first element is anchored at the selection's start location, mapped into world
            // space by the workspace solver.
            Point3D anchor = origin.wdlw(GeometryExtensions.ToAxisVector(start));
            double angle = 0d;
            for (int i = 0; i < workspace.Selection.utqe; i++)
            {
                ArrayElement element = workspace.Selection.utqk[i];
                IMarker2 marker = workspace.Selection.utql[i];
                // Marker angles accumulate, so each element is rotated by the sum of its own and
                // all earlier marker angles; marker angles 2 and 3 give the second element 5. The
                // rotation is about the (0, 1, 0) axis.
                angle += marker.Node.kcqc;
                var rotation = new AxisAngle(new Point3D(0d, 1d, 0d), angle);
                rotation.xpcn((IDrawable)origin.mtgm);
                // Each element gets its own solver, made of the accumulated rotation placed at the
                // current anchor, so its local vertices are laid out from that point.
                var solver = new DefaultSolver(rotation, new Placement(anchor));
                var vertices = (ItemList<Vertex>)element.Shape.wfgz.nxaf;
                int count = vertices.Count;
                for (int j = 0; j < count; j++)
                {
                    yield return solver.wdlw(GeometryExtensions.ToAxisVector(vertices[j].gtif));
                }

                // The element's Start location, mapped by the workspace solver, becomes the anchor
                // for the next element in the loop.
                Location2 next = element.Start.qkau();
                anchor = origin.wdlw(GeometryExtensions.ToAxisVector(next));
            }
        }

        /// <summary>
        /// Casts the array to its vertex list and yields each vertex's gtif location in order.
        /// </summary>
        public static IEnumerable<Location2> ToLocations(this SpeakerArray array)
        {
            var vertices = (ItemList<Vertex>)array;
            for (int i = 0; i < vertices.Count; i++)
            {
                yield return vertices[i].gtif;
            }
        }

        /// <summary>
        /// Uses the same three Settings coordinates that CreateSolver uses as its placement, so the
        /// result is the item's own position.
        /// </summary>
        private static IEnumerable<Point3D> GetOrigin(IWorkspaceItem item)
        {
            return new[] { new Point3D(item.Settings.lghq, item.Settings.lghr, item.Settings.lghs) };
        }

        /// <summary>
        /// Each 2-D location is mapped through the transform lazily, when the result is enumerated.
        /// </summary>
        private static IEnumerable<Point3D> GetPoints(IEnumerable<Location2> locations, CoordinateSource transform)
        {
            return locations.Select(location => transform.wdlw(GeometryExtensions.ToAxisVector(location)));
        }

        /// <summary>
        /// Yields the loaded cabinet's contour under the base solver first. It then yields each
        /// element's outline, chained from the cabinet's osol location.
        /// </summary>
        private static IEnumerable<Point3D> GetPoints(ClusterLayout layout, DefaultSolver solver)
        {
            SpeakerArray vertices = layout.Linearray.Properties.Cabinet.LoadedCabinet.Contour.nxaf;
            for (int i = 0; i < ((ItemList<Vertex>)vertices).Count; i++)
            {
                Location2 location = ((ItemList<Vertex>)vertices)[i].gtif;
                yield return solver.wdlw(GeometryExtensions.ToAxisVector(location));
            }

            Location2 origin = layout.Linearray.Properties.Cabinet.LoadedCabinet.osol;
            Point3D anchor = solver.wdlw(GeometryExtensions.ToAxisVector(origin));
            double offset = 0d;
            for (int i = 0; i < layout.Linearray.Properties.Elements.Count; i++)
            {
                ArrayElement element = layout.Linearray.Properties.Elements[i];
                // Offsets accumulate from each element's Item2 and are passed negated as fmeg's
                // third argument; Item2 values 1 and 2 give the second element -3.
                offset += element.qgxu.Item2;
                AxisAngle rotation = AngleCalculator.fmeg(0d, 0d, -offset);
                rotation.xpcn((IDrawable)solver.mtgm);
                var elementSolver = new DefaultSolver((IDrawable)rotation, new Placement(anchor));
                var elementVertices = (ItemList<Vertex>)element.qgxx.rxvd.nxaf;
                int count = elementVertices.Count;
                for (int j = 0; j < count; j++)
                {
                    yield return elementSolver.wdlw(GeometryExtensions.ToAxisVector(elementVertices[j].gtif));
                }

                // The element's rxvj location, mapped by the base solver and not by the element's
                // own solver, anchors the next element.
                Location2 next = element.qgxx.rxvj;
                anchor = solver.wdlw(GeometryExtensions.ToAxisVector(next));
            }
        }

        private static IEnumerable<Point3D> GetPoints(ArrayLayout layout, CoordinateSource transform)
        {
            return GetPoints((IEnumerable<ArrayElement>)layout.Model.Elements, transform);
        }

        private static IEnumerable<Point3D> GetPoints(IEnumerable<ArrayElement> elements, CoordinateSource transform)
        {
            foreach (var element in elements)
            {
                // Each element is anchored at its Position mapped through the shared transform,
                // and its vertices go through a solver with a default-constructed AxisAngle placed
                // at that anchor.
                Point3D anchor = transform.wdlw(GeometryExtensions.ToVector3(element.Position));
                var solver = new DefaultSolver(new AxisAngle(), new Placement(anchor));
                for (int i = 0; i < ((ItemList<Vertex>)element.qgxx.rxvd.nxaf).Count; i++)
                {
                    Vertex vertex = ((ItemList<Vertex>)element.qgxx.rxvd.nxaf)[i];
                    yield return solver.wdlw(GeometryExtensions.ToAxisVector(vertex.gtif));
                }
            }
        }

        /// <summary>
        /// Builds the item's local-to-world solver. The placement comes from the Settings
        /// coordinates lghq, lghr and lghs. The rotation comes from the Mode axes, taken in elof,
        /// eloh, elog order and then inverted. Changing that order changes the resulting rotation.
        /// </summary>
        private static DefaultSolver CreateSolver(IWorkspaceItem item)
        {
            ArrayPosition position = item.Settings;
            AxisVectors axes = item.Mode;
            var placement = new Placement(new Point3D(position.lghq, position.lghr, position.lghs));
            var rotation = GeometryExtensions.InvertRotation(GeometryExtensions.FromQnqrPoints(new AxisVectors(axes.elof.oela, axes.eloh.oela, axes.elog.oela)));
            return new DefaultSolver((IDrawable)rotation, placement);
        }

        private static Point3D TransformPoint(CoordinateSource transform, Location2 location)
        {
            return transform.wdlw(GeometryExtensions.ToAxisVector(location));
        }
    }
}
