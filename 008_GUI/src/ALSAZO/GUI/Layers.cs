using System.ComponentModel;

namespace ALSAZO.GUI
{
    /// <summary>
    /// A layer of a ChartControl. The chart calls LayerPaint for each visible layer in list order;
    /// the layer hands the call on to its Paint handlers. Plot1 and Plot2 layers draw in the real
    /// units of the left or right axis, Independent layers in pixels.
    /// </summary>
    [ToolboxItem(false)]
    public class LayerForChart : Component
    {
        private bool visible = true;
        private LayerType layerType = LayerType.Plot1;

        public LayerForChart()
        {
        }

        public LayerForChart(IContainer container)
        {
            container.Add(this);
        }

        [Category("Chart2D"), Description("Draws the layer's content.")]
        public event ResultHandler Paint;

        // The views name the same paint event DrawLayer, UserPaint or Rendering.
        public event ResultHandler DrawLayer
        {
            add { Paint += value; }
            remove { Paint -= value; }
        }

        public event ResultHandler UserPaint
        {
            add { Paint += value; }
            remove { Paint -= value; }
        }

        public event ResultHandler Rendering
        {
            add { Paint += value; }
            remove { Paint -= value; }
        }

        [DefaultValue(true)]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        [DefaultValue(LayerType.Plot1)]
        public LayerType LayerType
        {
            get { return layerType; }
            set { layerType = value; }
        }

        public void LayerPaint(LayerPaintArgs args)
        {
            if (Paint != null)
                Paint(this, args);
        }

        /// <summary>
        /// Raised when the pointer moves over the chart the layer is in (the point in the chart's
        /// values; 025's charts hand the move on to their layers).
        /// </summary>
        public event LineArrayPlugin.ChartPaintHandler MouseMoved;

        public void OnMouseMoved(LineArrayPlugin.ChartMouseArgs args)
        {
            if (MouseMoved != null)
                MouseMoved(this, args);
        }
    }

    /// <summary>
    /// A layer of a PolarChart2D. The chart calls Paint for each visible layer in list order; the
    /// layer hands the call on to its LayerPaint handlers. Plot layers are clipped to the chart
    /// outline.
    /// </summary>
    [ToolboxItem(false)]
    public class PolarLayer : Component
    {
        private bool visible = true;
        private PolarLayerType layerType = PolarLayerType.Plot;

        public PolarLayer()
        {
        }

        public PolarLayer(IContainer container)
        {
            container.Add(this);
        }

        [Category("PolarChart2D"), Description("Draws the layer's content.")]
        public event ChangeHandler LayerPaint;

        [DefaultValue(true)]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        [DefaultValue(PolarLayerType.Plot)]
        public PolarLayerType LayerType
        {
            get { return layerType; }
            set { layerType = value; }
        }

        public void Paint(LayerPaintArgs2 args)
        {
            if (LayerPaint != null)
                LayerPaint(this, args);
        }
    }
}
