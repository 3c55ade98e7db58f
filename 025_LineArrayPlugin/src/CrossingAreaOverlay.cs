/*
 * Draws a crossing warning at an area's position: a circle of radius CircleRadius, a rectangular
 * caption background sized from the theme's warning image, and a warning sign child made by the
 * wire source. The overlay's transform is moved to area.Position whenever the area changes, so all
 * geometry is built around the origin. On theme changes the colors and image size are re-read, the
 * existing circle and caption are recolored, and OnShapesChanged is raised; the geometry itself is
 * built only once, in the constructor. Dispose detaches the handlers and disposes the warning
 * sign.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using S4.GUI.Interfaces;
using S4.Geometry;

namespace LineArrayPlugin
{
    /// <summary>
    /// A circle around the area position indicating a crossing warning.
    /// </summary>
    internal class CrossingAreaOverlay : VisuBase, ElementVisuBase, ElementVisu, IDisposable
    {
        public CrossingAreaOverlay(IContentItem area, IDockPanel themeManager, IChannelIndices layerInfo, IWireFromSource wireSource)
        {
            this.SortingAxis = Axis.Overlay;
            this.area = area;
            this.area.Changed += onPositionChanged;

            this.themeManager = themeManager;
            this.themeManager.ThemeChanged += onThemeChanged;
            this.themeManager.ColorsRemovedFromCache += onThemeChanged;

            this.layerInfo = layerInfo;

            this.wireSource = wireSource;

            // Colors and image size must be fetched before the circle and caption are built,
            // because both read those fields.
            this.onPositionChanged();
            this.createWarningSign();
            this.updateCircle();
            this.updateCaptionBackground();
            this.createCircleAroundPosition();
            this.createCaptionBackground();
        }

        private void onPositionChanged()
        {
            this.updatePosition();
        }

        private void onThemeChanged()
        {
            this.updateTheme();
        }

        private void onThemeChanged(List<long> ids)
        {
            this.updateTheme();
        }

        private void updateTheme()
        {
            this.updateCircle();
            this.updateCaptionBackground();

            // Only colors are updated here. The caption keeps the size computed at construction,
            // even if the theme's warning image changes size.
            this.circle.LineColor = this.circleColor;
            this.captionBackground.OutlineColor = this.captionForegroundColor;
            this.captionBackground.FillColor = this.captionBackgroundColor;

            // EVENT INVOKE
            this.OnShapesChanged();
        }

        private void updatePosition()
        {
            // Moves the overlay's transform to the area's current position.
            this.Transform.Translation.Offset = this.area.Position;
        }

        private void updateCircle()
        {
            this.circleColor = this.themeManager.GetColor("SideView_CrossingAreasWarning_CircleColor");
        }

        private void updateCaptionBackground()
        {
            this.captionBackgroundColor = this.themeManager.GetColor("Charts_BackroundColor");
            this.captionForegroundColor = this.themeManager.GetColor("Charts_ForegroundColor");

            // Only the image's width and height are kept, and they size the caption background.
            ResourceImage warningImage = this.themeManager.GetImage("warning");
            this.imageWidth = warningImage.Picture.Width;
            this.imageHeight = warningImage.Picture.Height;
        }

        private void createCircleAroundPosition()
        {
            // k runs from 0 to n inclusive, giving 33 vertices whose last one repeats the first up
            // to rounding, which closes the circle. For example, k = 8 is a quarter turn, at (0,
            // 5).
            int n = 32;
            List<Point2D> vertices = new List<Point2D>();
            for (int k = 0; k <= n; k++)
            {
                vertices.Add(new Point2D(
                    CircleRadius * Math.Cos(2 * Math.PI / n * k),
                    CircleRadius * Math.Sin(2 * Math.PI / n * k)));
            }

            this.circle = new OutlineVisu(vertices, this.circleColor, CircleLineWidth, FillMode.Solid, LineCap.Center);
            this.shapes.Add(this.circle);
        }

        private void createCaptionBackground()
        {
            List<Point2D> vertices = new List<Point2D>();
            // The caption is a rectangle CaptionPadding wider than the image on each side and
            // CaptionExtraHeight taller, starting at y = 7. For example, a 16 by 16 image gives x
            // from -12 to 12 and y from 7 to 29.
            vertices.Add(new Point2D(-imageWidth * 0.5 - CaptionPadding, 7.0));
            vertices.Add(new Point2D(imageWidth * 0.5 + CaptionPadding, 7.0));
            vertices.Add(new Point2D(imageWidth * 0.5 + CaptionPadding, 7.0 + imageHeight + CaptionExtraHeight));
            vertices.Add(new Point2D(-imageWidth * 0.5 - CaptionPadding, 7.0 + imageHeight + CaptionExtraHeight));
            PointList contour = new PointList(vertices);

            this.captionBackground = new ArrowShape(contour, this.captionBackgroundColor, this.captionForegroundColor, CaptionLineWidth, FillMode.Solid, LineCap.Center);
            // The caption goes into LabelShapes, while the circle goes into Shapes.
            this.labelShapes.Add(this.captionBackground);
        }

        private void createWarningSign()
        {
            // The warning sign sits at (0, 9), inside the caption's y range, which starts at 7.
            this.warningSign = this.wireSource.CreateWire(new Point2D(0.0, 9.0));
            this.children.Add((ElementVisu)this.warningSign);
        }

        public void Dispose()
        {
            this.area.Changed -= onPositionChanged;
            this.themeManager.ThemeChanged -= onThemeChanged;
            this.themeManager.ColorsRemovedFromCache -= onThemeChanged;

            ((IDisposable)this.warningSign).Dispose();
        }

        public override int ZIndex
        {
            get { return this.layerInfo.Index16; }
        }

        public override ICollection<Shape> Shapes
        {
            get { return this.shapes; }
        }

        public override Axis RenderLayer
        {
            get { return Axis.Overlay; }
        }

        public override ICollection<ElementVisu> Children
        {
            get { return this.children; }
        }

        public override ICollection<IBorderShape> LabelShapes
        {
            get { return this.labelShapes; }
        }

        private const double CircleLineWidth = 2;
        private const double CaptionLineWidth = 1;
        private const double CircleRadius = 5;
        private const double CaptionPadding = 4.0;
        private const double CaptionExtraHeight = 6.0;

        private readonly IContentItem area;
        private readonly IDockPanel themeManager;
        private readonly IChannelIndices layerInfo;
        private readonly IWireFromSource wireSource;

        private OutlineVisu circle;
        private ArrowShape captionBackground;
        private IColorSetting circleColor;
        private IColorSetting captionForegroundColor;
        private IColorSetting captionBackgroundColor;
        private int imageWidth;
        private int imageHeight;
        private ElementVisuBase warningSign;

        private readonly List<Shape> shapes = new List<Shape>();
        private readonly List<IBorderShape> labelShapes = new List<IBorderShape>();
        private readonly List<ElementVisu> children = new List<ElementVisu>();
    }
}
