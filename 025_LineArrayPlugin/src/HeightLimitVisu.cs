/*
 * Overlay layer that shows the height limit of the selected section item as a filled four-point
 * polygon with two outline segments. A selection change finds the item whose Payload is the
 * selection, prepares a button state for it and attaches to its events; the layer is active only
 * while that state IsHeld. UpdateShapes rebuilds geometry from CoverageBounds and the state's Left
 * and Right only while active, whereas limit or lock changes just recolor the existing polygon.
 * Theme, projection resize, owner yogo and connect or disconnect events all route to UpdateShapes.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Linq;
    using S3;
    using BRASATRA.Drawing.TwoD.GuiInterfaces;
    using BRASATRA.Focus.Model;
    using S4.Utils;
    using BoundingBox = Rectangle2;

    internal sealed class HeightLimitVisu : OverlayBase
    {
        #region Construction and Destruction
        public HeightLimitVisu(IObjectCollection selection, IItemCollection2<ISectionItem> models, IExtentSource projection, IChannelIndices layer, IPreparer heightLimitsFactory, ThemeResources themeManager)
        {
            this.qvgf = ChartAlignment.Near;
            Guard.NotNull(selection, nameof(selection));
            Guard.NotNull(models, nameof(models));
            Guard.NotNull(projection, nameof(projection));
            Guard.NotNull(layer, nameof(layer));
            Guard.NotNull(heightLimitsFactory, nameof(heightLimitsFactory));
            Guard.NotNull(themeManager, nameof(themeManager));
            this.models = models;
            this.projection = projection;
            this.layer = layer;
            this.heightLimitsFactory = heightLimitsFactory;
            this.themeManager = themeManager;
            this.projection.Resized += this.UpdateShapes;
            selection.ValueChanged += this.OnSelectionChanged;
            this.themeManager.laxy += this.OnThemeChanged;
            this.UpdateColors();
            // Both flags start false so nothing is shown until the selection's state reports
            // IsHeld.
            this.qvga = false;
            this.isActive = false;
            this.OnSelectionChanged(selection.Value);
        }

        private void UpdateColors()
        {
            this.violatedColor = this.themeManager.GetColor("HeightLimitViolated");
            this.satisfiedColor = this.themeManager.GetColor("HeightLimitSatisfied");
            this.outlineColor = this.themeManager.GetColor("HeightLimitOutline");
        }

        private void OnThemeChanged()
        {
            this.UpdateColors();
            this.UpdateShapes();
        }
        #endregion // Construction and Destruction

        #region ILayer Implementation
        #region Facade
        public override ChartAlignment SecondLayer => ChartAlignment.Far;

        public override ICollection<IChartPolygon> Polygons => this.polygons;

        public override ICollection<IShape> Shapes => this.outlines;

        /// <summary>
        /// With LayoutMetrics as the indices this is 100 * 4 = 400.
        /// </summary>
        public override int LayerHeight => this.layer.Index09;

        #endregion // Facade

        #region Private
        private void OnSelectionChanged(object selectedObject)
        {
            // The previous state is disposed and the old owner handler removed before a new
            // selection is wired, so events from an earlier item no longer reach this layer.
            if (this.heightLimits != null)
            {
                this.heightLimits.Dispose();
            }

            if (this.selectedModel != null)
            {
                this.selectedModel.Owner.yogo -= this.UpdateShapes;
            }

            // == on object compares references, so only an item holding this exact payload
            // matches; a null selection matches items whose Payload is null.
            var selectedEditors = this.models.Items.Where(m => m.Payload == selectedObject).ToList();

            if (selectedEditors.Any())
            {
                // Single throws InvalidOperationException when more than one item shares the
                // payload.
                this.selectedModel = selectedEditors.Single();
                this.selectedModel.Owner.yogo += this.UpdateShapes;
                this.heightLimits = this.heightLimitsFactory.Prepare(this.selectedModel);
                this.heightLimits.Disconnected += this.UpdateShapes;
                this.heightLimits.Connected += this.UpdateShapes;
                this.heightLimits.HeldChanged += this.OnHeldChanged;
                this.heightLimits.LockChanged += this.OnLimitStateChanged;
                this.heightLimits.ActiveChanged += this.OnLimitStateChanged;

                // IsHeld decides the initial state; later changes arrive through HeldChanged.
                if (this.heightLimits.IsHeld)
                {
                    this.Activate();
                }
                else
                {
                    this.Deactivate();
                }
            }
            else
            {
                this.Deactivate();
            }
        }

        private void OnHeldChanged()
        {
            if (this.heightLimits.IsHeld)
            {
                this.Activate();
            }
            else
            {
                this.Deactivate();
            }
        }

        private void Activate()
        {
            // isActive is set before UpdateShapes because UpdateShapes returns early while
            // inactive; qvga is set only after the shapes are rebuilt.
            this.isActive = true;
            this.UpdateShapes();
            this.qvga = true;
        }

        private void Deactivate()
        {
            // The shapes stay as they are; only the flags change.
            this.isActive = false;
            this.qvga = false;
        }

        private void OnLimitStateChanged()
        {
            // Before the first UpdateShapes no polygon exists, so there is nothing to recolor.
            if (this.polygon is null)
            {
                return;
            }

            // Same rule as UpdatePolygon: violated when the limit is active or locked, satisfied
            // otherwise; keep the two in step.
            if (this.heightLimits.IsActive || this.heightLimits.IsLocked)
            {
                this.polygon.dtkx = this.violatedColor;
            }
            else
            {
                this.polygon.dtkx = this.satisfiedColor;
            }

            this.qkol();
        }

        private void UpdateShapes()
        {
            if (this.selectedModel is null)
            {
                return;
            }

            if (!this.isActive)
            {
                return;
            }

            // Outline and polygon are built from the same extents so they coincide.
            var extents = this.ComputeExtents();
            this.UpdateOutline(extents);
            this.UpdatePolygon(extents);
            this.qkol();
        }

        private void UpdatePolygon(BoundingBox modelRect)
        {
            var color = this.heightLimits.IsActive || this.heightLimits.IsLocked ? this.violatedColor : this.satisfiedColor;
            this.polygon = new ChartPolygonShape(color, new PointList(new Point2D[] {
                    modelRect.siwj,
                    nmhp.qhog(modelRect),
                    modelRect.siwk,
                    nmhp.qhoh(modelRect) }));
            // A new array replaces the old one instead of being modified, so Polygons returns
            // whatever array is current at each read.
            this.polygons = new IChartPolygon[] { this.polygon };
        }

        private void UpdateOutline(BoundingBox modelRect)
        {
            var topLeft = nmhp.qhog(modelRect);
            var bottomRight = nmhp.qhoh(modelRect);
            // The two segments run from qhog to siwk and from siwj to qhoh, the same points the
            // polygon uses.
            this.outlines = new[]
            {
                new BarPath(new[] { topLeft, modelRect.siwk }, this.outlineColor, 1, global::FillMode.Alternate, LineCap.Flat),
                new BarPath(new[] { modelRect.siwj, bottomRight }, this.outlineColor, 1, global::FillMode.Alternate, LineCap.Flat)
            };
        }

        private BoundingBox ComputeExtents()
        {
            var heightLimit = CoverageBounds.ComputeBounds(this.selectedModel, this.projection.Extent);
            var left = heightLimit.wovw.X;
            // Infinite bounds are clamped to ±1000 so the polygon stays finite: with Right at
            // negative infinity and Left at 12, bottom is -1000 and top is 12; finite values pass
            // through unchanged.
            var bottom = double.IsNegativeInfinity(this.heightLimits.Right) ? -1000d : this.heightLimits.Right;
            var right = heightLimit.wovx.X;
            var top = double.IsPositiveInfinity(this.heightLimits.Left) ? 1000d : this.heightLimits.Left;
            return new BoundingBox(new Point2D(left, bottom), new Point2D(right, top));

        }
        #endregion // Private
        #endregion // ILayer Implementation

        #region Implementation
        #region Fields
        private readonly IItemCollection2<ISectionItem> models;
        private readonly IExtentSource projection;
        private readonly IChannelIndices layer;
        private readonly IPreparer heightLimitsFactory;
        private readonly ThemeResources themeManager;
        private ThemeColor satisfiedColor, violatedColor, outlineColor;
        private ISectionItem selectedModel;
        private IButtonState heightLimits;
        private ChartPolygonShape polygon;
        private bool isActive;
        /// <summary>
        /// Empty at the start so the layer draws nothing before the first active update.
        /// </summary>
        private IChartPolygon[] polygons = new IChartPolygon[0];
        private ICollection<IShape> outlines = new IShape[0];
        #endregion // Fields
        #endregion // Implementation
    }
}
