/*
 * Draws a round drag handle for an editable item as a filled, outlined 32-corner polygon in the
 * theme's MouseHandle colors. It watches one selection. While the selection's value equals the
 * item's Payload, the handle counts as dragging, is drawn larger and reports
 * MouseOffWithDragSolid; otherwise it reports MouseOff. Theme events and selection changes both
 * end in onThemeChanged, which rebuilds the single shape and raises OnShapesChanged.
 * updateDragging must run before it so that the size matches the current state.
 */
using System;
using System.Collections.Generic;

using BRASATRA.Drawing.Themes.Interfaces;
using S4.Geometry;

using S4.GUI.Interfaces;


namespace LineArrayPlugin
{
	internal class MouseHandleOverlay : VisuBase, ElementVisuBase, ElementVisu, IDisposable
	{
		public MouseHandleOverlay(
			IDockPanel themeManager,
			int zIndex, 
			IEditableItem item,
			IObjectCollection selection)
		{
			Guard.NotNull(item);
			Guard.NotNull(selection);

			this.themeManager = themeManager;
			this.themeManager.ThemeChanged += onThemeChanged;
			this.themeManager.ColorsRemovedFromCache += onThemeChanged;

			this.zIndex = zIndex;

			this.item = item;
			this.selection = selection;
			this.selection.ValueChanged += onSingleSelectionChanged;

			updateDragging();
			onThemeChanged();
		}

		public override ICollection<IBorderShape> LabelShapes
		{
			get
			{
				return shapes;
			}
		}

		public override Axis RenderLayer
		{
			get
			{
				return Axis.Overlay;
			}
		}

		public override int ZIndex
		{
			get
			{
				return zIndex;
			}
		}

		public override ColorRole State
		{
			get
			{
				return state;
			}
		}

		public void Dispose()
		{
			selection.ValueChanged -= onSingleSelectionChanged;
			themeManager.ThemeChanged -= onThemeChanged;
			themeManager.ColorsRemovedFromCache -= onThemeChanged;
		}

		private void onThemeChanged(List<long> ids)
		{
			onThemeChanged();
		}

		private void onThemeChanged()
		{
			shapes.Clear();

			backgroundColor = themeManager.GetColor("MouseHandleBackground");
			outlineColor = themeManager.GetColor("MouseHandleOutline");

			// The radius is 0.0013 while dragging and 0.0008 otherwise, and all vertices lie on a
			// circle of this radius.
			double halfSize = this.isDragging ? 0.0013 : 0.0008;

			int cornersCount = 32;
			List<Point2D> vertices = new List<Point2D>();
			// Corners run from 0 to 31, one every 1/32 turn, so no point repeats the start. For
			// example, corner 8 is at (0, halfSize).
			for (int corner = 0; corner < cornersCount; corner++)
			{
				vertices.Add(new Point2D(halfSize * Math.Cos((double)corner / cornersCount * 2 * Math.PI), halfSize * Math.Sin((double)corner / cornersCount * 2 * Math.PI)));
			}

			IBorderShape loopEntry = new ArrowShape(new PointList(vertices), backgroundColor, outlineColor, 0.001, FillMode.Solid, LineCap.Inside);
			shapes.Add(loopEntry);

			// EVENT INVOKE
			base.OnShapesChanged();
		}

		private void onSingleSelectionChanged(object selectedObject)
		{
			updateDragging();
			onThemeChanged();
		}

		private void updateDragging()
		{
			// Re-evaluated on every selection change, so the handle stops counting as dragging
			// once the selection moves to another object.
			isDragging = selection.Value == item.Payload;
			state = isDragging ? ColorRole.MouseOffWithDragSolid : ColorRole.MouseOff;

			// EVENT INVOKE
			base.OnStateChanged();
		}

		private IColorSetting backgroundColor;
		private IColorSetting outlineColor;
		private IEditableItem item;
		private readonly IObjectCollection selection;
		private bool isDragging;
		private ColorRole state;

		private readonly IDockPanel themeManager;
		private readonly int zIndex;
		private readonly List<IBorderShape> shapes = new List<IBorderShape>();
	}
}
