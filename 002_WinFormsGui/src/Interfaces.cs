using System;
using System.Collections.Generic;

/// <summary>
/// Measures a text item; the box is per unit of font size and already offset for its alignment.
/// </summary>
public interface ITextMeasurer
{
    BoundingBox MeasureText(TextItem textField);
}

public interface IMeasurerFactory
{
    ITextMeasurer CreateMeasurer();
}

public interface IModelFactory
{
    IModel Create();
}

/// <summary>
/// A scene shown in a view: layers are added and removed by key, and the view repaints on each
/// change.
/// </summary>
public interface IModel
{
    IVisualObject Transform { get; }

    object View { get; }

    void AddItems(IEnumerable<NodeSource> items);

    void RemoveItems(IEnumerable<ObjectId> keys);
}

/// <summary>
/// A view that can be asked to repaint and tells its size and when it is resized.
/// </summary>
public interface IRedrawable
{
    void QueueRepainting();

    int ViewWidth { get; }

    int ViewHeight { get; }

    event Action Resized;
}
