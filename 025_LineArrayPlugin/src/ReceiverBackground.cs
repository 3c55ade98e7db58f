/*
 * Draws a receiver's filled flag. The fill hue is one of nine configured background colors, chosen
 * by the source's Index. The opacity reflects two states: whether the source is the selected item,
 * and whether it is the value held by set_at_the_limit. Selection and color changes rebuild the
 * shape, while a flag change only updates the existing shape's qjva and fill in place. Dispose
 * detaches the four event handlers.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
	internal class ReceiverBackground : VisuBase, ElementVisuBase, ElementVisu, IDisposable
	{
		#region Construction

		internal ReceiverBackground(IPlacedItem soundSource, IObjectCollection selectedItem, IObjectCollection set_at_the_limit,
			IDockPanel regionColorSet, IChannelIndices layerInfo)
		{
			this.layerInfo = layerInfo.Index17;

			this.soundSource = soundSource;

			this.selectedItem = selectedItem;
			this.selectedItem.ValueChanged += onSelectionChanged;

			this.set_at_the_limit = set_at_the_limit;
			this.set_at_the_limit.ValueChanged += onFlagChanged;
			is_flag = set_at_the_limit.Value == soundSource.Payload;

			this.regionColorSet = regionColorSet;
			this.regionColorSet.laxy += onColorsChanged;
			this.regionColorSet.laxz += onColorsChanged;

			// Mode and colors must be set before refreshGraphics, because getFlagColor reads both
			// mode and darkness_list.
			updateMode();
			loadColors();
			refreshGraphics();
		}

		#endregion

		#region Interface

		public override ColorRole State => mode;

		public override int Order => layerInfo;

		public override ICollection<IBorderShape> Fills => graphicObjects;

		public override Axis HorizontalAlignment => Axis.Center;

		public override Axis VerticalAlignment => Axis.End;

		public override Axis Anchor => Axis.Start;

		#endregion

		#region IDisposable interface

		public void Dispose()
		{
			selectedItem.ValueChanged -= onSelectionChanged;
			set_at_the_limit.ValueChanged -= onFlagChanged;
			regionColorSet.laxy -= onColorsChanged;
			regionColorSet.laxz -= onColorsChanged;
		}
		#endregion

		#region Private Handles sound source and region color events

		private void onColorsChanged()
		{
			loadColors();
			refreshGraphics();
		}

		private void onColorsChanged(List<long> changedColors)
		{
			loadColors();
			refreshGraphics();
		}

		private void updateMode()
		{
			ColorRole newMode = selectedItem.Value == soundSource.Payload ? ColorRole.Highlighted : ColorRole.Normal;
			// Returning early on an unchanged mode keeps NotifyStateChanged from firing when
			// nothing changed.
			if (newMode == mode)
				return;

			mode = newMode;
			NotifyStateChanged();
		}

		private void loadColors()
		{
			flagBorderColor = regionColorSet.GetColor("Receiver_FlagOutlineColor");
			darkness_list = new List<IColorSetting>()
			{
				regionColorSet.GetColor("Receiver_BackgroundColor_1"),
				regionColorSet.GetColor("Receiver_BackgroundColor_2"),
				regionColorSet.GetColor("Receiver_BackgroundColor_3"),
				regionColorSet.GetColor("Receiver_BackgroundColor_4"),
				regionColorSet.GetColor("Receiver_BackgroundColor_5"),
				regionColorSet.GetColor("Receiver_BackgroundColor_6"),
				regionColorSet.GetColor("Receiver_BackgroundColor_7"),
				regionColorSet.GetColor("Receiver_BackgroundColor_8"),
				regionColorSet.GetColor("Receiver_BackgroundColor_9")
			};
		}

		private void onSelectionChanged(object sender)
		{
			updateMode();
			refreshGraphics();
		}

		private void onFlagChanged(object sender)
		{
			bool checkIfPower = set_at_the_limit.Value == soundSource.Payload;
			if (checkIfPower == is_flag)
				return;

			is_flag = checkIfPower;
			// The constructor's refreshGraphics has already set draggableShape, so here it is
			// edited in place rather than rebuilt.
			draggableShape.qjva = is_flag ? 2 : 1;
			draggableShape.qjvd = getFlagColor();

			Invalidate();
		}

		private IColorSetting getFlagColor()
		{
			var liNumber = soundSource.Index;
			// Maps any Index into 0 to 8. Index 1 gives 0, 9 gives 8 and 10 wraps to 0, while 0
			// gives the absolute value of -1 % 9, which is 1.
			liNumber = System.Math.Abs((liNumber - 1) % 9);
			var currentColor = darkness_list[liNumber];

			// Opacity rises with state: 120 for neither flag nor highlight, 160 for flag only, 215
			// for highlight only, and 255 for both.
			int alfa;
			if (!is_flag && mode != ColorRole.Highlighted)
				alfa = 120;
			else if (is_flag && mode != ColorRole.Highlighted)
				alfa = 160;
			else if (!is_flag && mode == ColorRole.Highlighted)
				alfa = 215;
			else
				alfa = 255;

			// Color.FromArgb keeps the red, green and blue of the base color and replaces only its
			// alpha.
			return new ColorBrush(System.Drawing.Color.FromArgb(alfa, currentColor.ipxs));
		}
		#endregion

		#region Private Provide a graphical representation for the flag

		private void refreshGraphics()
		{
			// Clearing first keeps Fills at a single shape. draggableShape is replaced too, so
			// later flag changes edit the new shape.
			graphicObjects.Clear();

			draggableShape = new ArrowShape(OutlineShapes.CreateFlagOutline(), getFlagColor(), flagBorderColor, 1.0, FillMode.Default, LineCap.Flat);

			graphicObjects.Add(draggableShape);

			Invalidate();
		}
		#endregion

		#region Fields

		private readonly int layerInfo;
		private readonly IDockPanel regionColorSet;
		private readonly List<IBorderShape> graphicObjects = new List<IBorderShape>();

		private readonly IObjectCollection selectedItem;
		private readonly IObjectCollection set_at_the_limit;
		private readonly IPlacedItem soundSource;

		private ColorRole mode;
		private bool is_flag;
		private IColorSetting flagBorderColor;
		private ArrowShape draggableShape;

		private List<IColorSetting> darkness_list;

		#endregion
	}
}
