using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A named corner of a box outline mesh. Position holds x, y, z; a mirrored vertex also stands
    /// reflected across x = 0.
    /// </summary>
    public class Vertex
    {
        public Vertex(string name, double x, double y, double z)
        {
            Name = name;
            Position = new[] { x, y, z };
        }

        public string Name { get; }

        public double[] Position { get; }

        public bool IsMirrored { get; set; }

        /// <summary>True for a mirrored vertex (its face normals are reversed).</summary>
        public bool rnyv => IsMirrored;

        public double this[int index] => Position[index];

        public double get_gtif(int index)
        {
            return Position[index];
        }

        /// <summary>The position as a location.</summary>
        public Location2 gtif => new Location2(Position[0], Position[1], Position[2]);
    }

    /// <summary>
    /// A named line between two vertices of a mesh. The indices are 1-based, and a negative one
    /// stands for the mirrored vertex; a mirrored edge also stands reflected across x = 0.
    /// </summary>
    public class Edge
    {
        public Edge(string name, int start, int end)
        {
            Name = name;
            VertexIndices = new[] { start, end };
        }

        public string Name { get; }

        public int[] VertexIndices { get; }

        public int[] Indices => VertexIndices;

        public bool IsMirrored { get; set; }

        /// <summary>True for a mirrored edge.</summary>
        public bool rnyv => IsMirrored;

        public int this[int index] => VertexIndices[index];
    }

    /// <summary>The edges of a mesh, in order.</summary>
    public class EdgeList : List<Edge>
    {
    }

    /// <summary>
    /// A closed loop through vertices of a mesh (signed 1-based indices, as in Edge).
    /// </summary>
    public class Cycle
    {
        public Cycle(string name, int[] vertexIndices)
        {
            Name = name;
            VertexIndices = vertexIndices;
        }

        public string Name { get; }

        public int[] VertexIndices { get; }

        public int[] Indices => VertexIndices;
    }

    /// <summary>
    /// The outline mesh of a loudspeaker box: its vertices, the edges between them and the closed
    /// cycles (faces) they form. The views project it to draw the box's contour.
    /// </summary>
    public class Mesh
    {
        public List<Vertex> Vertices { get; } = new List<Vertex>();

        public EdgeList Edges { get; } = new EdgeList();

        public List<Cycle> Cycles { get; } = new List<Cycle>();

        /// <summary>A copy of the mesh whose vertices, edges and cycles can be changed apart.</summary>
        public Mesh ckto()
        {
            var copy = new Mesh();
            foreach (Vertex vertex in Vertices)
            {
                copy.Vertices.Add(new Vertex(vertex.Name, vertex.Position[0], vertex.Position[1], vertex.Position[2]) { IsMirrored = vertex.IsMirrored });
            }

            foreach (Edge edge in Edges)
            {
                copy.Edges.Add(new Edge(edge.Name, edge.VertexIndices[0], edge.VertexIndices[1]) { IsMirrored = edge.IsMirrored });
            }

            foreach (Cycle cycle in Cycles)
            {
                copy.Cycles.Add(new Cycle(cycle.Name, (int[])cycle.VertexIndices.Clone()));
            }

            return copy;
        }

        /// <summary>
        /// The vertices, as the system definition's model names them (over the same list, so a
        /// vertex set through it changes the mesh).
        /// </summary>
        internal SpeakerArray nxaf => new SpeakerArray(Vertices);
    }

    /// <summary>
    /// The vertices of a box's outline mesh, by index (count vdhk, get_vdhk, set_vdhk).
    /// </summary>
    internal class SpeakerArray : ItemList<Vertex>
    {
        public SpeakerArray(List<Vertex> vertices)
            : base(vertices)
        {
        }

        public void set_vdhk(int index, Vertex vertex)
        {
            Set(index, vertex);
        }
    }
}
