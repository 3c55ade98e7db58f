/*
 * Drives a chart of a sound-source input matrix, with a discrete selector whose labels number the
 * outputs and whose selected index stands for the input count. Changes go both ways: picking an
 * index sets InputCount, and matrix change flags refresh the selection, labels and chart bounds.
 * The constructor fills labels and selection before the chart field is set and calls UpdateBounds
 * only after it, because UpdateBounds reads chart.
 */
using System.Linq;

namespace LineArrayPlugin
{
    internal class ArrayViewController : IContent
    {
        private readonly SoundSourceInputMatrix matrix;
        private readonly Geometry.ChartView view;
        private readonly IChartContainer chart;
        private ElementContainer container;

        public ArrayViewController(IDocumentSession session, Geometry.ChartViewSource viewSource, IDockPanel dockPanel)
        {
            matrix = session.Model;
            view = viewSource.CreateView();
            UpdateLabels();
            UpdateSelection();
            view.SelectionChanged += new System.Action<int>(OnSelectionChanged);
            view.ResetRequested += new System.Action(OnResetRequested);
            matrix.Changed += new System.Action<SoundSourceInputMatrix.ChangeFlags>(OnMatrixChanged);
            chart = view.Chart;
            chart.Kind = AxisKind.Discrete;
            chart.Scale = AxisScale.Integer;
            UpdateBounds();
            MatrixSelection selection = new MatrixSelection();
            chart.AddVisuals(new System.Collections.Generic.List<ElementVisu>() { new ArrayLayoutVisual(matrix, dockPanel), new MatrixShadowLayer(selection, dockPanel) });
            container = new ElementContainer();
            container.AddItems(new System.Collections.Generic.List<IItemMirror>() { new MatrixGrid(matrix, selection, container.Options) });
            chart.AddElement(container);
        }

        public object GetContent()
        {
            return view.GetControl();
        }

        private void OnResetRequested()
        {
            // Reset makes the input count equal to the output count, then calls Refresh on the
            // matrix.
            matrix.InputCount = matrix.OutputCount;
            matrix.Refresh();
        }

        private void UpdateBounds()
        {
            // Bounds leave three units left of column 0 and seven above row 0, and grow with the
            // matrix: 4 outputs and 2 inputs give a view from (-3, -2) to (4, 7).
            chart.View.Min = new Point2D(-3d, -(double)(matrix.InputCount));
            chart.View.Max = new Point2D((double)(matrix.OutputCount), 7d);
        }

        private void OnMatrixChanged(SoundSourceInputMatrix.ChangeFlags flags)
        {
            if (flags.HasFlag(SoundSourceInputMatrix.ChangeFlags.InputsChanged))
            {
                UpdateSelection();
                UpdateBounds();
            }

            if (flags.HasFlag(SoundSourceInputMatrix.ChangeFlags.OutputsChanged))
            {
                UpdateLabels();
                UpdateBounds();
            }
        }

        private void UpdateLabels()
        {
            int count = matrix.OutputCount;
            // Labels run "1" to OutputCount; with zero outputs the sequence is empty.
            view.Labels = (from int number in Enumerable.Range(1, count) select number.ToString()).Cast<string>();
        }

        private void UpdateSelection()
        {
            // The selected index is zero-based while InputCount counts from 1, so 3 inputs select
            // index 2; OnSelectionChanged applies the reverse mapping.
            view.SelectedIndex = matrix.InputCount - 1;
        }

        private void OnSelectionChanged(int index)
        {
            matrix.InputCount = view.SelectedIndex + 1;
        }
    }
}
