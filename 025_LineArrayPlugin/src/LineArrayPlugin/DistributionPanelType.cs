using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace LineArrayPlugin
{
    /// <summary>
    /// The level distribution window: a bar per level bin of the mapping's histograms (how many
    /// points of the audience areas get that level), coloured by the colour spectrum (Spectrum).
    /// gswc(start, end) shows the histograms of a finished mapping (End drawn over Start), gswc()
    /// clears it. The pointer's bin goes to MessageHandler; "Save image" hands the drawing to
    /// ImageHandler.
    /// </summary>
    internal class DistributionPanelType : DockContent, IImageSource
    {
        private readonly Panel plot = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
        private readonly List<EnergyHistogram> histograms = new List<EnergyHistogram>();

        public DistributionPanelType()
        {
            Text = "Distribution";
            TabText = Text;
            Controls.Add(plot);
            plot.Paint += (sender, e) => Draw(e.Graphics, plot.ClientSize);
            plot.Resize += (sender, e) => plot.Invalidate();
            plot.MouseMove += OnPlotMouseMove;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Save image", null, (sender, e) => SaveImage());
            plot.ContextMenuStrip = menu;
        }

        public ColorBlendSettings Spectrum { get; set; }

        public BitmapHandler ImageHandler { get; set; }

        public MessageHandler MessageHandler { get; set; }

        /// <summary>The key MainWindow.GetDockContent finds this window by in a saved layout.</summary>
        protected override string GetPersistString() => "Distribution";

        /// <summary>Shows the histograms of a mapping (either may be null).</summary>
        public void gswc(EnergyHistogram start, EnergyHistogram end)
        {
            histograms.Clear();
            histograms.AddRange(new[] { start, end }.Where(h => h != null));
            plot.Invalidate();
        }

        /// <summary>Clears the window (no mapping, or a new project).</summary>
        public void gswc()
        {
            histograms.Clear();
            plot.Invalidate();
        }

        /// <summary>The distribution the report shows: the latest one shown, or null.</summary>
        public EnergyHistogram GetOptions() => histograms.Count > 0 ? histograms[histograms.Count - 1] : null;

        /// <summary>Whether the window shows a distribution (the report then takes its picture).</summary>
        public bool IsTopViewVisible() => histograms.Count > 0;

        /// <summary>File > Export picture takes the distribution as the window shows it.</summary>
        public bool HasImage() => IsTopViewVisible();

        public Bitmap GetImage() => RenderImage(plot.ClientSize.Width, plot.ClientSize.Height);

        public Bitmap CaptureImage(int width, int height) => RenderImage(width, height);

        /// <summary>The distribution drawn on a new picture of the given size.</summary>
        public Bitmap RenderImage(int width, int height)
        {
            Bitmap image = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                Draw(graphics, new Size(width, height));
            }

            return image;
        }

        private bool TryGetRange(out int firstBin, out int lastBin, out int maxCount)
        {
            List<KeyValuePair<int, int>> bins = histograms.SelectMany(h => h.Bins).ToList();
            firstBin = bins.Count > 0 ? bins.Min(b => b.Key) : 0;
            lastBin = bins.Count > 0 ? bins.Max(b => b.Key) : 0;
            maxCount = bins.Count > 0 ? bins.Max(b => b.Value) : 0;
            return maxCount > 0;
        }

        private void Draw(Graphics graphics, Size size)
        {
            graphics.Clear(plot.BackColor);
            if (!TryGetRange(out int firstBin, out int lastBin, out int maxCount) || size.Width <= 0 || size.Height <= 0)
            {
                return;
            }

            float barWidth = (float)size.Width / (lastBin - firstBin + 1);
            foreach (EnergyHistogram histogram in histograms)
            {
                foreach (KeyValuePair<int, int> bin in histogram.Bins)
                {
                    float height = (float)size.Height * bin.Value / maxCount;
                    double level = bin.Key * histogram.BinWidth;
                    Color color = Spectrum != null ? Spectrum.GetColor(level) : Color.SteelBlue;
                    using (Brush brush = new SolidBrush(color.A == 0 ? Color.Gray : color))
                    {
                        graphics.FillRectangle(brush, (bin.Key - firstBin) * barWidth, size.Height - height, Math.Max(1f, barWidth - 1f), height);
                    }
                }
            }
        }

        private void OnPlotMouseMove(object sender, MouseEventArgs e)
        {
            if (MessageHandler == null || !TryGetRange(out int firstBin, out int lastBin, out _))
            {
                return;
            }

            float barWidth = (float)plot.ClientSize.Width / (lastBin - firstBin + 1);
            int index = firstBin + (int)(e.X / barWidth);
            EnergyHistogram histogram = histograms[histograms.Count - 1];
            MessageHandler(false, string.Format("{0:0.0} dB: {1}", index * histogram.BinWidth, histogram[index]));
        }

        private void SaveImage()
        {
            if (ImageHandler == null || plot.ClientSize.Width <= 0 || plot.ClientSize.Height <= 0)
            {
                return;
            }

            ImageHandler(GetImage());
        }
    }
}
