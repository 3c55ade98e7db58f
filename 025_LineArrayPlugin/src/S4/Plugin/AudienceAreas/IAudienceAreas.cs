/*
 * Declares the read-only view of a project's audience areas that a plugin receives: plain value
 * types for points and surface triangles, and interfaces for areas, their groups and the
 * configuration holding both.
 */
namespace S4.Plugin.AudienceAreas
{
    /// <summary>
    /// Immutable: the coordinates are set only by the constructor, and default(Vector3) is the
    /// origin.
    /// </summary>
    public struct Vector3
    {
        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }

    /// <summary>
    /// One triangle of an audience area's surface, in project coordinates at ear height.
    /// </summary>
    public struct Triangle
    {
        public Triangle(Vector3 a, Vector3 b, Vector3 c)
        {
            A = a;
            B = b;
            C = c;
        }

        public Vector3 A { get; }

        public Vector3 B { get; }

        public Vector3 C { get; }
    }

    /// <summary>
    /// Each area gives its name, an active flag and its ear height beside its triangles; the
    /// triangles are a plain sequence, so a caller that walks them twice reads them twice.
    /// </summary>
    public interface IAudienceArea
    {
        string Name { get; }

        bool IsActive { get; }

        double EarHeight { get; }

        System.Collections.Generic.IEnumerable<Triangle> Triangles { get; }
    }

    public interface IAudienceAreaGroup
    {
        string Name { get; }

        System.Collections.Generic.IEnumerable<IAudienceArea> Areas { get; }
    }

    public interface IAudienceAreasConfiguration
    {
        System.Collections.Generic.IEnumerable<IAudienceArea> Areas { get; }

        System.Collections.Generic.IEnumerable<IAudienceAreaGroup> Groups { get; }
    }

    /// <summary>
    /// The project's audience areas, read afresh on each call.
    /// </summary>
    public interface IAudienceAreas
    {
        IAudienceAreasConfiguration GetCurrentConfiguration();
    }
}
