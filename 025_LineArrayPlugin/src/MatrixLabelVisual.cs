/*
 * Shows one text label for a matrix output. It is rotated a quarter turn and placed at (0.6,
 * -index), so index 2 sits at (0.6, -2). Its color is read from the theme once, at construction.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
  class MatrixLabelVisual : VisuBase
  {
    private readonly IList<IChartLabel> items;

    public MatrixLabelVisual(string text, int index, IDockPanel theme)
    {
      var label = theme.GetColor("MatrixEdit_Label");
      Orientation = Axis.None;
      Placement.Rotation.Angle = System.Math.PI / 2;
      items= new List<IChartLabel>()
      {
        new ChartLegendItem(text,new Point2D(0.6,-index),label,0.5,
          AxisScale.Centered, true,ChartBorderStyle.None,false,false,0),
      };
    }

    public override ICollection<IChartLabel> Labels => items;

    public override Axis Category => Axis.None;

    public override Axis RenderMode => Axis.None;

    public override Axis Behavior => Axis.None;
  }
}
