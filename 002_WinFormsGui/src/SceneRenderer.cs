/*
 * Renders one frame per call. It derives pixel margins from the layout and the device's horizontal
 * DPI, then builds a fresh AxisScaler and ObjectGraph from the ChartFrame. It loads the node
 * sources, paints them with a SceneDrawer and disposes the graph afterwards.
 */
using ModelTransform = AxisScaler;
using ObjectBatch = ObjectGraph;
using PixelBounds = FillStyle;
using ModelSettings = ChartFrame;
using System.Collections.Generic;
using System.Drawing;

internal class SceneRenderer : IRenderer
{
    public void Draw(ICollection<NodeSource> visualObjects, Graphics graphics, ModelSettings metadata)
    {
        // With a DpiX of 96 this is about 3779.5, so a Layout.Left of 0.01 becomes (int)37.8 = 37
        // pixels. The cast truncates, and the vertical margins also use DpiX.
        double res = 39.37007874015748 * graphics.DpiX;
        PixelBounds margin = new PixelBounds((int)(metadata.Layout.Left * res), (int)(metadata.Layout.Right * res), (int)(metadata.Layout.Top * res), (int)(metadata.Layout.Bottom * res));
        ModelTransform modelScreenTransformation = new ModelTransform(metadata.Bounds, metadata.Alignment, metadata.ScaleX, metadata.ScaleY, metadata.Placement, metadata.Width, metadata.Height, margin, metadata.Orientation);
        using (var _visuObjContainer = new ObjectBatch(new TextBoundsProvider(modelScreenTransformation, new TextMeasurer()), metadata.IsEnabled, metadata.Values))
        {
            _visuObjContainer.AddItems(visualObjects);
            var renderer = new SceneDrawer(modelScreenTransformation, _visuObjContainer);
            renderer.Paint(graphics);
        }
    }
}
