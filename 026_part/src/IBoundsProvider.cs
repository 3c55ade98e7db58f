/*
 * Supplies a label's bounding box for given bounds and render options.
 */
using Anchor = BoundingBox;
using CellIndex = TextLabelBase;
using NodeScope = Bounds;
public interface IBoundsProvider
{
    Anchor GetBounds(CellIndex cell, NodeScope scope, RenderOptions options);
}
