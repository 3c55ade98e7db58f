/*
 * Groups mesh edges around a three-point seed taken from two edges, and walks the collected edges
 * to find closed vertex loops. Vertex references are signed, one-based indices into mesh.Vertices:
 * a negative index reads the same vertex with its X coordinate negated and its name prefixed with
 * "-". IsValidTriangle tests whether two edges give exactly three distinct points, the constructor
 * takes two edges as its seed, IsCloseTo measures further edges against that seed, AddEdge stores
 * them, and FindCycles turns the stored edges into distinct loops. The static PathsMatch compares
 * two GraphicsPath outlines point by point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EASE.SB.Base;
using S4.Geometry;
using S4.Sync;
using System.Drawing.Drawing2D;

namespace LineArrayPlugin
{
    internal class FaceBuilder
    {
        /// <summary>
        /// Mesh that every signed index in the edges is resolved against.
        /// </summary>
        private readonly Mesh mesh;
        /// <summary>
        /// The three seed points built by the constructor; IsCloseTo uses them as the reference for
        /// every distance it computes.
        /// </summary>
        private readonly Vertex first;
        private readonly Vertex second;
        private readonly Vertex third;
        /// <summary>
        /// Edges collected so far; AddEdge keeps each undirected edge at most once, though the two
        /// seed edges are added without that check.
        /// </summary>
        private readonly List<Edge> edges;

        internal FaceBuilder(Mesh mesh, Edge firstEdge, Edge secondEdge)
        {
            // -1 marks an unset slot; the loop fills w, x, y with the first three distinct
            // endpoint indices in edge order, so edges (1,2) and (2,3) give w=1, x=2, y=3, and a
            // fourth distinct index is ignored.
            var w = -1;
            var x = -1;
            var y = -1;

            foreach (var z in new[] {firstEdge.Indices[0], firstEdge.Indices[1], secondEdge.Indices[0], secondEdge.Indices[1]})
            {
                if (w == z || x == z || y == z)
                    continue;

                if (w == -1)
                    w = z;
                else if (x == -1)
                    x = z;
                else if (y == -1) y = z;
            }

            this.mesh = mesh;
            // Abs(w)-1 turns the signed one-based index into an array position, and Sign(w)
            // negates X for a negative index; Y and Z are copied as stored.
            first = new Vertex(((System.Math.Sign(w) < 0 ? "-" : "") + mesh.Vertices[System.Math.Abs(w) - 1].Name),
                System.Math.Sign(w) * mesh.Vertices[Math.Abs(w) - 1].Position[0], mesh.Vertices[System.Math.Abs(w) - 1].Position[1],
                mesh.Vertices[Math.Abs(w) - 1].Position[2]);
            second = new Vertex(((System.Math.Sign(x) < 0 ? "-" : "") + mesh.Vertices[System.Math.Abs(x) - 1].Name),
                System.Math.Sign(x) * mesh.Vertices[Math.Abs(x) - 1].Position[0], mesh.Vertices[Math.Abs(x) - 1].Position[1],
                mesh.Vertices[Math.Abs(x) - 1].Position[2]);
            third = new Vertex(((System.Math.Sign(y) < 0 ? "-" : "") + mesh.Vertices[System.Math.Abs(y) - 1].Name),
                System.Math.Sign(y) * mesh.Vertices[Math.Abs(y) - 1].Position[0], mesh.Vertices[Math.Abs(y) - 1].Position[1], mesh.Vertices[Math.Abs(y) - 1].Position[2]);

            edges = new List<Edge>();
            edges.Add(firstEdge);
            edges.Add(secondEdge);
        }


        private static bool ContainsCycle(IEnumerable<Cycle> cycles, Cycle cycle)
        {
            return cycles.Any(e => IsSameCycle(cycle, e));
        }

        /// <summary>
        /// Compares as vertex sets: equal length and every index of first present in second, so a
        /// loop listed from another start or in reverse counts as the same, e.g. {3,5,7} matches
        /// {7,3,5}.
        /// </summary>
        private static bool IsSameCycle(Cycle first, Cycle second)
        {
            if (first.Indices.Length != second.Indices.Length)
                return false;

            return first.Indices.Select(index => second.Indices.Any(other => other == index)).All(found => found);
        }

        /// <summary>
        /// Each point of first must lie within tolerance of some point of second; the pairing is
        /// not one-to-one, so two nearby points of first may both match the same point of second.
        /// </summary>
        internal static bool PathsMatch(GraphicsPath first, GraphicsPath second, double tolerance)
        {
            // Unequal counts fail at once, which also lets the inner loop use first.PointCount as
            // the bound for second's points.
            if (first.PointCount != second.PointCount)
                return false;
            for (int i = 0; i < first.PointCount; i++)
            {
                bool bPointIn = false;
                for (int j = 0; j < first.PointCount; j++)
                {
                    if (GeometryMath.Distance(first.PathPoints[i], second.PathPoints[j]) < tolerance)
                    {
                        bPointIn = true;
                        break;
                    }
                }

                if (!bPointIn)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// True only when the two edges' endpoints hold exactly three distinct indices, as when
        /// they share one endpoint, and the nine-argument GeometryMath.Distance over those three
        /// points exceeds 0.0005.
        /// </summary>
        internal static bool IsValidTriangle(Mesh mesh, Edge firstEdge, Edge secondEdge)
        {
            // 0 is the unset marker here, since a valid signed one-based index is never 0; a
            // fourth distinct index returns false at once.
            var w = 0;
            var x = 0;
            var y = 0;

            foreach (var z in new[] { firstEdge.Indices[0], firstEdge.Indices[1], secondEdge.Indices[0], secondEdge.Indices[1] })
            {
                if (w == z || x == z || y == z)
                    continue;

                if (w == 0)
                    w = z;
                else if (x == 0)
                    x = z;
                else if (y == 0) y = z;
                else
                    return false;
            }

            // Reached with an empty slot when both edges join the same two vertices, e.g. (4,9)
            // and (9,4), leaving only two points.
            if (w == 0 || x == 0 || y == 0)
                return false;

            var p1 = new Vertex(((System.Math.Sign(w) < 0 ? "-" : "") + mesh.Vertices[System.Math.Abs(w) - 1].Name),
                System.Math.Sign(w) * mesh.Vertices[Math.Abs(w) - 1].Position[0], mesh.Vertices[System.Math.Abs(w) - 1].Position[1],
                mesh.Vertices[Math.Abs(w) - 1].Position[2]);
            var p2 = new Vertex(((System.Math.Sign(x) < 0 ? "-" : "") + mesh.Vertices[System.Math.Abs(x) - 1].Name),
                System.Math.Sign(x) * mesh.Vertices[Math.Abs(x) - 1].Position[0], mesh.Vertices[Math.Abs(x) - 1].Position[1],
                mesh.Vertices[Math.Abs(x) - 1].Position[2]);
            var p3 = new Vertex(((System.Math.Sign(y) < 0 ? "-" : "") + mesh.Vertices[System.Math.Abs(y) - 1].Name),
                System.Math.Sign(y) * mesh.Vertices[Math.Abs(y) - 1].Position[0], mesh.Vertices[Math.Abs(y) - 1].Position[1],
                mesh.Vertices[Math.Abs(y) - 1].Position[2]);

            return GeometryMath.Distance(p1.Position[0], p1.Position[1], p1.Position[2],
                p2.Position[0], p2.Position[1], p2.Position[2],
                p3.Position[0], p3.Position[1], p3.Position[2]) > 0.0005;
        }

        /// <summary>
        /// True when all four endpoints of the two edges give a twelve-argument
        /// GeometryMath.Distance against the seed points below tolerance; the &amp;&amp; chain
        /// stops at the first endpoint that fails.
        /// </summary>
        internal bool IsCloseTo(Edge firstEdge, Edge secondEdge, double tolerance)
        {

            // Endpoints follow the same signed-index rule as the constructor, so a negative index
            // is compared with X negated.
            var start1 = new Vertex(((System.Math.Sign(firstEdge.Indices[0]) < 0 ? "-" : "") + mesh.Vertices[System.Math.Abs(firstEdge.Indices[0]) - 1].Name),
                System.Math.Sign(firstEdge.Indices[0]) * mesh.Vertices[Math.Abs(firstEdge.Indices[0]) - 1].Position[0],
                mesh.Vertices[Math.Abs(firstEdge.Indices[0]) - 1].Position[1], mesh.Vertices[Math.Abs(firstEdge.Indices[0]) - 1].Position[2]);

            var end1 = new Vertex(((System.Math.Sign(firstEdge.Indices[1]) < 0 ? "-" : "") + mesh.Vertices[System.Math.Abs(firstEdge.Indices[1]) - 1].Name),
                System.Math.Sign(firstEdge.Indices[1]) * mesh.Vertices[Math.Abs(firstEdge.Indices[1]) - 1].Position[0],
                mesh.Vertices[Math.Abs(firstEdge.Indices[1]) - 1].Position[1], mesh.Vertices[Math.Abs(firstEdge.Indices[1]) - 1].Position[2]);

            var start2 = new Vertex(((System.Math.Sign(secondEdge.Indices[0]) < 0 ? "-" : "") + mesh.Vertices[System.Math.Abs(secondEdge.Indices[0]) - 1].Name),
                System.Math.Sign(secondEdge.Indices[0]) * mesh.Vertices[Math.Abs(secondEdge.Indices[0]) - 1].Position[0],
                mesh.Vertices[Math.Abs(secondEdge.Indices[0]) - 1].Position[1], mesh.Vertices[Math.Abs(secondEdge.Indices[0]) - 1].Position[2]);

            var end2 = new Vertex(((System.Math.Sign(secondEdge.Indices[1]) < 0 ? "-" : "") + mesh.Vertices[System.Math.Abs(secondEdge.Indices[1]) - 1].Name),
                System.Math.Sign(secondEdge.Indices[1]) * mesh.Vertices[Math.Abs(secondEdge.Indices[1]) - 1].Position[0],
                mesh.Vertices[Math.Abs(secondEdge.Indices[1]) - 1].Position[1], mesh.Vertices[Math.Abs(secondEdge.Indices[1]) - 1].Position[2]);

            return GeometryMath.Distance(
                first[0], first[1],
                first[2],
                second[0],
                second[1],
                second[2],
                third[0], third[1],
                third[2],
                start1[0],
                start1[1],
                start1[2]) < tolerance &&
                GeometryMath.Distance(
                first[0], first[1],
                first[2], second[0],
                second[1],
                second[2],
                third[0], third[1],
                third[2],
                end1[0],
                end1[1],
                end1[2]) < tolerance &&
                GeometryMath.Distance(
                first[0], first[1],
                first[2], second[0],
                second[1],
                second[2],
                third[0], third[1],
                third[2],
                start2[0],
                start2[1],
                start2[2]) < tolerance &&
                GeometryMath.Distance(
                first[0], first[1],
                first[2], second[0],
                second[1],
                second[2],
                third[0], third[1],
                third[2],
                end2[0],
                end2[1],
                end2[2]) < tolerance;
        }

        /// <summary>
        /// Skips the edge when HasEdge finds it in either orientation, so a pair given as (a,b) and
        /// later (b,a) is stored once.
        /// </summary>
        internal void AddEdge(Edge edge)
        {
            if (!HasEdge(edge))
                edges.Add(edge);
        }

        /// <summary>
        /// Matches the index pair in either order; signs are part of the index, so 3 and -3 are
        /// different vertices.
        /// </summary>
        internal bool HasEdge(Edge edge)
        {
            foreach (var z in edges)
            {
                if (z.Indices[0] == edge.Indices[0] && z.Indices[1] == edge.Indices[1])
                    return true;

                if (z.Indices[1] == edge.Indices[0] && z.Indices[0] == edge.Indices[1]) return true;
            }

            return false;
        }

        /// <summary>
        /// Starts a walk from each stored edge in both directions, extends it one vertex at a time
        /// by the candidate with the smallest signed turn angle, and backtracks from dead ends; a
        /// walk ends when it reaches an earlier chain vertex, and that loop is kept unless a
        /// set-equal loop is already listed.
        /// </summary>
        internal IEnumerable<Cycle> FindCycles()
        {

            var paths = new List<Cycle>();

            for (var ia = 0; ia < edges.Count; ++ia)
            {
                var edge = edges[ia];

                // Walking each edge both ways lets the turn rule trace the loop on either side of
                // that edge.
                foreach (var chain in new[]
                {
                    new List<int>(new[] {edge.Indices[0], edge.Indices[1]}),
                    new List<int>(new[] {edge.Indices[1], edge.Indices[0]})
                })
                {
                    // Vertices popped as dead ends; any edge touching one is no longer offered, so
                    // the walk does not re-enter an exhausted branch.
                    var visited = new List<int>();
                    Cycle path = null;
                    // Stops when a cycle is found or the chain is popped down to one vertex,
                    // meaning no loop was found from this start.
                    while (path == null && chain.Count > 1)
                    {
                        var candidates = new List<Edge>();
                        foreach (var candidate in edges)
                        {
                            // Candidates are edges touching the chain's last vertex; the edge just
                            // walked also qualifies, which is why at least two are needed to go
                            // on.
                            if (candidate.Indices[0] != chain[chain.Count - 1] && candidate.Indices[1] != chain[chain.Count - 1])
                                continue;

                            if (visited.Contains(candidate.Indices[0]) || visited.Contains(candidate.Indices[1]))
                                continue;

                            candidates.Add(candidate);
                        }

                        // Only the incoming edge, or nothing, touches the last vertex: pop it and
                        // mark it visited.
                        if (candidates.Count < 2)
                        {
                            visited.Add(chain[chain.Count - 1]);
                            chain.RemoveAt(chain.Count - 1);
                        }
                        else if (chain.Count > 1)
                        {
                            // e1 is the vertex before the last and e2 the last, giving the
                            // incoming direction e2-e1; these names get no "-" prefix, only X
                            // follows the sign.
                            var e1 = new Vertex(mesh.Vertices[Math.Abs(chain[chain.Count - 2]) - 1].Name, Math.Sign(chain[chain.Count - 2]) * mesh.Vertices[Math.Abs(chain[chain.Count - 2]) - 1].Position[0],
                           mesh.Vertices[Math.Abs(chain[chain.Count - 2]) - 1].Position[1], mesh.Vertices[Math.Abs(chain[chain.Count - 2]) - 1].Position[2]);
                            var e2 = new Vertex(mesh.Vertices[Math.Abs(chain[chain.Count - 1]) - 1].Name, Math.Sign(chain[chain.Count - 1]) * mesh.Vertices[Math.Abs(chain[chain.Count - 1]) - 1].Position[0],
                                mesh.Vertices[Math.Abs(chain[chain.Count - 1]) - 1].Position[1], mesh.Vertices[Math.Abs(chain[chain.Count - 1]) - 1].Position[2]);

                            var z = 0;
                            // 400 is above the 360.0 used to fold the angle below, so the first
                            // candidate whose adjusted angle is not above 360 is taken; z stays 0
                            // if every candidate is skipped.
                            var matchAngle = 400.0;
                            foreach (var next in candidates)
                            {
                                // The candidate's far endpoint, whichever index is not the current
                                // last vertex.
                                var newPoint = next.Indices[0] !=
                                               chain[chain.Count - 1]
                                    ? next.Indices[0]
                                    : next.Indices[1];

                                // IndexOf is -1 for a new vertex and at least chain.Count-2 only
                                // for the previous or current vertex, so this skips only stepping
                                // straight back along the incoming edge; earlier chain vertices
                                // stay eligible and close a loop.
                                if (chain.IndexOf(newPoint) >= chain.Count - 2) continue;

                                var e3 = new Vertex(mesh.Vertices[Math.Abs(newPoint) - 1].Name, Math.Sign(newPoint) * mesh.Vertices[Math.Abs(newPoint) - 1].Position[0],
                                   mesh.Vertices[Math.Abs(newPoint) - 1].Position[1], mesh.Vertices[Math.Abs(newPoint) - 1].Position[2]);
                                var dx1 = e2[0] - e1[0];
                                var dx2 = e3[0] - e2[0];
                                var dy1 = e2[1] - e1[1];
                                var dy2 = e3[1] - e2[1];
                                var dz1 = e2[2] - e1[2];
                                var dz2 = e3[2] - e2[2];

                                // Turn sign from the cross product d1 × d2: its Z component first,
                                // then Y, then X when the earlier ones are exactly 0. For
                                // d1=(1,0,0) and d2=(0,1,0) it is 1; for d2=(0,-1,0) it is -1.
                                var dist = dx1 * dy2 - dx2 * dy1;
                                if (dist == 0)
                                    dist = dz1 * dx2 - dz2 * dx1;
                                if (dist == 0) dist = dy1 * dz2 - dy2 * dz1;

                                var angle =
                                    GeometryMath.Angle(e1[0], e1[1], e1[2], e2[0], e2[1], e2[2], e3[0], e3[1], e3[2]);

                                // Non-negative turns keep the angle and the rest use 360 minus it,
                                // so the smallest value decides which way the walk bends.
                                var angleSoll = dist >= 0 ? angle : 360.0 - angle;

                                if (angleSoll < matchAngle)
                                {
                                    matchAngle = angleSoll;
                                    z = newPoint;
                                }

                            }

                            if (z != 0)
                            {
                                if (chain.Contains(z))
                                {
                                    var u = chain.IndexOf(z);

                                    // u below Count-2 means the loop has at least three vertices;
                                    // the chain from u to the end is the cycle, e.g. chain
                                    // [5,1,2,3] reaching 1 again gives [1,2,3].
                                    if (u < chain.Count - 2)
                                    {
                                        path = new Cycle("cycle", chain.GetRange(u, chain.Count - u).ToArray());
                                    }
                                    else
                                    {
                                        // Otherwise pops back through index u, marking each
                                        // removed vertex visited.
                                        for (var qo = chain.Count - 1; qo >= u; qo--)
                                        {
                                            visited.Add(chain[chain.Count - 1]);
                                            chain.RemoveAt((chain.Count - 1));
                                        }
                                    }
                                }
                                else
                                {
                                    chain.Add(z);
                                }
                            }
                            else
                            {
                                // Every candidate was skipped, so the last vertex is treated as a
                                // dead end.
                                visited.Add(chain[chain.Count - 1]);
                                chain.RemoveAt(chain.Count - 1);
                            }
                        }
                    }
                    if (path != null)
                    {
                        // The same loop can be reached from several start edges and both
                        // directions; ContainsCycle drops set-equal repeats.
                        if (ContainsCycle(paths, path) == false)
                            paths.Add(path);
                    }
                }
            }

            return paths;
        }
    }
}
