namespace BRASATRA.Geometry
{
    /// <summary>
    /// A ray: a start point and the direction it runs in.
    /// </summary>
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            Origin = origin;
            Direction = direction;
        }

        public Vector3 Origin { get; }

        public Vector3 Direction { get; }
    }
}
