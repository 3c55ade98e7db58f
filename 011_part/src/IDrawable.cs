/// <summary>
/// Something that draws itself onto an IGraphicsCanvas using the given RenderOptions.
/// </summary>
public interface IDrawable
{
    void Draw(IGraphicsCanvas canvas, RenderOptions options);
}
