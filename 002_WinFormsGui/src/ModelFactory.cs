/*
 * Wires one model: a single AxisScaler serves text bounds, drawing and the ModelContainer, and one
 * ObjectGraph is both drawn and held.
 */
using ModelTransform = AxisScaler;
using ObjectBatch = ObjectGraph;
using System.Windows.Forms;

public class ModelFactory : IModelFactory
{
    public IModel Create()
    {
        var transf = new ModelTransform();
        var container = new ObjectBatch(new TextBoundsProvider(transf, new TextMeasurer()), true);

        IRedrawable rendererResolver = new Visualizer2DControl(new SceneDrawer(transf, container));

        return new ModelContainer(transf, rendererResolver, container);
    }
}
