namespace LineArrayPlugin
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// The colour scale of a level map: levels from Minimum to Maximum (dB) run through Blend
    /// (colours at relative positions 0..1). With level limits, the part below the lower limit
    /// takes OutOfRangeColors[0..2], the part within InRangeColor and the part above
    /// OutOfRangeColors[3..5].
    /// </summary>
    public class ColorBlendSettings : INotifyPropertyChanged
    {
        public static readonly Color[] OutOfRangeColors =
        {
            Color.FromArgb(0, 0, 96), Color.FromArgb(0, 0, 192), Color.FromArgb(64, 128, 255),
            Color.FromArgb(255, 160, 64), Color.FromArgb(224, 32, 0), Color.FromArgb(128, 0, 0),
        };

        public static readonly Color InRangeColor = Color.FromArgb(0, 176, 0);

        private static readonly Color[] SpectrumColors = { Color.Blue, Color.Cyan, Color.Lime, Color.Yellow, Color.Red };

        public ColorBlendSettings()
        {
            Blend = new ColorBlend();
            ResetBlend(true);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public float Minimum { get; set; }

        public float Maximum { get; set; }

        public float Midpoint { get; set; }

        public bool IsHighlighted { get; set; }

        public ColorBlend Blend { get; set; }

        /// <summary>
        /// Sets the blend back to the level spectrum (blue to red), or to grey shades.
        /// </summary>
        public void ResetBlend(bool colored)
        {
            Color[] colors = colored ? SpectrumColors : new[] { Color.Black, Color.Gray, Color.White };
            var positions = new float[colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                positions[i] = (float)i / (colors.Length - 1);
            }
            Blend.Colors = (Color[])colors.Clone();
            Blend.Positions = positions;
        }

        /// <summary>
        /// The colour of a level; levels outside the range take the end colours, NaN is
        /// transparent.
        /// </summary>
        public Color GetColor(double level)
        {
            if (double.IsNaN(level) || Blend.Colors.Length == 0)
            {
                return Color.Transparent;
            }
            double span = Maximum - Minimum;
            double position = span > 0 ? (level - Minimum) / span : 0;
            position = Math.Max(0, Math.Min(1, position));
            Color[] colors = Blend.Colors;
            float[] positions = Blend.Positions;
            for (int i = 1; i < colors.Length; i++)
            {
                if (position <= positions[i])
                {
                    double width = positions[i] - positions[i - 1];
                    double t = width > 0 ? (position - positions[i - 1]) / width : 1;
                    return Mix(colors[i - 1], colors[i], t);
                }
            }
            return colors[colors.Length - 1];
        }

        /// <summary>Sets the level range the colours run over (dB).</summary>
        public void SetRange(double minimum, double maximum)
        {
            Minimum = (float)minimum;
            Maximum = (float)maximum;
        }

        public void CopyTo(ColorBlendSettings other)
        {
            Guard.NotNull(other, "other");
            other.Minimum = Minimum;
            other.Maximum = Maximum;
            other.Midpoint = Midpoint;
            other.IsHighlighted = IsHighlighted;
            other.Blend = new ColorBlend { Colors = (Color[])Blend.Colors.Clone(), Positions = (float[])Blend.Positions.Clone() };
        }

        public void RaiseChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static Color Mix(Color first, Color second, double t)
        {
            return Color.FromArgb(
                (int)Math.Round(first.A + (second.A - first.A) * t),
                (int)Math.Round(first.R + (second.R - first.R) * t),
                (int)Math.Round(first.G + (second.G - first.G) * t),
                (int)Math.Round(first.B + (second.B - first.B) * t));
        }
    }

    /// <summary>
    /// The colour legend of a level map: a vertical bar in the settings' blend, labelled with the
    /// minimum (bottom), middle and maximum (top) level in Unit.
    /// </summary>
    public class ColorSpectrumControl : Control
    {
        private ColorBlendSettings settings;

        public ColorSpectrumControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            // A legend is only looked at: the focus stays with the view it stands in.
            SetStyle(ControlStyles.Selectable, false);
            LabelFont = Font;
            TextColor = Color.Black;
            Unit = string.Empty;
        }

        public BorderStyle BorderStyle { get; set; }

        public Font LabelFont { get; set; }

        public Color TextColor { get; set; }

        public string Unit { get; set; }

        public ColorBlendSettings Settings
        {
            get
            {
                return settings;
            }
            set
            {
                if (settings != null)
                {
                    settings.PropertyChanged -= OnSettingsChanged;
                }
                settings = value;
                if (settings != null)
                {
                    settings.PropertyChanged += OnSettingsChanged;
                }
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawLegend(e.Graphics, ClientSize);
        }

        /// <summary>
        /// Draws the legend into a picture of the view (width x height pixels, as the snapshot
        /// renderers call it), where the control stands in its view, at its own size.
        /// </summary>
        public void bxnk(Graphics graphics, int width, int height)
        {
            var place = new Rectangle(Location, ClientSize);
            place.Intersect(new Rectangle(0, 0, width, height));
            if (place.IsEmpty)
            {
                return;
            }
            var state = graphics.Save();
            graphics.SetClip(place);
            graphics.TranslateTransform(Left, Top);
            DrawLegend(graphics, ClientSize);
            graphics.Restore(state);
        }

        /// <summary>
        /// The width that holds the bar and the widest of its labels beside it (the bar takes a
        /// quarter of the width, at least 8 pixels), at the control's height.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            float text = 0;
            if (settings != null)
            {
                using (Bitmap sample = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(sample))
                {
                    foreach (float value in new[] { settings.Maximum, (settings.Minimum + settings.Maximum) / 2, settings.Minimum })
                    {
                        text = Math.Max(text, graphics.MeasureString(LabelText(value), LabelFont).Width);
                    }
                }
            }
            return new Size((int)Math.Ceiling(Math.Max(text + 10, (text + 2) * 4 / 3)), Height);
        }

        private void DrawLegend(Graphics graphics, Size size)
        {
            if (settings == null || size.Width <= 0 || size.Height <= 0)
            {
                return;
            }
            int barWidth = Math.Max(8, size.Width / 4);
            var bar = new Rectangle(0, 0, barWidth, size.Height);
            for (int y = 0; y < bar.Height; y++)
            {
                double level = settings.Maximum - (settings.Maximum - settings.Minimum) * y / Math.Max(1, bar.Height - 1);
                using (var pen = new Pen(settings.GetColor(level)))
                {
                    graphics.DrawLine(pen, bar.Left, y, bar.Right, y);
                }
            }
            if (BorderStyle != BorderStyle.None)
            {
                ControlPaint.DrawBorder(graphics, new Rectangle(Point.Empty, size), ForeColor, ButtonBorderStyle.Solid);
            }
            using (var brush = new SolidBrush(TextColor))
            {
                float x = bar.Right + 2;
                DrawLabel(graphics, brush, settings.Maximum, x, 0);
                DrawLabel(graphics, brush, (settings.Minimum + settings.Maximum) / 2, x, (size.Height - LabelFont.Height) / 2f);
                DrawLabel(graphics, brush, settings.Minimum, x, size.Height - LabelFont.Height);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && settings != null)
            {
                settings.PropertyChanged -= OnSettingsChanged;
            }
            base.Dispose(disposing);
        }

        private void DrawLabel(Graphics graphics, Brush brush, float value, float x, float y)
        {
            if (float.IsNaN(value) || float.IsInfinity(value))
            {
                return;
            }
            graphics.DrawString(LabelText(value), LabelFont, brush, x, y);
        }

        private string LabelText(float value)
        {
            return value.ToString("0.0", CultureInfo.CurrentCulture) + (string.IsNullOrEmpty(Unit) ? string.Empty : " " + Unit);
        }

        private void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new Action(Invalidate));
            }
        }
    }

    /// <summary>
    /// Tells which colour scales changed: plbq the top view's, SideViewChanged the side view's.
    /// </summary>
    public class SettingsChangedArgs : EventArgs
    {
        public SettingsChangedArgs(object source, bool topViewChanged, bool sideViewChanged)
        {
            Source = source;
            plbq = topViewChanged;
            SideViewChanged = sideViewChanged;
        }

        public object Source { get; private set; }

        public bool plbq { get; private set; }

        public bool TopViewChanged => plbq;

        public bool SideViewChanged { get; private set; }
    }
}
