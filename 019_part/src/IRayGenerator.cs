/*
 * Supplies one ray per call from a random ray source.
 */
using BRASATRA.Geometry;

public interface IRayGenerator {
    Ray NextRay();
}
