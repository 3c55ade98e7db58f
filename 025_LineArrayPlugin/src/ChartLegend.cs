/*
 * Draws a horizontal measuring line one cell wide, with an arrowhead at each end, in the legend
 * text color. The cell width is startPointOffset divided by coordinateSystem.X. redraw therefore
 * runs on construction, when X changes, when SetWidth supplies a new offset, and when either color
 * event fires. Slot 0 of the line list and slots 0 and 1 of the mark list are overwritten on each
 * redraw, never appended to.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
	internal class ChartLegend : VisuBase
	{
		#region Construction
		internal ChartLegend(double startPointOffset, IPoint2D coordinateSystem,
			IDockPanel regionColorSet, int x2Left)
		{
			this.coordinateSystem = coordinateSystem;
			this.startPointOffset = startPointOffset;
			this.coordinateSystem.XChanged += redraw;

			this.regionColorSet = regionColorSet;
			this.x2Left = x2Left;
			this.regionColorSet.laxy += onColorsChanged;
			this.regionColorSet.laxz += onColorsChanged;

			// The color is read first because every shape the setters build takes headerColor.
			updateColor();
			initializeGraphicObjects();
			redraw();
		}
		#endregion

		#region Interface

		public override int Order => x2Left;

		public override ICollection<Shape> Lines => distanceGraphicObject;

		public override ICollection<Visu2> Marks => arrowHeadVisu;

		public override Axis HorizontalAlignment => Axis.Center;

		public override Axis VerticalAlignment => Axis.Start;

		public override Axis Anchor => Axis.Start;

		#endregion

		#region Private Handles region color events
		private void updateColor()
		{
			headerColor = regionColorSet.GetColor("Charts_LegendTextColor");
		}

		private void onColorsChanged()
		{
			updateColor();
			redraw();
		}

		/// <summary>
		/// Does the same as the parameterless overload and ignores the list. Each color event binds
		/// to the overload that matches its delegate type.
		/// </summary>
		private void onColorsChanged(List<long> changedColors)
		{
			updateColor();
			redraw();
		}
		#endregion Private Handles region color events

		#region Private Provide a graphical representation

		private void initializeGraphicObjects()
		{
			// Null placeholders give the lists their fixed slots. The setters assign by index, and
			// assigning past Count would throw ArgumentOutOfRangeException.
			distanceGraphicObject.Add(null);
			arrowHeadVisu.Add(null);
			arrowHeadVisu.Add(null);
			setHorizontalAxisVisibility(new Point2D(), new Point2D());
			setVerticalAxisVisibility(0, new Point2D[3]);
			setVerticalAxisVisibility(1, new Point2D[3]);
		}

		private void setVerticalAxisVisibility(int index, params Point2D[] points)
		{
			arrowHeadVisu[index] = new ColorizedVisu(headerColor, new PointList(points));
		}

		private void setHorizontalAxisVisibility(Point2D start, Point2D end)
		{
			distanceGraphicObject[0] = new OutlineVisu(new List<Point2D> { start, end },
				headerColor, lineWidth, FillMode.Default, LineCap.Flat);
		}

		private void redraw()
		{
			// Example: an offset of 0.1 and an X of 4 give a cellWidth of 0.025 and an origin of
			// (-0.0125, -0.0025). The line then runs from x -0.0123 to 0.0123 at y 0.0025,
			// centered on 0. An X of zero gives an infinite or NaN width, since double division
			// does not throw.
			var cellWidth = startPointOffset / coordinateSystem.X;
			var horizontalAxisOriginCoordinates = new Point2D(-0.5 * cellWidth, -arkiArrowSideMargin);

			setHorizontalAxisVisibility(horizontalAxisOriginCoordinates + new Point2D(horiontalAxisMargin, 5 / 1000.0), horizontalAxisOriginCoordinates + new Point2D(cellWidth - horiontalAxisMargin, 5 / 1000.0));
			// Each arrowhead is a three-point chevron. Its middle point sits on the line's end at
			// height 0.005, and the outer two sit 0.001 inward and 0.001 above and below it, so
			// mark 0 points left and mark 1 points right.
			setVerticalAxisVisibility(0, horizontalAxisOriginCoordinates + new Point2D(1 / 1000.0, 4 / 1000.0), horizontalAxisOriginCoordinates + new Point2D(0, 5 / 1000.0), horizontalAxisOriginCoordinates + new Point2D(1 / 1000.0, 6 / 1000.0));
			setVerticalAxisVisibility(1, horizontalAxisOriginCoordinates + new Point2D(cellWidth - 1 / 1000.0, 4 / 1000.0), horizontalAxisOriginCoordinates + new Point2D(cellWidth, 5 / 1000.0), horizontalAxisOriginCoordinates + new Point2D(cellWidth - 1 / 1000.0, 6 / 1000.0));

			qkol();
		}

		internal void SetWidth(double value)
		{
			startPointOffset = value;
			redraw();
		}
		#endregion

		#region Fields
		private const double arkiArrowSideMargin = 2.5 / 1000.0;

		private const double horiontalAxisMargin = 2 / 10000.0;

		private const double lineWidth = 2 / 10000.0;

		private readonly int x2Left;

		private readonly List<Shape> distanceGraphicObject = new List<Shape>(1);
		private readonly List<Visu2> arrowHeadVisu = new List<Visu2>(2);

		private readonly IDockPanel regionColorSet;
		private readonly IPoint2D coordinateSystem;

		private IColorSetting headerColor;
		private double startPointOffset;
		#endregion
	}
}
