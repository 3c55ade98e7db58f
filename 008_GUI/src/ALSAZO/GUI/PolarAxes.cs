using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ALSAZO.GUI
{
    /// <summary>
    /// The angular axis of a PolarChart2D. Screen angles (Winkel) run counter-clockwise from the
    /// right, 0 to 360; the axis values start at Origin and run in Direction. Marks lists the label
    /// steps the chart may choose from.
    /// </summary>
    public class AngleAxisDefinition : AxisFormat
    {
        private const AngleMarks AllMarks = AngleMarks.Degrees10 | AngleMarks.Degrees15 | AngleMarks.Degrees30 | AngleMarks.Degrees45 | AngleMarks.Degrees60 | AngleMarks.Degrees90;

        private GeoOrientation origin = GeoOrientation.Right;
        private PolarDirection direction = PolarDirection.CounterClockWise;
        private AngleMarks marks = AllMarks;
        private bool halfCircle;
        private bool showNegativeAngles;

        public AngleAxisDefinition()
        {
        }

        public AngleAxisDefinition(GeoOrientation origin, PolarDirection direction)
        {
            this.origin = origin;
            this.direction = direction;
        }

        public AngleAxisDefinition(GeoOrientation origin, PolarDirection direction, AngleMarks marks, bool isSemicircle, bool showNegativeAngles,
            string suffix, string prefix, string referenceLabel, int majorTickLength, int mediumTickLength, int minorTickLength, bool gridVisible)
            : base(suffix, prefix, referenceLabel, majorTickLength, mediumTickLength, minorTickLength, gridVisible)
        {
            this.origin = origin;
            this.direction = direction;
            this.marks = marks;
            halfCircle = isSemicircle;
            this.showNegativeAngles = showNegativeAngles;
        }

        [DefaultValue(GeoOrientation.Right), Description("Where the value 0 lies")]
        public GeoOrientation Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        [DefaultValue(PolarDirection.CounterClockWise), Description("The direction in which values grow")]
        public PolarDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        [DefaultValue(AllMarks), Description("Label steps the chart may use")]
        public AngleMarks Marks
        {
            get { return marks; }
            set { marks = value; }
        }

        [DefaultValue(false), Description("Draws only the upper half circle")]
        public bool HalfCircle
        {
            get { return halfCircle; }
            set { halfCircle = value; }
        }

        [DefaultValue(false), Description("Shows values above 180 as negative angles")]
        public bool ShowNegativeAngles
        {
            get { return showNegativeAngles; }
            set { showNegativeAngles = value; }
        }

        /// <summary>
        /// The step in degrees of one AngleMarks flag.
        /// </summary>
        public int GetStepWidth(int mark)
        {
            switch ((AngleMarks)mark)
            {
                case AngleMarks.Degrees10: return 10;
                case AngleMarks.Degrees15: return 15;
                case AngleMarks.Degrees30: return 30;
                case AngleMarks.Degrees45: return 45;
                case AngleMarks.Degrees60: return 60;
                case AngleMarks.Degrees90: return 90;
            }
            throw new ArgumentOutOfRangeException("mark");
        }

        private float OriginAngle
        {
            get
            {
                switch (origin)
                {
                    case GeoOrientation.Top: return 90;
                    case GeoOrientation.Left: return 180;
                    case GeoOrientation.Bottom: return 270;
                    default: return 0;
                }
            }
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0 ? angle + 360f : angle;
        }

        /// <summary>
        /// The axis value at screen angle winkel. Example: origin Top, clockwise, gives 0 at 90
        /// and 90 at 0.
        /// </summary>
        public float ToValue(float winkel)
        {
            float value = Wrap(direction == PolarDirection.CounterClockWise ? winkel - OriginAngle : OriginAngle - winkel);
            if (showNegativeAngles && value > 180f)
                value -= 360f;
            return value;
        }

        /// <summary>
        /// The screen angle of an axis value; the inverse of ToValue.
        /// </summary>
        public float ToAngle(float value)
        {
            return Wrap(direction == PolarDirection.CounterClockWise ? value + OriginAngle : OriginAngle - value);
        }

        /// <summary>
        /// The format for a label placed at the outer end of the tick at value: labels on the right
        /// start there, labels on the left end there, labels at the top and bottom are centred;
        /// upper labels sit above the point, lower ones below it.
        /// </summary>
        public StringFormat GetLabelFormat(float value)
        {
            float winkel = ToAngle(value);
            bool centreX = winkel == 90f || winkel == 270f;
            bool centreY = winkel == 0f || winkel == 180f;
            if (winkel < 90f || winkel > 270f)
                return centreY ? Static.NearCenterFormat : (winkel < 180f ? Static.NearFarFormat : Static.NearNearFormat);
            if (centreX)
                return winkel < 180f ? Static.CenterFarFormat : Static.CenterNearFormat;
            return centreY ? Static.FarCenterFormat : (winkel < 180f ? Static.FarFarFormat : Static.FarNearFormat);
        }

        public override bool HasNonDefaultValues()
        {
            return base.HasNonDefaultValues() || origin != GeoOrientation.Right || direction != PolarDirection.CounterClockWise
                || marks != AllMarks || halfCircle || showNegativeAngles;
        }

        /// <summary>
        /// "Origin; Direction", as PolarAxisConverter reads it back.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}; {1}", origin, direction);
        }
    }

    /// <summary>
    /// The radius axis of a PolarChart2D: Minimum at the centre, Maximum on the rim. Labels sit
    /// along the directions in LabelAnchors.
    /// </summary>
    public class RadialAxis : AxisFormat
    {
        private const AnchorStyles DefaultAnchors = AnchorStyles.Left | AnchorStyles.Right;

        private float minimum;
        private float maximum = 10;
        private AnchorStyles labelAnchors = DefaultAnchors;

        public RadialAxis()
        {
        }

        public RadialAxis(float centerValue, float outerValue, AnchorStyles labelPositions)
        {
            minimum = centerValue;
            maximum = outerValue;
            labelAnchors = labelPositions;
        }

        public RadialAxis(float centerValue, float outerValue, AnchorStyles labelPositions,
            string suffix, string prefix, string referenceLabel, int majorTickLength, int mediumTickLength, int minorTickLength, bool gridVisible)
            : base(suffix, prefix, referenceLabel, majorTickLength, mediumTickLength, minorTickLength, gridVisible)
        {
            minimum = centerValue;
            maximum = outerValue;
            labelAnchors = labelPositions;
        }

        [DefaultValue(0f), Description("Value at the centre")]
        public float Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        [DefaultValue(10f), Description("Value on the rim")]
        public float Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }

        [DefaultValue(DefaultAnchors), Description("Directions along which the labels are drawn")]
        public AnchorStyles LabelAnchors
        {
            get { return labelAnchors; }
            set { labelAnchors = value; }
        }

        [Browsable(false)]
        public string Prefix
        {
            get { return axis_Pre; }
        }

        /// <summary>
        /// The suffix of every label.
        /// </summary>
        [Browsable(false)]
        public string Unit
        {
            get { return axis_Post; }
        }

        /// <summary>
        /// The sample label that sets the least label width.
        /// </summary>
        [Browsable(false)]
        public string Format
        {
            get { return axis_DefaultLength; }
        }

        public override bool HasNonDefaultValues()
        {
            return base.HasNonDefaultValues() || minimum != 0 || maximum != 10 || labelAnchors != DefaultAnchors;
        }

        /// <summary>
        /// "centre; rim", as RadialAxisConverter reads it back.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}; {1}", minimum, maximum);
        }
    }
}
