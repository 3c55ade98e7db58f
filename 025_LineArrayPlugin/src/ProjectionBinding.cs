/*
 * Keeps a target's translation at the point where the source's local origin lands on the
 * projection plane. UpdateTarget maps the origin to global coordinates, projects it through the
 * plane's extent and writes the result. It runs once in the constructor and again on each source
 * change or plane resize, until Dispose detaches both handlers.
 */
using S4.Core;

namespace LineArrayPlugin
{
  using BoundingBox = DefaultSolver;

  /// <summary>
  /// Keeps the translation of the target at the projected origin of the source.
  /// </summary>
  internal class ProjectionBinding: System.IDisposable
  {
    private readonly ParentPosition target;
    private readonly IExtentSource projection;
    private readonly BoundingBox source;

    public ProjectionBinding(BoundingBox source, IExtentSource projection, ParentPosition target)
    {
      Guard.NotNull(source, "source");
      Guard.NotNull(projection, "projection");
      Guard.NotNull(target, "target");
      this.source = source;
      this.target = target;
      this.projection = projection;
      this.source.Changed += this.UpdateTarget;
      this.projection.Resized += this.UpdateTarget;
      this.UpdateTarget();
    }

    public void Dispose()
    {
      this.source.Changed -= this.UpdateTarget;
      this.projection.Resized -= this.UpdateTarget;
    }

    public void UpdateTarget()
    {
      var origin = this.source.ToGlobal(IPosition.Origin());
      var projected = this.projection.Extent.Map(origin);
      this.target.Transform.Translation = projected;
    }
  }
}
