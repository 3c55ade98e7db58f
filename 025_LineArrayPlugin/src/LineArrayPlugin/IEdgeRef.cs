// The views name the engine-frame point Location2.
global using Location2 = LineArrayPlugin.IEdgeRef;

namespace LineArrayPlugin
{
    /// <summary>
    /// A point in the loudspeaker data engine's frame (metres), as a box position or a receiver
    /// position is handed to it; also read by index (0 = X, 1 = Y, 2 = Z).
    /// </summary>
    public class IEdgeRef
    {
        public IEdgeRef(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        /// <summary>The same point as the views' Point3D (no axis swap).</summary>
        public static implicit operator Point3D(IEdgeRef point)
        {
            return new Point3D(point.X, point.Y, point.Z);
        }

        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return X;
                    case 1:
                        return Y;
                    case 2:
                        return Z;
                    default:
                        throw new System.ArgumentOutOfRangeException(nameof(index));
                }
            }
        }
    }
}
