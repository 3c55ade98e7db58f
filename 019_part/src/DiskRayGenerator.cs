/*
 * Generates random rays that start outside a sphere of the given radius around a center and head
 * toward it. For each ray, the sphere sampler supplies a uniform direction, and rejection sampling
 * supplies a uniform point in the unit disk. That point is placed on a disk of the given radius
 * through the center, perpendicular to the direction, and then moved back 2.1 radii along the
 * direction.
 */
using BRASATRA.Geometry;
using BRASATRA.Geometry.Extensions;

public class DiskRayGenerator : IRayGenerator {
    private readonly XorShift128Plus random;
    private readonly Vector3 center;
    private readonly double radius;
    private readonly PolarNormalSampler directionSampler;

    public DiskRayGenerator(Vector3 center, double radius) {
        this.radius = radius;
        this.center = center;
        random = new XorShift128Plus();
        directionSampler = new PolarNormalSampler();
    }

    /// <summary>
    /// The direction sampler receives a seed derived from the same one, so seeded generators replay
    /// the same rays while the two random streams start from different states.
    /// </summary>
    public DiskRayGenerator(Vector3 center, double radius, int seed) {
        this.radius = radius;
        this.center = center;
        random = new XorShift128Plus(seed);
        directionSampler = new PolarNormalSampler(seed ^ 719637);
    }

    public Ray NextRay() {
        double x;
        double y;
        // Rejection keeps the points of the square [−1,1]² that fall in the unit circle, about 79%
        // of draws, which makes the accepted point uniform over the disk.
        do {
            x = NextUniform();
            y = NextUniform();
        }
        while (!(x * x + y * y <= 1.0));
        Vector3 direction = directionSampler.NextDirection();
        Vector3 normal = direction.CreateOrthogonalNormal();
        Vector3 binormal = direction.Cross(normal);
        // Shifting back 2.1 radii puts every origin more than one radius from the center, so the
        // whole sphere lies ahead of the ray's start.
        return new Ray(normal * x * radius + binormal * y * radius + center - 2.1 * radius * direction, direction);
    }

    /// <summary>
    /// Divides by 2^64 to get a value in [0,1], then maps it to [−1,1].
    /// </summary>
    private double NextUniform() {
        ulong raw = random.NextUInt64();
        double unit = (double)raw / 1.8446744073709552E+19;
        return 2.0 * unit - 1.0;
    }
}
