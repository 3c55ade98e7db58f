/*
 * Draws a FilterCache's frequency response into a double-buffered WinForms panel. The panel's
 * OnPaint calls Render with its client size. Render samples the filter at log-spaced frequencies,
 * maps gain and phase to pixels within the range held in FilterState2, and draws the grid, the
 * magnitude curve and, optionally, the phase. The filter's property and structure changes only
 * invalidate the panel, so each redraw recomputes every point. The range comes from the caller or
 * the options and is never altered here, so aasj hands it on unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Numerics;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The range a filter graph starts with: 20 Hz to 20 kHz, -24 dB to +24 dB.
    /// </summary>
    internal class DefaultFilterOptions
    {
        public double MinFrequency => 20d;

        public double MaxFrequency => 20000d;

        public double MinGain => -24d;

        public double MaxGain => 24d;

        /// <summary>Points per curve, spaced logarithmically over the frequency range.</summary>
        public int PointCount => 256;
    }

    /// <summary>
    /// The visible range of a filter graph, carried from one controller to the next.
    /// </summary>
    internal class FilterState2
    {
        public FilterState2(double minFrequency, double maxFrequency, double minGain, double maxGain)
        {
            MinFrequency = minFrequency;
            MaxFrequency = maxFrequency;
            MinGain = minGain;
            MaxGain = maxGain;
        }

        public double MinFrequency { get; }

        public double MaxFrequency { get; }

        public double MinGain { get; }

        public double MaxGain { get; }
    }

    /// <summary>
    /// Shows a FilterCache's magnitude response (and with showPhase its phase) as a graph over a
    /// logarithmic frequency axis; the view redraws when the bank changes.
    /// </summary>
    internal class FilterController : IDisposable
    {
        private readonly FilterCache filter;
        private readonly DefaultFilterOptions options;
        private readonly bool showPhase;
        private readonly Panel view;
        private FilterState2 state;

        public FilterController(FilterCache filter, ServiceResolver settings, ServiceResolver units, ThemeResources theme, DefaultFilterOptions options, FilterState2 state, bool showPhase)
        {
            Guard.NotNull(filter, "filter");
            this.filter = filter;
            // A null options falls back to the defaults, and a null state to a range built from
            // those options.
            this.options = options ?? new DefaultFilterOptions();
            this.showPhase = showPhase;
            Settings = settings;
            Units = units;
            Theme = theme;
            this.state = state ?? new FilterState2(this.options.MinFrequency, this.options.MaxFrequency, this.options.MinGain, this.options.MaxGain);
            view = new GraphPanel(this);
            // Both handlers only invalidate the view; Dispose removes these same two.
            filter.PropertyChanged += OnFilterChanged;
            filter.StructureChanged += OnStructureChanged;
        }

        public ServiceResolver Settings { get; }

        public ServiceResolver Units { get; }

        public ThemeResources Theme { get; }

        /// <summary>The visible range, to hand to the next controller of the same view.</summary>
        public FilterState2 aasj => state;

        /// <summary>The graph control.</summary>
        public object keom()
        {
            return view;
        }

        /// <summary>
        /// The same drawing as Render, for callers that paint onto their own Graphics.
        /// </summary>
        public void keom(Graphics graphics, int width, int height, ThemeResources theme)
        {
            Render(graphics, width, height, theme);
        }

        public void Render(Graphics graphics, int width, int height, ThemeResources theme)
        {
            // Below 2 pixels the width - 1 and height - 1 scales would be 0 or negative, so
            // nothing is drawn.
            if (width < 2 || height < 2)
            {
                return;
            }
            // Without a theme, everything is drawn in black.
            Color foreground = theme != null ? theme.GetColor("Charts_ForegroundColor").Color : Color.Black;
            // x is linear in log10 of frequency. For 20 Hz to 20 kHz, logMin is about 1.301 and
            // logSpan is exactly 3, so 1 kHz lands at (3 - 1.301) / 3, about 57% of the width.
            double logMin = Math.Log10(state.MinFrequency);
            double logSpan = Math.Log10(state.MaxFrequency) - logMin;
            double gainSpan = state.MaxGain - state.MinGain;
            using (Pen gridPen = new Pen(Color.FromArgb(64, foreground)))
            {
                // One grid line per power of ten inside the range: from 20 Hz the first is
                // 10^ceil(1.301) = 100 Hz, then 1 kHz and 10 kHz, and 100 kHz ends the loop.
                for (double decade = Math.Pow(10, Math.Ceiling(logMin)); decade <= state.MaxFrequency; decade *= 10)
                {
                    float x = (float)((Math.Log10(decade) - logMin) / logSpan * (width - 1));
                    graphics.DrawLine(gridPen, x, 0, x, height - 1);
                }
                // The 0 dB line lies MaxGain / (MaxGain - MinGain) of the height down from the
                // top, which is half the height for +24/-24.
                float zero = (float)((state.MaxGain / gainSpan) * (height - 1));
                graphics.DrawLine(gridPen, 0, zero, width - 1, zero);
            }
            // At least two points, since DrawLines needs two and position divides by count - 1.
            int count = Math.Max(2, options.PointCount);
            List<PointF> magnitude = new List<PointF>();
            List<PointF> phase = new List<PointF>();
            for (int i = 0; i < count; i++)
            {
                double position = (double)i / (count - 1);
                // Evenly spaced in log: with 256 points over 20 Hz to 20 kHz, each step multiplies
                // the frequency by 1000^(1/255), about 1.0275.
                double frequency = Math.Pow(10, logMin + position * logSpan);
                Complex response = filter.GetResponse(frequency);
                // The magnitude is floored at 1e-12 before the log, so a zero response gives -240
                // dB instead of negative infinity.
                double gain = 20 * Math.Log10(Math.Max(response.Magnitude, 1e-12));
                float x = (float)(position * (width - 1));
                // Gain is clamped to the visible range and flipped so MaxGain sits at y 0. With
                // ±24 dB and height 101, 0 dB maps to y 50, and -30 dB is clamped to -24 at y 100.
                magnitude.Add(new PointF(x, (float)((state.MaxGain - Math.Max(state.MinGain, Math.Min(state.MaxGain, gain))) / gainSpan * (height - 1))));
                // Phase runs from -pi to pi and maps linearly, with +pi at the top and -pi at the
                // bottom; 0 rad lands at mid-height.
                phase.Add(new PointF(x, (float)((Math.PI - response.Phase) / (2 * Math.PI) * (height - 1))));
            }
            using (Pen pen = new Pen(foreground, 2f))
            {
                graphics.DrawLines(pen, magnitude.ToArray());
            }
            // Drawn after the magnitude, thinner and half transparent.
            if (showPhase)
            {
                using (Pen pen = new Pen(Color.FromArgb(128, foreground), 1f))
                {
                    graphics.DrawLines(pen, phase.ToArray());
                }
            }
        }

        public void Dispose()
        {
            // Removes the handlers added in the constructor, so the filter's events no longer
            // reference this controller.
            filter.PropertyChanged -= OnFilterChanged;
            filter.StructureChanged -= OnStructureChanged;
            view.Dispose();
        }

        private void OnFilterChanged(object sender, PropertyChangedEventArgs e)
        {
            view.Invalidate();
        }

        private void OnStructureChanged()
        {
            view.Invalidate();
        }

        private class GraphPanel : Panel
        {
            private readonly FilterController owner;

            public GraphPanel(FilterController owner)
            {
                this.owner = owner;
                // Double buffering avoids flicker, since every paint redraws the full graph.
                DoubleBuffered = true;
                Dock = DockStyle.Fill;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // The controller's theme wins; without one, the theme active at paint time is
                // used.
                owner.Render(e.Graphics, ClientSize.Width, ClientSize.Height, owner.Theme ?? ThemeManager.ActiveTheme);
            }
        }
    }
}
