/*
 * Turns a mesh of signed, 1-based vertex indices into drawable System.Drawing paths, either as
 * flat start/end point pairs for 3D projection or as 2D side-view contours. BuildSegments yields
 * the point pairs that ProjectSegmentsToPaths, TransformSegmentPaths and ProjectRelativeSegments
 * rotate, offset and project into one combined path. BuildContourPaths takes the mesh cycles, or
 * derives them with BuildCycles after merging close vertices, and draws each cycle that encloses
 * area as a closed figure. Edges left unclaimed by an accepted contour become separate lines.
 * PlaceContourPaths caches those contours per mesh and returns moved and rotated clones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal static class ContourExtractor
    {
        /// <summary>
        /// Returns a flat list where each even index is an edge start and the next index its end. A
        /// negative vertex index marks the mirrored copy of a vertex, so its Position[0] is
        /// negated. For example, edge [-3, 5] reads vertex 2 with Y = -Position[0] and vertex 4
        /// with Y = +Position[0]. Axes map as X = -Position[1], Y = ±Position[0], Z = Position[2].
        /// A null mesh gives an empty list.
        /// </summary>
        public static List<ArrayPosition> BuildSegments(Mesh mesh)
        {
            List<ArrayPosition> segments = new List<ArrayPosition>();

            if (mesh == null)
            {
                return segments;
            }

            EdgeList edges = mesh.Edges;

            for (int i = 0; i < edges.Count; i++)
            {
                Vertex start = mesh.Vertices[Math.Abs(edges[i][0]) - 1];
                Vertex end = mesh.Vertices[Math.Abs(edges[i][1]) - 1];

                segments.Add(new ArrayPosition(-start.Position[1], (edges[Math.Abs(i)][0] > 0 ? 1 : -1) * start.Position[0], start.Position[2]));
                segments.Add(new ArrayPosition(-end.Position[1], (edges[Math.Abs(i)][1] > 0 ? 1 : -1) * end.Position[0], end.Position[2]));
            }

            // A second pass appends the mirror image of every mirrored edge, with each endpoint's
            // sign flipped relative to the first pass, so those pairs follow all the original
            // edges.
            for (int i = 0; i < edges.Count; i++)
            {
                if (edges[i].IsMirrored)
                {
                    Vertex mirroredStart = mesh.Vertices[Math.Abs(edges[i][0]) - 1];
                    Vertex mirroredEnd = mesh.Vertices[Math.Abs(edges[i][1]) - 1];

                    segments.Add(new ArrayPosition(-mirroredStart.Position[1], (edges[Math.Abs(i)][0] > 0 ? -1 : 1) * mirroredStart.Position[0], mirroredStart.Position[2]));
                    segments.Add(new ArrayPosition(-mirroredEnd.Position[1], (edges[Math.Abs(i)][1] > 0 ? -1 : 1) * mirroredEnd.Position[0], mirroredEnd.Position[2]));
                }
            }

            return segments;
        }

        /// <summary>
        /// Contours per mesh, filled lazily by PlaceContourPaths. Only this class can reach the
        /// field, and it never removes entries.
        /// </summary>
        private static readonly IDictionary<Mesh, List<System.Drawing.Drawing2D.GraphicsPath>> ContourCache = new Dictionary<Mesh, List<System.Drawing.Drawing2D.GraphicsPath>>();

        /// <summary>
        /// Uses the mesh's own cycles when it has any; otherwise it derives them with BuildCycles,
        /// which also rewrites and prunes mesh.Edges. Each cycle becomes a closed figure in the 2D
        /// plane (x = -Position[1], y = Position[2]). Any edge not claimed by an accepted contour
        /// is then added as a standalone line.
        /// </summary>
        public static List<System.Drawing.Drawing2D.GraphicsPath> BuildContourPaths(Mesh mesh)
        {
            List<System.Drawing.Drawing2D.GraphicsPath> contours = new List<System.Drawing.Drawing2D.GraphicsPath>();

            if (mesh == null)
            {
                return contours;
            }

            List<Cycle> cycles = null;

            for (int i = 0; i < mesh.Cycles.Count; i++)
            {
                if (cycles == null)
                {
                    cycles = new List<Cycle>();
                }

                cycles.Add(mesh.Cycles[i]);
            }

            // Null here means the mesh had no cycles, because the list is only created on the
            // first copied cycle.
            if (cycles == null)
            {
                cycles = BuildCycles(mesh, 0.003);
            }

            // Add lines to each contours, on which their
            // shared lines can be removed afterwards.
            var remainingEdges = new EdgeList();

            for (int i = 0; i < mesh.Edges.Count; i++)
            {
                remainingEdges.Add(new Edge(
                    i.ToString(), // This is just temporary data that will be dismissed anyway.
                    Math.Abs(mesh.Edges[i].VertexIndices[0]),
                    Math.Abs(mesh.Edges[i].VertexIndices[1])));
            }

            foreach (Cycle cycle in cycles)
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                bool hasArea = false;
                var sharedEdges = new List<int>();

                // Walks each consecutive vertex pair. The closing pair from the last vertex back
                // to the first is handled by CollectClosingEdge for matching and by CloseFigure
                // for drawing.
                for (int i = 0; i < cycle.VertexIndices.Length - 1; i++)
                {
                    AddCycleSegment(mesh, cycle, i, path, ref hasArea);
                    CollectSharedEdge(remainingEdges, cycle, i, sharedEdges);
                }

                CollectClosingEdge(remainingEdges, cycle, sharedEdges);
                // Shared edges are only removed if the contour is accepted, so the indices
                // gathered above still refer to the current remainingEdges.
                AddContour(path, hasArea, contours, 0.003, sharedEdges, remainingEdges);
            }

            AddRemainingEdges(mesh, remainingEdges, 0.003, contours);

            return contours;
        }

        /// <summary>
        /// Appends one 2D line and sets hasArea once three consecutive path points form a real
        /// corner. The angle must differ from both 0 and π by more than 0.01 radians, so a cycle
        /// whose points all lie on one straight line never gains area.
        /// </summary>
        private static void AddCycleSegment(Mesh mesh, Cycle cycle, int index, System.Drawing.Drawing2D.GraphicsPath path, ref bool hasArea)
        {
            float x1 = (float)-mesh.Vertices[Math.Abs(cycle.VertexIndices[index]) - 1].Position[1];
            float y1 = (float)mesh.Vertices[Math.Abs(cycle.VertexIndices[index]) - 1].Position[2];
            float x2 = (float)-mesh.Vertices[Math.Abs(cycle.VertexIndices[index + 1]) - 1].Position[1];
            float y2 = (float)mesh.Vertices[Math.Abs(cycle.VertexIndices[index + 1]) - 1].Position[2];

            path.AddLine(x1, y1, x2, y2);

            int pointCount = path.PointCount;

            // At least three points are needed before an angle can be measured.
            if (pointCount <= 2)
            {
                return;
            }

            double angle = GeometryMath.AngleBetween(path.PathPoints[pointCount - 3].X, path.PathPoints[pointCount - 3].Y, 0, path.PathPoints[pointCount - 2].X, path.PathPoints[pointCount - 2].Y, 0, path.PathPoints[pointCount - 1].X, path.PathPoints[pointCount - 1].Y, 0);

            if (!hasArea && Math.Abs(angle) > 0.01 && Math.Abs(angle - Math.PI) > 0.01)
            {
                hasArea = true;
            }
        }

        /// <summary>
        /// Records, without duplicates, every remaining edge whose endpoints equal this cycle step
        /// in either order. Values are compared exactly, so the signed cycle indices must match the
        /// absolute values stored in the list.
        /// </summary>
        private static void CollectSharedEdge(EdgeList edges, Cycle cycle, int index, List<int> sharedEdges)
        {
            // Search for this line in the edge list
            for (int i = 0; i < edges.Count; i++)
            {
                // The contours are traversed in opposite directions, so test both
                if ((cycle.VertexIndices[index] == edges[i].VertexIndices[0] && cycle.VertexIndices[index + 1] == edges[i].VertexIndices[1]) || (cycle.VertexIndices[index] == edges[i].VertexIndices[1] && cycle.VertexIndices[index + 1] == edges[i].VertexIndices[0]))
                {
                    if (!sharedEdges.Contains(i))
                    {
                        sharedEdges.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Does the same test for the implicit edge that joins the last cycle vertex back to the
        /// first.
        /// </summary>
        private static void CollectClosingEdge(EdgeList edges, Cycle cycle, List<int> sharedEdges)
        {
            // Search for closure line (first to last node) in the edge list
            for (int i = 0; i < edges.Count; i++)
            {
                if ((cycle.VertexIndices[0] == edges[i].VertexIndices[0] && cycle.VertexIndices[cycle.VertexIndices.Length - 1] == edges[i].VertexIndices[1]) || (cycle.VertexIndices[0] == edges[i].VertexIndices[1] && cycle.VertexIndices[cycle.VertexIndices.Length - 1] == edges[i].VertexIndices[0]))
                {
                    if (!sharedEdges.Contains(i))
                    {
                        sharedEdges.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the figure, then rejects it if it has no area or if it matches an earlier contour
        /// within the tolerance. A rejected cycle keeps its edges in remainingEdges, so they are
        /// still drawn later as plain lines.
        /// </summary>
        private static void AddContour(System.Drawing.Drawing2D.GraphicsPath path, bool hasArea, List<System.Drawing.Drawing2D.GraphicsPath> contours, double tolerance, List<int> sharedEdges, EdgeList remainingEdges)
        {
            path.CloseFigure();

            if (!hasArea) // Line contour
            {
                return;
            }

            if (contours.Any(existing => FaceBuilder.PathsMatch(path, existing, tolerance)))
            {
                return;
            }

            contours.Add(path);

            // Sort indices in reverse to safely remove indices
            sharedEdges.Sort();
            sharedEdges.Reverse();

            foreach (int index in sharedEdges)
            {
                remainingEdges.RemoveAt(index);
            }
        }

        /// <summary>
        /// Draws each leftover edge as its own path in the same 2D plane.
        /// </summary>
        private static void AddRemainingEdges(Mesh mesh, EdgeList edges, double tolerance, List<System.Drawing.Drawing2D.GraphicsPath> paths)
        {
            for (int i = 0; i < edges.Count; i++)
            {
                Edge edge = edges[i];

                float x1 = (float)-mesh.Vertices[Math.Abs(edge.VertexIndices[0]) - 1].Position[1];
                float y1 = (float)mesh.Vertices[Math.Abs(edge.VertexIndices[0]) - 1].Position[2];
                float x2 = (float)-mesh.Vertices[Math.Abs(edge.VertexIndices[1]) - 1].Position[1];
                float y2 = (float)mesh.Vertices[Math.Abs(edge.VertexIndices[1]) - 1].Position[2];

                // Skips edges that collapse to a point in this view, such as two vertices that
                // differ only in Position[0], since that coordinate is not drawn.
                if (Math.Abs(x1 - x2) <= tolerance && Math.Abs(y1 - y2) <= tolerance)
                {
                    continue;
                }

                System.Drawing.Drawing2D.GraphicsPath line = new System.Drawing.Drawing2D.GraphicsPath();

                line.AddLine(x1, y1, x2, y2);

                // The same line could have been added twice
                // because it is shared by two contours.
                if (paths.Any(existing => FaceBuilder.PathsMatch(line, existing, tolerance)))
                {
                    continue;
                }

                paths.Add(line);
            }
        }

        /// <summary>
        /// Builds one rotation from rotations about X, then about -Y, then about Z, and applies it
        /// to every segment pair. Each rotated pair is offset by origin and projected to screen
        /// points. All lines go into a single path without connecting them, so the result always
        /// has exactly one element. A trailing unpaired point is ignored, and an empty list still
        /// yields one empty path.
        /// </summary>
        public static IEnumerable<System.Drawing.Drawing2D.GraphicsPath> ProjectSegmentsToPaths(List<ArrayPosition> segments, ArrayPosition origin, double zAngle, double yAngle, double xAngle, double offsetX, double offsetY, Angle2 viewAngle)
        {
            var paths = new List<System.Drawing.Drawing2D.GraphicsPath>();
            var combined = new System.Drawing.Drawing2D.GraphicsPath();
            var xRotation = new AxisAngle(new Point3D(1, 0, 0), xAngle);
            var yRotation = new AxisAngle(new Point3D(0, -1, 0), yAngle);
            var zRotation = new AxisAngle(new Point3D(0, 0, 1), zAngle);
            AxisAngle rotation = AxisAngle.Combine(AxisAngle.Combine(xRotation, yRotation), zRotation);

            for (int i = 0; i < segments.Count - 1; i += 2)
            {
                var start = new Point3D(
                    segments[i].X,
                    segments[i].Y,
                    segments[i].Z);

                var end = new Point3D(
                    segments[i + 1].X,
                    segments[i + 1].Y,
                    segments[i + 1].Z);

                var rotatedStart = rotation.Apply(start);
                var rotatedEnd = rotation.Apply(end);

                var startPoint = GeometryMath.ProjectPoint(origin.X + rotatedStart.X, origin.Y + rotatedStart.Y, origin.Z + rotatedStart.Z, offsetX, offsetY, viewAngle);
                var endPoint = GeometryMath.ProjectPoint(origin.X + rotatedEnd.X, origin.Y + rotatedEnd.Y, origin.Z + rotatedEnd.Z, offsetX, offsetY, viewAngle);

                var line = new System.Drawing.Drawing2D.GraphicsPath();
                line.AddLine(startPoint, endPoint);

                combined.AddPath(line, false);
            }

            paths.Add(combined);
            return paths;
        }

        /// <summary>
        /// Per pair, applies tilt, then shifts by location using the same axis swap as
        /// BuildSegments (X - location[1], Y + location[0], Z + location[2]). It then applies pitch
        /// and a planar rotation about Z before projecting.
        /// </summary>
        public static List<System.Drawing.Drawing2D.GraphicsPath> TransformSegmentPaths(List<ArrayPosition> segments, Location2 location, Angle2 azimuth, Angle2 tilt, ArrayPosition origin, Angle2 rotation, Angle2 pitch, double offsetX, double offsetY, Angle2 viewAngle)
        {
            var paths = new List<System.Drawing.Drawing2D.GraphicsPath>();
            var combined = new System.Drawing.Drawing2D.GraphicsPath();

            for (int i = 0; i < segments.Count - 1; i += 2)
            {
                var tiltedStart = GeometryMath.RotatePosition(segments[i], Angle2.Zero, tilt);
                var tiltedEnd = GeometryMath.RotatePosition(segments[i + 1], Angle2.Zero, tilt);

                var pitchedStart = GeometryMath.RotatePositionFromDistance(tiltedStart.X - location[1], tiltedStart.Y + location[0], tiltedStart.Z + location[2], Angle2.Zero, pitch);
                var pitchedEnd = GeometryMath.RotatePositionFromDistance(tiltedEnd.X - location[1], tiltedEnd.Y + location[0], tiltedEnd.Z + location[2], Angle2.Zero, pitch);

                // The planar rotation only changes X and Y, so Z is taken from the pitched point
                // below.
                var rotatedStart = GeometryMath.RotatePoint(pitchedStart[0], pitchedStart[1], rotation);
                var rotatedEnd = GeometryMath.RotatePoint(pitchedEnd[0], pitchedEnd[1], rotation);

                var startPoint = GeometryMath.ProjectPoint(origin.X + rotatedStart[0], origin.Y + rotatedStart[1], origin.Z + pitchedStart[2], offsetX, offsetY, viewAngle);
                var endPoint = GeometryMath.ProjectPoint(origin.X + rotatedEnd[0], origin.Y + rotatedEnd[1], origin.Z + pitchedEnd[2], offsetX, offsetY, viewAngle);

                var line = new System.Drawing.Drawing2D.GraphicsPath();
                line.AddLine(startPoint, endPoint);

                combined.AddPath(line, false);
            }

            paths.Add(combined);
            return paths;
        }

        /// <summary>
        /// Same pipeline as TransformSegmentPaths without the location shift and pitch: tilt,
        /// planar rotation, then projection around origin.
        /// </summary>
        public static List<System.Drawing.Drawing2D.GraphicsPath> ProjectRelativeSegments(List<ArrayPosition> segments, ArrayPosition origin, Angle2 rotation, Angle2 tilt, double offsetX, double offsetY, Angle2 viewAngle)
        {
            var paths = new List<System.Drawing.Drawing2D.GraphicsPath>();
            var combined = new System.Drawing.Drawing2D.GraphicsPath();

            for (int i = 0; i < segments.Count - 1; i += 2)
            {
                var tiltedStart = GeometryMath.RotatePosition(segments[i], Angle2.Zero, tilt);
                var tiltedEnd = GeometryMath.RotatePosition(segments[i + 1], Angle2.Zero, tilt);

                var rotatedStart = GeometryMath.RotatePoint(tiltedStart.X, tiltedStart.Y, rotation);
                var rotatedEnd = GeometryMath.RotatePoint(tiltedEnd.X, tiltedEnd.Y, rotation);

                var startPoint = GeometryMath.ProjectPoint(origin.X + rotatedStart[0], origin.Y + rotatedStart[1], origin.Z + tiltedStart.Z, offsetX, offsetY, viewAngle);
                var endPoint = GeometryMath.ProjectPoint(origin.X + rotatedEnd[0], origin.Y + rotatedEnd[1], origin.Z + tiltedEnd.Z, offsetX, offsetY, viewAngle);

                var line = new System.Drawing.Drawing2D.GraphicsPath();
                line.AddLine(startPoint, endPoint);

                combined.AddPath(line, false);
            }

            paths.Add(combined);
            return paths;
        }

        /// <summary>
        /// Returns moved copies of the mesh's contours. The translation uses the same 2D axes as
        /// the contours (x = -location[1], y = location[2]).
        /// </summary>
        public static List<System.Drawing.Drawing2D.GraphicsPath> PlaceContourPaths(Mesh mesh, Location2 location, Angle2 rotation)
        {
            var paths = new List<System.Drawing.Drawing2D.GraphicsPath>();
            System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix();
            
            transform.Translate((float)-location[1], (float)location[2]);
            // Matrix calls prepend by default, so points are rotated first and then translated.
            transform.Rotate((float)rotation.Degrees);

            // The first call per mesh builds the contours, which can also rewrite mesh.Edges
            // through BuildCycles.
            if (!ContourCache.ContainsKey(mesh))
            {
                ContourCache.Add(mesh, BuildContourPaths(mesh));
            }

            // Cloning keeps the transform from changing the cached paths, so each call starts from
            // the untransformed contours.
            foreach (System.Drawing.Drawing2D.GraphicsPath path in ContourCache[mesh].Select(source => source.Clone() as System.Drawing.Drawing2D.GraphicsPath))
            {
                path.Transform(transform);
                paths.Add(path);
            }

            return paths;
        }

        /// <summary>
        /// vertexMap starts as the identity over zero-based indices and is redirected for vertices
        /// within tolerance of an earlier one. Edges are then renumbered in place, and those whose
        /// two endpoints became the same are deleted. Face builders are collected around every
        /// vertex, and their cycles are concatenated.
        /// </summary>
        private static List<Cycle> BuildCycles(Mesh mesh, double tolerance)
        {
            int[] vertexMap = new int[mesh.Vertices.Count];

            for (int i = 0; i < vertexMap.Length; i++)
            {
                vertexMap[i] = i;
            }

            MergeCloseVertices(mesh, tolerance, vertexMap);

            List<int> collapsedEdges = RemapEdgeVertices(mesh, vertexMap);
            // Collapsed indices are collected in ascending order, so reversing them lets RemoveAt
            // run from the highest index down without shifting the rest.
            collapsedEdges.Reverse();

            foreach (int index in collapsedEdges)
            {
                mesh.Edges.RemoveAt(index);
            }

            var builders = new List<FaceBuilder>();

            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                CollectFacesAtVertex(mesh, tolerance, i, builders);
            }

            var cycles = new List<Cycle>();

            foreach (FaceBuilder builder in builders)
            {
                cycles.AddRange(builder.FindCycles());
            }

            return cycles;
        }

        /// <summary>
        /// A mirrored vertex is processed twice, as +id and as -id. Edges touching id directly are
        /// copied as they are. A mirrored edge touching -id is negated, and its name gets a "-"
        /// prefix, so that it also touches id. Copies keep the builders from holding the mesh's own
        /// edge objects.
        /// </summary>
        private static void CollectFacesAtVertex(Mesh mesh, double tolerance, int vertexIndex, List<FaceBuilder> builders)
        {
            foreach (int vertexId in mesh.Vertices[vertexIndex].IsMirrored ? new int[] { vertexIndex + 1, -vertexIndex - 1 } : new int[] { vertexIndex + 1 })
            {
                List<Edge> edges = new List<Edge>();

                for (int i = 0; i < mesh.Edges.Count; i++)
                {
                    if (mesh.Edges[i].VertexIndices[0] == vertexId || mesh.Edges[i].VertexIndices[1] == vertexId)
                    {
                        edges.Add(new Edge(mesh.Edges[i].Name, mesh.Edges[i].VertexIndices[0], mesh.Edges[i].VertexIndices[1]));
                    }
                    else if (mesh.Edges[i].IsMirrored)
                    {
                        if (mesh.Edges[i].VertexIndices[0] == -vertexId || mesh.Edges[i].VertexIndices[1] == -vertexId)
                        {
                            edges.Add(new Edge("-" + mesh.Edges[i].Name, -mesh.Edges[i].VertexIndices[0], -mesh.Edges[i].VertexIndices[1]));
                        }
                    }
                }

                AddFaces(mesh, tolerance, builders, edges);
            }
        }

        /// <summary>
        /// Tests every unordered pair of edges meeting at the vertex. A valid pair goes to the
        /// first builder close to both edges, or else starts a new builder.
        /// </summary>
        private static void AddFaces(Mesh mesh, double tolerance, List<FaceBuilder> builders, List<Edge> edges)
        {
            for (int i = 0; i < edges.Count; i++)
            {
                for (int j = i + 1; j < edges.Count; j++)
                {
                    if (FaceBuilder.IsValidTriangle(mesh, edges[i], edges[j]))
                    {
                        bool added = false;

                        foreach (FaceBuilder builder in builders.Where(candidate => candidate.IsCloseTo(edges[i], edges[j], tolerance)))
                        {
                            builder.AddEdge(edges[i]);
                            builder.AddEdge(edges[j]);
                            added = true;
                            break;
                        }

                        if (!added)
                        {
                            builders.Add(new FaceBuilder(mesh, edges[i], edges[j]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps each index's sign and converts through the zero-based map. For example, with
        /// map[1] = 0, edge [-2, 4] becomes [-1, 4]. An edge counts as collapsed only when both
        /// signed results are equal.
        /// </summary>
        private static List<int> RemapEdgeVertices(Mesh mesh, int[] vertexMap)
        {
            List<int> collapsedEdges = new List<int>();

            for (int i = 0; i < mesh.Edges.Count; i++)
            {
                mesh.Edges[i].VertexIndices[0] = Math.Sign(mesh.Edges[i].VertexIndices[0]) * (vertexMap[Math.Abs(mesh.Edges[i].VertexIndices[0]) - 1] + 1);
                mesh.Edges[i].VertexIndices[1] = Math.Sign(mesh.Edges[i].VertexIndices[1]) * (vertexMap[Math.Abs(mesh.Edges[i].VertexIndices[1]) - 1] + 1);

                if (mesh.Edges[i].VertexIndices[0] == mesh.Edges[i].VertexIndices[1])
                {
                    collapsedEdges.Add(i);
                }
            }

            return collapsedEdges;
        }

        /// <summary>
        /// Compares the representative of vertex i with vertex j and, within tolerance, points j at
        /// that representative. For example, if vertices 0 and 1 are 0.001 apart, map[1] becomes 0.
        /// </summary>
        private static void MergeCloseVertices(Mesh mesh, double tolerance, int[] vertexMap)
        {
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                for (int j = i + 1; j < mesh.Vertices.Count; j++)
                {
                    ArrayPosition first = new ArrayPosition(mesh.Vertices[vertexMap[i]].Position[0], mesh.Vertices[vertexMap[i]].Position[1], mesh.Vertices[vertexMap[i]].Position[2]);
                    ArrayPosition second = new ArrayPosition(mesh.Vertices[j].Position[0], mesh.Vertices[j].Position[1], mesh.Vertices[j].Position[2]);

                    if (GeometryMath.Distance(first, second) < tolerance)
                    {
                        vertexMap[j] = vertexMap[i];
                    }
                }
            }
        }
    }
}
