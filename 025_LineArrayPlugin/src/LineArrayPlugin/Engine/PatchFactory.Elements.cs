using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The source's elements as its engine model holds them (its ArrayElement items): all of them
    /// (Elements, a copy), their number, a loudspeaker's single one (Element), and the splay angle
    /// below an element. A line array reads them, its geometry slot (Cabinet) and where it is
    /// through Properties, the model itself.
    /// </summary>
    internal partial class PatchFactory
    {
        public IList<ArrayElement> Elements => GetCollection<ArrayElement>().Snapshot();

        public int ElementCount => GetCollection<ArrayElement>().Count;

        /// <summary>A single loudspeaker's element: the first one.</summary>
        public ArrayElement Element => GetCollection<ArrayElement>()[0];

        /// <summary>The line array's properties: its elements, their count and where it is.</summary>
        public PatchFactory Properties => this;

        /// <summary>The line array's geometry slot: the first of the model's array geometries.</summary>
        public ArrayGeometry Cabinet => GetCollection<ArrayGeometry>()[0];

        /// <summary>Where the source is, in the engine's frame.</summary>
        public IEdgeRef Location => state.Position;

        /// <summary>
        /// The source's height (m): from the highest to the lowest point of its elements' outlines,
        /// each placed and turned as the element is (0 without elements).
        /// </summary>
        public double Height
        {
            get
            {
                double top = double.MinValue;
                double bottom = double.MaxValue;
                foreach (ArrayElement element in GetCollection<ArrayElement>())
                {
                    double cos = element.Origin.Elevation.Cos;
                    double sin = element.Origin.Elevation.Sin;
                    foreach (Vector32 point in element.Shape.Points)
                    {
                        double z = element.Offset.Z + point.Z * cos + point.X * sin;
                        top = System.Math.Max(top, z);
                        bottom = System.Math.Min(bottom, z);
                    }
                }
                return top < bottom ? 0.0 : top - bottom;
            }
        }

        /// <summary>The splay angle of the element at the index, in radians.</summary>
        public double GetSplayAngleAt(int index)
        {
            return GetCollection<ArrayElement>()[index].SplayAngleRad;
        }
    }
}
