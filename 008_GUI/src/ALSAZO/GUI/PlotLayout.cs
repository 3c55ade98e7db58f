using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ALSAZO.GUI
{
    /// <summary>
    /// The layout of a PolarChart2D at one size: centre and radius of the chart circle, its
    /// outline, the area of the tick labels and the tick lists, with the mappings between axis
    /// values and pixels.
    /// </summary>
    public class PlotLayout
    {
        private readonly RadialAxis radialAxis;
        private readonly AngleAxisDefinition angleAxis;
        private readonly List<PriorityLabel> angularAxisMarkList = new List<PriorityLabel>();
        private readonly List<PriorityLabel> angularAxisTickList = new List<PriorityLabel>();

        public PlotLayout(RadialAxis radialAxis, AngleAxisDefinition angleAxis)
        {
            this.radialAxis = radialAxis;
            this.angleAxis = angleAxis;
        }

        public float ChartRadius { get; set; }

        public PointF ChartCenter { get; set; }

        public GraphicsPath ChartGraphicPath { get; set; }

        public Rectangle TickLabelAreaRect { get; set; }

        /// <summary>
        /// The labelled angles.
        /// </summary>
        public List<PriorityLabel> AngularAxisMarkList
        {
            get { return angularAxisMarkList; }
        }

        /// <summary>
        /// The angle ticks, long (Auto) and short (On).
        /// </summary>
        public List<PriorityLabel> AngularAxisTickList
        {
            get { return angularAxisTickList; }
        }

        internal TickLayout RadiusAxisTicks { get; set; }

        /// <summary>
        /// The label of screen angle winkel: prefix, axis value and suffix of the angular axis.
        /// </summary>
        public string FormatAngle(float winkel)
        {
            return angleAxis.axis_Pre + angleAxis.ToValue(winkel) + angleAxis.axis_Post;
        }

        /// <summary>
        /// The point at screen angle winkel (degrees, counter-clockwise from the right) and the
        /// given pixel distance from the centre.
        /// </summary>
        public PointF ToPoint(float winkel, float radius)
        {
            double a = winkel * Math.PI / 180.0;
            return new PointF((float)(ChartCenter.X + radius * Math.Cos(a)), (float)(ChartCenter.Y - radius * Math.Sin(a)));
        }

        /// <summary>
        /// The point at angle-axis value value and the given pixel distance from the centre.
        /// </summary>
        public PointF ValueToPoint(float value, float radius)
        {
            return ToPoint(angleAxis.ToAngle(value), radius);
        }

        /// <summary>
        /// The pixel distance from the centre of radius-axis value value.
        /// </summary>
        public float ToRadius(float value)
        {
            return (value - radialAxis.Minimum) / (radialAxis.Maximum - radialAxis.Minimum) * ChartRadius;
        }

        /// <summary>
        /// The angle-axis and radius-axis values at pixel (x, y).
        /// </summary>
        public HitResult HitTest(int x, int y)
        {
            double dx = x - ChartCenter.X;
            double dy = ChartCenter.Y - y;
            float winkel = (float)(Math.Atan2(dy, dx) * 180.0 / Math.PI);
            float distance = (float)Math.Sqrt(dx * dx + dy * dy);
            float ypos = radialAxis.Minimum + distance / ChartRadius * (radialAxis.Maximum - radialAxis.Minimum);
            return new HitResult(angleAxis.ToValue(winkel), ypos);
        }
    }

    /// <summary>
    /// The axis values under a point of a PolarChart2D.
    /// </summary>
    public struct HitResult
    {
        public HitResult(float angle, float ypos)
        {
            Angle = angle;
            Ypos = ypos;
        }

        public float Angle { get; }

        public float Ypos { get; }
    }
}
