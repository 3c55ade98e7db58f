using System;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace LineArrayPlugin
{
    /// <summary>
    /// A docked view host (Geometry.IFilterView, made by ServiceLocator.riwg().pohw): a dock window
    /// with the title given, saved in layouts under its key, that shows the content put in by pyck.
    /// Bound to a filter bank (GlobalSettingsBinder), it also shows the bank's global gain (dB),
    /// delay (ms) and polarity above the content, with an indicator that they are active.
    /// </summary>
    internal class FilterViewHost : DockContent, Geometry.IFilterView, IImageSource
    {
        private readonly string key;
        private readonly FlowLayoutPanel settings = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Visible = false };
        private readonly NumericUpDown gain = new NumericUpDown { DecimalPlaces = 1, Minimum = -100, Maximum = 100, Increment = 0.5M };
        private readonly NumericUpDown delay = new NumericUpDown { DecimalPlaces = 2, Minimum = 0, Maximum = 1000, Increment = 0.1M };
        private readonly CheckBox invertPolarity = new CheckBox { Text = "Invert polarity", AutoSize = true };
        private readonly Label activeIndicator = new Label { Text = "Active", AutoSize = true, Visible = false };
        private Control content;

        public event Action GainChanged;

        public event Action DelayChanged;

        public event Action InvertPolarityChanged;

        public FilterViewHost(string title, string key)
        {
            this.key = key;
            Text = title;
            TabText = title;
            settings.Controls.AddRange(new Control[]
            {
                new Label { Text = "Gain (dB)", AutoSize = true }, gain,
                new Label { Text = "Delay (ms)", AutoSize = true }, delay,
                invertPolarity, activeIndicator,
            });
            gain.ValueChanged += (sender, e) => GainChanged?.Invoke();
            delay.ValueChanged += (sender, e) => DelayChanged?.Invoke();
            invertPolarity.CheckedChanged += (sender, e) => InvertPolarityChanged?.Invoke();
            Controls.Add(settings);
        }

        public double Gain
        {
            get { return (double)gain.Value; }
            set { Show(gain, value); }
        }

        public double Delay
        {
            get { return (double)delay.Value; }
            set { Show(delay, value); }
        }

        public bool InvertPolarity
        {
            get { return invertPolarity.Checked; }
            set
            {
                settings.Visible = true;
                invertPolarity.Checked = value;
            }
        }

        public void ShowActiveIndicator()
        {
            activeIndicator.Visible = true;
        }

        public void HideActiveIndicator()
        {
            activeIndicator.Visible = false;
        }

        /// <summary>Shows <paramref name="control"/> (a Control) in place of the previous content.</summary>
        public void pyck(object control)
        {
            if (content != null)
            {
                Controls.Remove(content);
            }
            content = (Control)control;
            content.Dock = DockStyle.Fill;
            Controls.Add(content);
            content.BringToFront();
        }

        /// <summary>The dock window itself.</summary>
        public object pycl()
        {
            return this;
        }

        /// <summary>File > Export picture takes the content as the window shows it.</summary>
        public bool HasImage() => content != null && content.Visible;

        public Bitmap GetImage() => CaptureImage(content.Width, content.Height);

        public Bitmap CaptureImage(int width, int height) => PictureOf(content, width, height);

        /// <summary>A control's drawing on a new picture of the given size.</summary>
        internal static Bitmap PictureOf(Control control, int width, int height)
        {
            Bitmap picture = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            control.DrawToBitmap(picture, new Rectangle(0, 0, picture.Width, picture.Height));
            return picture;
        }

        protected override string GetPersistString()
        {
            // DockPanel Suite matches saved layouts to windows by this string.
            return key;
        }

        private void Show(NumericUpDown box, double value)
        {
            settings.Visible = true;
            box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, (decimal)value));
        }
    }
}
