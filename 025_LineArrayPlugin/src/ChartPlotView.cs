/*
 * Draws a scale legend overlay: a filled box whose on-screen width matches one grid spacing, a
 * label giving that spacing in the current length unit, and a ChartLegend child. It caches OffsetY
 * as the spacing. It rebuilds the box and its placement when the spacing, the visible position,
 * the X scale, the theme or its colors change, while a unit change refreshes only the text. Each
 * rebuild ends in Redraw.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
    internal class ChartPlotView : OverlayBase
    {
        private readonly IPositionHolder positionHolder;
        
        private readonly IPoint2D viewScale;
        
        private ChartLegendItem unitLabel;
        
        private readonly IOffsetSettings offsetSettings;
        
        private readonly ThemeResources themeResources;
        
        private readonly IRecordHolder recordHolder;
        
        private readonly IChannelIndices channelIndices;
        
        private ThemeColor textColor;
        
        private ThemeColor boxColor;
        
        /// <summary>
        /// Cached copy of OffsetY, used for placement and box width; refreshed only in
        /// OnOffsetChanged.
        /// </summary>
        private double spacing;
        
        private ChartLegend legend;
        
        private readonly System.Collections.Generic.List<IChartPolygon> polygons = new System.Collections.Generic.List<IChartPolygon>();
        
        private readonly System.Collections.Generic.List<ChildItem> childItems = new System.Collections.Generic.List<ChildItem>();
        
        private readonly System.Collections.Generic.List<IChartLabel> labels = new System.Collections.Generic.List<IChartLabel>();
        
        public ChartPlotView(IOffsetSettings offsetSettings, IPositionHolder positionHolder, IPoint2D viewScale, ThemeResources themeResources, IRecordHolder recordHolder, IChannelIndices channelIndices)
        {
            this.offsetSettings = offsetSettings;
            this.spacing = this.offsetSettings.OffsetY;
            offsetSettings.OffsetYChanged += new System.Action(this.OnOffsetChanged);
            this.positionHolder = positionHolder;
            this.positionHolder.Position.Changed += new System.Action(this.UpdateLayout);
            this.viewScale = viewScale;
            this.viewScale.XChanged += new System.Action(this.UpdateLayout);
            this.themeResources = themeResources;
            this.themeResources.ThemeChanged += new System.Action(this.OnThemeChanged);
            this.themeResources.ColorsChanged += new System.Action<System.Collections.Generic.List<long>>(this.OnColorsChanged);
            this.recordHolder = recordHolder;
            this.channelIndices = channelIndices;
            this.recordHolder.Record.UnitsChanged += new System.Action(this.UpdateText);
            // Colors load before CreateItems so the label is built with the text color, and the
            // items exist before UpdateLayout and UpdateText, which use the box list and
            // unitLabel.
            this.LoadColors();
            this.CreateItems();
            this.UpdateLayout();
            this.UpdateText();
        }
        
        /// <summary>
        /// The legend is built with one entry more than this count.
        /// </summary>
        public override int SeriesCount
        {
            get
            {
                return this.channelIndices.Index18;
            }
        }
        
        /// <summary>
        /// Holds only the legend once CreateItems has run.
        /// </summary>
        public override System.Collections.Generic.ICollection<ChildItem> LabelItems
        {
            get
            {
                return this.childItems;
            }
        }
        
        public override System.Collections.Generic.ICollection<IChartPolygon> Polygons
        {
            get
            {
                return this.polygons;
            }
        }
        
        public override System.Collections.Generic.ICollection<IChartLabel> LegendEntries
        {
            get
            {
                return this.labels;
            }
        }
        
        public override ChartAlignment LabelAlignment
        {
            get
            {
                return ChartAlignment.Center;
            }
        }
        
        public override ChartAlignment LegendAlignment
        {
            get
            {
                return ChartAlignment.Far;
            }
        }
        
        public override ChartAlignment TitleAlignment
        {
            get
            {
                return ChartAlignment.Center;
            }
        }
        
        public override bool HasLegend
        {
            get
            {
                return true;
            }
        }
        
        private void OnOffsetChanged()
        {
            // The cache is refreshed first because UpdateLayout reads it for the anchor and the
            // box width.
            this.spacing = this.offsetSettings.OffsetY;
            this.legend.SetWidth(this.spacing);
            this.UpdateText();
            this.UpdateLayout();
        }
        
        private void OnThemeChanged()
        {
            this.LoadColors();
            this.UpdateLayout();
        }
        
        /// <summary>
        /// The ids are not inspected; any color change reloads both colors.
        /// </summary>
        private void OnColorsChanged(System.Collections.Generic.List<long> changedIds)
        {
            this.LoadColors();
            this.UpdateLayout();
        }
        
        private void LoadColors()
        {
            this.textColor = this.themeResources.GetColor("Charts_LegendTextColor");
            this.boxColor = this.themeResources.GetColor("Charts_LegendBoxColor");
        }
        
        private void CreateItems()
        {
            // Fixed label position, vertically between the box's 0.001 and 0.01 edges.
            this.unitLabel = new ChartLegendItem("", new Point2D(0d, 0.005), this.textColor, 0.002, AxisScale.Absolute, false, ChartBorderStyle.None, false, false, 0);
            this.labels.Add(this.unitLabel);
            this.legend = new ChartLegend(this.offsetSettings.OffsetY, this.viewScale, this.themeResources, this.SeriesCount + 1);
            this.childItems.Add(this.legend);
            this.AddChildren(new System.Collections.Generic.List<ChildItem>
            {
                this.legend
            });
        }
        
        private void UpdateLayout()
        {
            this.UpdatePosition();
            this.UpdateBox();
        }
        
        private void UpdatePosition()
        {
            double x = this.positionHolder.Position.Min.X;
            double y = this.positionHolder.Position.Min.Y;
            // Snaps x to a spacing boundary and shifts it. C# % keeps the sign of x, and Sign(0)
            // is 0. With spacing 2, x = 3 gives 2 + 3 = 5, x = -3 gives -2 + 1 = -1, and x = 0
            // gives 2. The y value is used unchanged.
            Point2D anchor = new Point2D(x - x % this.spacing + this.spacing * ((1d) + 0.5 * System.Math.Sign(x)), y);
            base.Placement.Origin.Location = anchor;
        }
        
        private void UpdateBox()
        {
            // Cleared first so the list only ever holds the current box.
            this.polygons.Clear();
            System.Collections.Generic.List<Point2D> corners = new System.Collections.Generic.List<Point2D>();
            // Converts the spacing into view units by dividing by the X scale; the box spans 96
            // percent of it, centered on x = 0.
            double width = this.spacing / this.viewScale.X;
            corners.Add(new Point2D(-0.48 * width, 0.001));
            corners.Add(new Point2D(0.48 * width, 0.001));
            corners.Add(new Point2D(0.48 * width, 0.01));
            corners.Add(new Point2D(-0.48 * width, 0.01));
            ChartPolygonShape box = new ChartPolygonShape(this.boxColor, new PointList(corners));
            this.polygons.Add(box);
            this.Redraw();
        }
        
        private void UpdateText()
        {
            // Reads OffsetY directly, not the cached spacing, and joins the converted value, a
            // space and the record's length unit name.
            string text = this.recordHolder.Record.Convert("Length", this.offsetSettings.OffsetY).ToString() + " " + this.recordHolder.Record.GetUnitName("Length");
            this.unitLabel.Text = text;
            this.Redraw();
        }
    }
}
