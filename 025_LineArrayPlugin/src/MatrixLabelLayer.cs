/*
 * Shows one text label for a matrix row, colored from the "MatrixEdit_Label" resource and anchored
 * at x = -0.6, y = -row, just left of the grid lines that start at x = -0.5.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class MatrixLabelLayer : VisuBase
    {
        public MatrixLabelLayer(string text, int row, IDockPanel resources)
        {
            IColorSetting tmp = resources.GetColor("MatrixEdit_Label");
            Alignment = Axis.None;
            labels = new List<IChartLabel> { new ChartLegendItem(text, new Point2D(-0.6, -row), tmp, 0.5, AxisScale.Right, false, ChartBorderStyle.None, false, false, 0) };
        }

        private IList<IChartLabel> labels;
        public override ICollection<IChartLabel> Labels => labels;

        public override Axis Fill => Axis.None;

        public override Axis Stroke => Axis.None;

        public override Axis Hover => Axis.None;
    }
}
