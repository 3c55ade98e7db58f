/*
 * Holds the settings of a chart axis. AxisFormat keeps the label prefix and suffix, a sample
 * string that sets a minimum label width, three tick pixel lengths and a gridline flag, and it can
 * report whether any of these differs from its defaults. Axis adds a value range in two forms: the
 * user-set minimum and maximum, and a scaled range. The scaled range starts equal to the user
 * range and is widened by ExpandRange. CreateTickLayout builds a TickLayout from the scaled range
 * and the label settings and keeps it; later changes to the scaled range are pushed into that
 * layout so it recomputes its ticks.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ALSAZO.GUI
{
    public class AxisFormat
    {
        string _suffix = "";
        string _prefix = "";
        string _tickLabelAddStringDefault = "";
        int _tickLength = 6;
        int _tickLengthMed = 4;
        int _tickLengthMin = 2;
        bool _majorGridlines = true;

        public AxisFormat()
        {
        }

        public AxisFormat(string suffix, string prefix, string defaultLength, int tickLength, int tickLengthMed, int tickLengthMin, bool MajorGridlines)
        {
            _suffix = suffix;
            _prefix = prefix;
            _tickLabelAddStringDefault = defaultLength;
            _tickLength = tickLength;
            _tickLengthMed = tickLengthMed;
            _tickLengthMin = tickLengthMin;
            _majorGridlines = MajorGridlines;
        }

        /// <summary>
        /// Maps a tick mode to a pixel length: Off gives the minor length, On the medium length and
        /// Auto the main length; any other value gives 0. TickLayout marks labelled ticks Auto and
        /// halfway subticks On, so this picks their lengths.
        /// </summary>
        public int GetTickLength(Mode tckmode)
        {
            switch (tckmode)
            {
                case Mode.Off:
                    return _tickLengthMin;
                case Mode.On:
                    return _tickLengthMed;
                case Mode.Auto:
                    return _tickLength;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Like the other setters here, this only assigns on a change and raises no notification,
        /// so a redraw must be requested elsewhere.
        /// </summary>
        [Description("Suffix for all tick-labels of this axis"), NotifyParentProperty(true), DefaultValue("")]
        public string axis_Post
        {
            get { return _suffix; }
            set
            {
                if (_suffix != value)
                {
                    _suffix = value;
                }
            }
        }

        [Description("Enforces a minimum width of the labels of an axis, so that this string fits."), NotifyParentProperty(true), DefaultValue("")]
        public string axis_DefaultLength
        {
            get { return _tickLabelAddStringDefault; }
            set
            {
                if (_tickLabelAddStringDefault != value)
                {
                    _tickLabelAddStringDefault = value;
                }
            }
        }

        [Description("Prefix for all tick-labels of this axis"), NotifyParentProperty(true), DefaultValue("")]
        public string axis_Pre
        {
            get { return _prefix; }
            set
            {
                if (_prefix != value)
                {
                    _prefix = value;
                }
            }
        }
        [Description("Pixel length of main ticks"), DefaultValue(6)]
       public int axis_Length
        {
            get { return _tickLength; }
            set
            {
                if (_tickLength != value)
                {
                    _tickLength = value;
                }
            }
        }

        [Description("Pixel length of medium ticks"), DefaultValue(4)]
        public int axis_LengthMed
        {
            get { return _tickLengthMed; }
            set
            {
                if (_tickLengthMed != value)
                {
                    _tickLengthMed = value;
                }
            }
        }


        [Description("Pixel length of minor ticks"), DefaultValue(2)]
        public int axis_LengthMin
        {
            get { return _tickLengthMin; }
            set
            {
                if (_tickLengthMin != value)
                {
                    _tickLengthMin = value;
                }
            }
        }

        [Description("Indicates, if grid lines for the major ticks of this axis should be visible."), DefaultValue(true)]
        public bool axis_MajorGridlines
        {
            get { return _majorGridlines; }
            set
            {
                if (_majorGridlines != value)
                {
                    _majorGridlines = value;
                }
            }
        }

        /// <summary>
        /// A hidden alias of axis_MajorGridlines, so reading or writing either one affects the same
        /// field.
        /// </summary>
        [Browsable(false)]
        public bool ShowGrid
        {
            get { return axis_MajorGridlines; }
            set { axis_MajorGridlines = value; }
        }

        /// <summary>Pixel length of main ticks.</summary>
        [Browsable(false)]
        public int TickLength
        {
            get { return axis_Length; }
        }

        /// <summary>
        /// The literals compared here must match the field initializers and the DefaultValue
        /// attributes; if a default changes, all three places need updating.
        /// </summary>
        public virtual bool HasNonDefaultValues()
        {
            return (
                (!_majorGridlines) ||
                (_suffix != "") || (_prefix != "") || (_tickLabelAddStringDefault != "") ||
                (_tickLength != 6) ||
                (_tickLengthMed != 4) ||
                (_tickLengthMin != 2));
        }
    }

    public class Axis : AxisFormat
    {
        /// <summary>
        /// minimum and maximum are the user range, while _minTotal and _maxTotal are the scaled
        /// range that drawing uses. Setting axis_MinVal or Maximum resets the matching scaled
        /// value, which discards any earlier expansion on that side.
        /// </summary>
        internal float minimum;
        internal float _minTotal;
        private Priority _enDir;
        private TickLayout _TickInfoLabel;
        private List<PriorityLabel> _DefinedTicks;
        internal float maximum = 10;
        internal float _maxTotal = 10;
        private string _Caption = "";
        private Color _captionColor = Color.Black;

        public Axis()
        {
            // A null tick list makes TickLayout compute automatic ticks instead of using
            // predefined ones.
            _DefinedTicks = null;
        }

        public Axis(float MinimumValue, float MaximumValue) : this()
        {
            // Assigning through the properties keeps the scaled range equal to the new user range.
            axis_MinVal = MinimumValue;
            Maximum = MaximumValue;
        }

        public Axis(float MinimumValue, float MaximumValue, string caption, string prefix, string suffix, Color labelColor, Priority defaultDir, string defaultLength, int tickLength, int tickLengthMed, int tickLengthMin, bool MajorGridlines) : this()
        {
            axis_MinVal = MinimumValue;
            Maximum = MaximumValue;
            _Caption = caption;
            axis_Post = suffix;
            axis_Pre = prefix;
            _captionColor = labelColor;
            _enDir = defaultDir;
            axis_DefaultLength = defaultLength;
            axis_Length = tickLength;
            axis_LengthMed = tickLengthMed;
            axis_LengthMin = tickLengthMin;
            axis_MajorGridlines = MajorGridlines;
        }

        [DefaultValue(0f), Description("Smallest value of this axis"), NotifyParentProperty(true)]
        public float axis_MinVal
        {
            get { return minimum; }
            set
            {
                // Because of this equality check, assigning the current minimum again leaves an
                // expanded _minTotal as it is.
                if (minimum != value)
                {
                    minimum = value;
                    _minTotal = value;
                }
            }
        }

        [Browsable(false)]
        public float ScaledMinimum
        {
            get { return _minTotal; }
        }
        [Browsable(false)]
        public float ScaledMaximum
        {
            get { return _maxTotal; }
        }

        /// <summary>
        /// The list is stored by reference and only takes effect at the next CreateTickLayout; a
        /// layout that already exists keeps the list it was given.
        /// </summary>
        public void SetUserTicks(List<PriorityLabel> DefinedTicks)
        {
            _DefinedTicks = DefinedTicks;
        }

        /// <summary>
        /// Pushing the value into an existing layout marks that layout as stale, so its next
        /// GetTicks call recomputes with the new range.
        /// </summary>
        internal void SetScaledMinimum(float mv)
        {
            _minTotal = mv;
            if (_TickInfoLabel != null)
            {
                _TickInfoLabel.minVal = _minTotal;
            }
        }
        internal void SetScaledMaximum(float mx)
        {
            _maxTotal = mx;
            if (_TickInfoLabel != null)
            {
                _TickInfoLabel.MaxValue = _maxTotal;
            }
        }

        /// <summary>
        /// Widens the scaled range so its span becomes mi. d is measured against the user range, so
        /// repeated calls do not add up. Example: with minimum 0, maximum 10 and mi 14, d is 4. Low
        /// gives a scaled range of -2 to 12, Middle gives a scaled minimum of -4, High gives a
        /// scaled maximum of 14, and any other value leaves the range unchanged.
        /// </summary>
        internal void ExpandRange(float mi)
        {
            float d = mi - Span;
            switch (_enDir)
            {
                case Priority.Low:
                    SetScaledMinimum(minimum - 0.5f * d);
                    SetScaledMaximum(maximum + 0.5f * d);
                    break;
                case Priority.Middle:
                    SetScaledMinimum(minimum - d);
                    break;
                case Priority.High:
                    SetScaledMaximum(maximum + d);
                    break;
                default:
                    break;
            }
        }
        [DefaultValue(10f), NotifyParentProperty(true), Description("Largest value of this axis")]
        public float Maximum
        {
            get { return maximum; }
            set
            {
                if (maximum != value)
                {
                    maximum = value;
                    _maxTotal = value;
                }
            }
        }

        [DefaultValue(""), NotifyParentProperty(true), Description("Caption for this axis")]
        public string axis_Caption
        {
            get { return _Caption; }
            set
            {
                if (_Caption != value)
                {
                    _Caption = value;
                }
            }
        }
        [Editor(typeof(System.Drawing.Design.ColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true), Description("Color for the caption of this axis")]
        public Color axis_Colour
        {
            get { return _captionColor; }
            set
            {
                if (_captionColor != value)
                {
                    _captionColor = value;
                }
            }
        }
        [NotifyParentProperty(true), Description("If necessary, enlarge range in this direction(s)"), DefaultValue(Priority.Low)]
        public Priority axis_EnlargeDirection
        {
            get { return _enDir; }
            set
            {
                if (_enDir != value)
                {
                    _enDir = value;
                }
            }
        }

        /// <summary>
        /// Math.Abs keeps the span positive even when minimum is greater than maximum. ScaledSpan
        /// does the same for the expanded range.
        /// </summary>
        [Browsable(false)]
        public float Span
        {
            get { return Math.Abs(maximum - minimum); }
        }
        [Browsable(false)]
        public float ScaledSpan
        {
            get { return Math.Abs(_maxTotal - _minTotal); }
        }

        /// <summary>
        /// Replaces any previous layout. PixelLength is the axis length in pixels that values are
        /// mapped onto. TickInfoLabel and TickLayout stay null until the first call.
        /// </summary>
        public void CreateTickLayout(bool vertical, int PixelLength, Font fnt)
        {
            _TickInfoLabel = new TickLayout(vertical, PixelLength, ScaledMinimum, ScaledMaximum, fnt, axis_Pre, axis_Post, axis_DefaultLength, _DefinedTicks);
        }

        /// <summary>
        /// TickInfoLabel and TickLayout are two names for the same layout object.
        /// </summary>
        internal TickLayout TickInfoLabel
        {
            get { return _TickInfoLabel; }
        }

        internal TickLayout TickLayout
        {
            get { return _TickInfoLabel; }
        }

        [Browsable(false)]
        public string Caption
        {
            get { return axis_Caption; }
        }

        [Browsable(false)]
        public Color Color
        {
            get { return axis_Colour; }
        }

        [Browsable(false)]
        public string LabelPrefix
        {
            get { return axis_Pre; }
        }

        [Browsable(false)]
        public string LabelSuffix
        {
            get { return axis_Post; }
        }

        /// <summary>
        /// Distance in pixels from the axis line to its tick labels: the labels start where the
        /// main ticks end.
        /// </summary>
        [Browsable(false)]
        public int TickLabelOffset
        {
            get { return axis_Length; }
        }

        /// <summary>
        /// Checks the range, caption, colour and enlarge direction together with the format fields.
        /// It compares the format fields against the same literal defaults rather than calling
        /// HasNonDefaultValues.
        /// </summary>
        public bool HasCustomSettings()
        {
            return ((minimum != 0) || (maximum != 10) ||
            (!axis_MajorGridlines) ||
            (_Caption != "") ||
            (axis_Post != "") || (axis_Pre != "") ||
            (_captionColor != Color.Black) ||
            (_enDir != Priority.Low) ||
            (axis_Length != 6) || (axis_LengthMed != 4) || (axis_LengthMin != 2) ||
            (axis_DefaultLength != ""));
        }

        /// <summary>
        /// Copies the settings through the setters, so the clone's scaled range equals its user
        /// range, and it has no tick layout until CreateTickLayout is called. The user tick list is
        /// copied into a new list that holds the same elements.
        /// </summary>
        public Axis Clone()
        {
            Axis axis2 = new Axis();
            axis2.axis_DefaultLength = axis_DefaultLength;
            axis2.axis_MinVal = minimum;
            axis2.Maximum = maximum;
            axis2.axis_Caption = _Caption;
            axis2.axis_Colour = _captionColor;
            axis2.axis_EnlargeDirection = _enDir;
            axis2.axis_Pre = axis_Pre;
            axis2.axis_Post = axis_Post;
            axis2.axis_Length = axis_Length;
            axis2.axis_LengthMed = axis_LengthMed;
            axis2.axis_LengthMin = axis_LengthMin;
            axis2.axis_MajorGridlines = axis_MajorGridlines;
            if (_DefinedTicks != null)
            {
                List<PriorityLabel> tcks2 = new List<PriorityLabel>();
                for (int i = 0; i < _DefinedTicks.Count; i++)
                {
                    tcks2.Add(_DefinedTicks[i]);
                }
                axis2.SetUserTicks(tcks2);
            }
            return axis2;
        }

        /// <summary>
        /// Shows only the user range, not the scaled one.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}; {1}",minimum,maximum);
        }
        
    }
}
