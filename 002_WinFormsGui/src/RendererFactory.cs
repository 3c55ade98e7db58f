/// <summary>
/// Returns a new SceneRenderer, a class with no fields, on every call.
/// </summary>
public class RendererFactory : IRendererFactory
{
    public IRenderer CreateRenderer()
    {
        return new SceneRenderer();
    }
}
