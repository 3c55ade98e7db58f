using System.Collections.Generic;
using System.Drawing;

internal class SceneRenderer : IRenderer
{
    public void Draw(ICollection<IVisualObject> visualObjects, Graphics graphics, ModelSettings metadata)
    {
        // Margins are multiplied by res and truncated to whole pixels. At 96 DPI res is about
        // 3779.5, so a margin of 0.01 becomes 37 pixels.
        double res = 39.37007874015748 * graphics.DpiX;
        PixelBounds margin = new PixelBounds((int)(metadata.actd.awqm * res), (int)(metadata.actd.awqn * res), (int)(metadata.actd.awqo * res), (int)(metadata.actd.awqp * res));
        ModelTransform modelScreenTransformation = new ModelTransform(metadata.actc, metadata.acte, metadata.acsw, metadata.acsx, metadata.actf, metadata.acsy, metadata.acsz, margin, metadata.acth);
        // The batch is disposed when the using block ends, so painting must finish inside it.
        using (var _visuObjContainer = new ObjectBatch(new TextBoundsProvider(modelScreenTransformation, new TextMeasurer()), metadata.acta, metadata.actb))
        {
            _visuObjContainer.fbqm(visualObjects);
            var renderer = new SceneDrawer(modelScreenTransformation, _visuObjContainer);
            renderer.Paint(graphics);
        }
    }
}
