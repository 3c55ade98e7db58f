/// <summary>
/// Exported factory returning an unseeded disk ray generator for each center and radius.
/// </summary>
[ExportFactory]
public class RayGeneratorFactory : IRayGeneratorFactory {
    public IRayGenerator CreateRayGenerator(Vector3 center, double radius) {
        return new DiskRayGenerator(center, radius);
    }
}
