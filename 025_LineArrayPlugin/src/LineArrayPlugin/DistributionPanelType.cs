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
    /// points of the audience areas get that level), coloured by the colour spectrum (Spectrum),
    /// on a chart whose x axis gives the level in dB and whose y axis the number of points, in the
    /// theme's chart colours. gswc(start, end) shows the histograms of a finished mapping (End
    /// drawn over Start), gswc() clears it. The pointer's bin goes to MessageHandler (off the bars,
    /// in a bin without points, no level shows); "Save image" hands the drawing to ImageHandler.
    /// </summary>
    internal class DistributionPanelType : DockContent, IImageSource
    {
        private readonly ChartBase chart = new ChartBase { Dock = DockStyle.Fill };
        private readonly List<EnergyHistogram> histograms = new List<EnergyHistogram>();

        public DistributionPanelType()
        {
            Text = "Distribution";
            TabText = Text;
            Controls.Add(chart);
            chart.XAxis.Title = "Level (dB)";
            chart.YAxis.Title = "Points";
            chart.ShowGrid = true;
            chart.Painting += (sender, e) => Draw(e.Graphics);
            chart.ChartMouse += OnChartMouse;
            ApplyColors();
            ThemeManager.ActiveTheme.ThemeChanged += ApplyColors;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Save image", null, (sender, e) => SaveImage());
            chart.ContextMenuStrip = menu;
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
            UpdateAxes();
        }

        /// <summary>Clears the window (no mapping, or a new project).</summary>
        public void gswc()
        {
            histograms.Clear();
            chart.Invalidate();
        }

        /// <summary>The distribution the report shows: the latest one shown, or null.</summary>
        public EnergyHistogram GetOptions() => histograms.Count > 0 ? histograms[histograms.Count - 1] : null;

        /// <summary>Whether the window shows a distribution (the report then takes its picture).</summary>
        public bool IsTopViewVisible() => histograms.Count > 0;

        /// <summary>File > Export picture takes the distribution as the window shows it.</summary>
        public bool HasImage() => IsTopViewVisible();

        public Bitmap GetImage() => RenderImage(chart.ClientSize.Width, chart.ClientSize.Height);

        public Bitmap CaptureImage(int width, int height) => RenderImage(width, height);

        /// <summary>The distribution drawn on a new picture of the given size.</summary>
        public Bitmap RenderImage(int width, int height) => chart.RenderBitmap(width, height);

        protected override void Dispose(bool disposing)
        {
            ThemeManager.ActiveTheme.ThemeChanged -= ApplyColors;
            base.Dispose(disposing);
        }

        private bool TryGetRange(out int firstBin, out int lastBin, out int maxCount)
        {
            List<KeyValuePair<int, int>> bins = histograms.SelectMany(h => h.Bins).ToList();
            firstBin = bins.Count > 0 ? bins.Min(b => b.Key) : 0;
            lastBin = bins.Count > 0 ? bins.Max(b => b.Key) : 0;
            maxCount = bins.Count > 0 ? bins.Max(b => b.Value) : 0;
            return maxCount > 0;
        }

        /// <summary>
        /// The axes take in the bins: the levels from half a bin below the first to half a bin
        /// above the last, the points from 0 to a tenth above the fullest bin.
        /// </summary>
        private void UpdateAxes()
        {
            if (TryGetRange(out int firstBin, out int lastBin, out int maxCount))
            {
                float width = histograms[0].BinWidth;
                chart.BeginUpdate();
                chart.XAxis.Minimum = (firstBin - 0.5f) * width;
                chart.XAxis.Maximum = (lastBin + 0.5f) * width;
                chart.YAxis.Minimum = 0;
                chart.YAxis.Maximum = maxCount * 1.1f;
                chart.EndUpdate();
            }
            chart.Invalidate();
        }

        /// <summary>The bars, in the chart's units (dB across, points up).</summary>
        private void Draw(Graphics graphics)
        {
            if (!TryGetRange(out _, out _, out _))
            {
                return;
            }

            foreach (EnergyHistogram histogram in histograms)
            {
                foreach (KeyValuePair<int, int> bin in histogram.Bins.Where(bin => bin.Value > 0))
                {
                    double level = bin.Key * histogram.BinWidth;
                    Color color = Spectrum != null ? Spectrum.GetColor(level) : Color.SteelBlue;
                    using (Brush brush = new SolidBrush(color.A == 0 ? Color.Gray : color))
                    {
                        graphics.FillRectangle(brush, (float)level - 0.45f * histogram.BinWidth, 0f, 0.9f * histogram.BinWidth, bin.Value);
                    }
                }
            }
        }

        private void ApplyColors()
        {
            chart.PlotBackColor = ThemeManager.ActiveTheme.GetColor("Charts_BackroundColor").Color;
            chart.ForeColor = ThemeManager.ActiveTheme.GetColor("Charts_ForegroundColor").Color;
            chart.TextColor = chart.ForeColor;
            chart.XAxis.Color = chart.ForeColor;
            chart.YAxis.Color = chart.ForeColor;
            chart.GridColor = ThemeManager.ActiveTheme.GetColor("Grid_Color").Color;
            chart.Invalidate();
        }

        private void OnChartMouse(object sender, ChartMouseArgs e)
        {
            if (e.Kind != MouseEventKind.Move || MessageHandler == null || histograms.Count == 0)
            {
                return;
            }

            EnergyHistogram histogram = histograms[histograms.Count - 1];
            int index = (int)Math.Round(e.Position.X / histogram.BinWidth);
            MessageHandler(histogram[index] > 0, string.Format("{0:0.0} dB: {1}", index * histogram.BinWidth, histogram[index]));
        }

        private void SaveImage()
        {
            if (ImageHandler == null || chart.ClientSize.Width <= 0 || chart.ClientSize.Height <= 0)
            {
                return;
            }

            ImageHandler(GetImage());
        }
    }
}
