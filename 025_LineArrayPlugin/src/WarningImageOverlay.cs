/*
 * Shows the theme's warning image centred at a fixed position, one z level above Index16. The
 * image shape is created once in the constructor, using the picture's width and height at that
 * time. Theme changes only swap in the new picture and raise OnShapesChanged. Dispose detaches the
 * theme handlers and passes the image shape to the point sink.
 */
using System;
using System.Collections.Generic;
using S4.Geometry;
using BRASATRA.Drawing.Themes.Interfaces;

namespace LineArrayPlugin
{
	internal class WarningImageOverlay : VisuBase, ElementVisuBase, ElementVisu, IDisposable
	{
		public WarningImageOverlay(IDockPanel themeManager, IChannelIndices layerInfo, Point2D position, IPointSink pointSink)
		{
			SortingAxis = Axis.Overlay;
			this.themeManager = themeManager;
			this.themeManager.ThemeChanged += onThemeChanged;
			this.themeManager.ColorsRemovedFromCache += onThemeChanged;
			this.layerInfo = layerInfo;
			this.position = position;
			this.pointSink = pointSink;
			// The image must be loaded before createImageObject reads its size.
			updateImage();
			createImageObject();
		}

		public void Dispose()
		{
			themeManager.ThemeChanged -= onThemeChanged;
			themeManager.ColorsRemovedFromCache -= onThemeChanged;
			pointSink.Accept(imageShape);
		}

		public override int ZIndex
		{
			// Index16 + 1 puts the image one level above content drawn at Index16, such as the
			// crossing area overlays.
			get { return layerInfo.Index16 + 1; }
		}

		public override Axis ElementLayer
		{
			get { return Axis.Overlay; }
		}

		public override ICollection<IWarningElement> Elements
		{
			get { return elements; }
		}

		private void onThemeChanged()
		{
			updateTheme();
		}

		private void onThemeChanged(List<long> ids)
		{
			updateTheme();
		}

		private void updateTheme()
		{
			updateImage();

			// Reuses the existing shape, so the drawn size stays that of the image loaded at
			// construction.
			imageShape.Picture = image.Picture;

			// EVENT INVOKE
			base.OnShapesChanged();
		}

		private void updateImage()
		{
			image = themeManager.GetImage("warning");
		}

		private void createImageObject()
		{
			double imageWidth = image.Picture.Width;
			double imageHeight = image.Picture.Height;

			imageShape = new ImageVisuShape(
				image.Picture,
				imageWidth,
				imageHeight,
				position,
				AxisScale.Center,
				1.0);

			elements.Add(imageShape);
		}

		private readonly List<IWarningElement> elements = new List<IWarningElement>();

		private readonly IDockPanel themeManager;
		private readonly IChannelIndices layerInfo;
		private readonly Point2D position;
		private readonly IPointSink pointSink;
		private ImageVisuShape imageShape;
		private ResourceImage image;
	}
}
