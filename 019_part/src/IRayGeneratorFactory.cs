/// <summary>
/// Creates a ray generator for a given center and radius.
/// </summary>
public interface IRayGeneratorFactory {
    IRayGenerator CreateRayGenerator(Vector3 center, double radius);
}
