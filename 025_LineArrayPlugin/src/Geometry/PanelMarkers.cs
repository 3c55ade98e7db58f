// The transient views AppContainer registers for the chart panels (layout, selection, scale,
// cursor, grid, legend and labels). No component takes one yet, so they have no members.
namespace Geometry
{
    internal interface IViewLayout
    {
    }

    internal interface ISelectionView
    {
    }

    internal interface IScaleView
    {
    }

    internal interface ICursorView
    {
    }

    internal interface IGridView
    {
    }

    internal interface ILegendView
    {
    }

    internal interface ILabelView
    {
    }
}

namespace ReportFactoryBase
{
    internal class ViewLayout : Geometry.IViewLayout
    {
    }

    internal class SelectionView : Geometry.ISelectionView
    {
    }

    internal class ScaleView : Geometry.IScaleView
    {
    }

    internal class CursorView : Geometry.ICursorView
    {
    }

    internal class GridView : Geometry.IGridView
    {
    }

    internal class LegendView : Geometry.ILegendView
    {
    }

    internal class LabelView : Geometry.ILabelView
    {
    }
}
