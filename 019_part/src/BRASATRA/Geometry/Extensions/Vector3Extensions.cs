using System;

namespace BRASATRA.Geometry.Extensions
{
    public static class Vector3Extensions
    {
        /// <summary>
        /// A unit vector at right angles to the given one: the given vector crossed with the axis it
        /// is least aligned with, normalised.
        /// </summary>
        public static Vector3 CreateOrthogonalNormal(this Vector3 vector)
        {
            double x = Math.Abs(vector.X);
            double y = Math.Abs(vector.Y);
            double z = Math.Abs(vector.Z);
            Vector3 axis = x <= y && x <= z ? new Vector3(1, 0, 0)
                : y <= z ? new Vector3(0, 1, 0)
                : new Vector3(0, 0, 1);
            Vector3 normal = vector.Cross(axis);
            return normal * (1.0 / Math.Sqrt(normal.LengthSquared));
        }
    }
}
