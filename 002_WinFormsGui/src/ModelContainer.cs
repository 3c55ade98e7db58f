using System;
using System.Collections.Generic;

/// <summary>
/// Ties a transform, a view and the layers it shows together: the transform is sized to the view,
/// and any change of the layers or the transform asks the view to repaint.
/// </summary>
public class ModelContainer : IModel
{
    private readonly IVisualObject transform;
    private readonly IRedrawable view;
    private readonly ObjectGraph layers;

    public ModelContainer(IVisualObject transform, IRedrawable view, ObjectGraph layers)
    {
        this.transform = transform;
        this.view = view;
        this.layers = layers;
        view.Resized += () => transform.Offset = new Tuple<int, int>(view.ViewWidth, view.ViewHeight);
        transform.Modified += () =>
        {
            layers.Refresh();
            view.QueueRepainting();
        };
        layers.Changed += view.QueueRepainting;
    }

    public IVisualObject Transform => transform;

    public object View => view;

    public void AddItems(IEnumerable<NodeSource> items) => layers.AddItems(items);

    public void RemoveItems(IEnumerable<ObjectId> keys) => layers.RemoveItems(keys);
}
