/*
 * Exercises the chart controls by rendering them into bitmaps and reading pixels back. A layer's
 * Paint or LayerPaint handler draws red or blue shapes, and the tests check where colour landed
 * against the map or layout that handler was given. Other tests check that a cancelled bitmap
 * output skips painting, that a colour legend's alignment moves it, that the designer writes an
 * axis out only when it differs from a new one, and that ShiftColor changes brightness while
 * keeping hue and alpha.
 */
using System.Drawing;
using ALSAZO.GUI;
using Xunit;

public class GuiChartTests
{
    /// <summary>
    /// Accepts any strongly red pixel rather than exactly 255, 0, 0, so a slightly shaded red still
    /// counts.
    /// </summary>
    private static bool IsRed(Color c) { return c.R > 200 && c.G < 60 && c.B < 60; }

    [Fact]
    public void ChartPaintsPlotLayersInAxisUnitsClippedToThePlotArea()
    {
        using (var chart = new ChartControl())
        {
            chart.XAxis = new Axis(0, 100);
            chart.LeftYAxis = new Axis(0, 10);
            var layer = new LayerForChart();
            LayerPaintArgs painted = null;
            layer.Paint += (sender, e) =>
            {
                painted = e;
                // The rectangle is in axis units: X 50 to 200 and Y 4 to 6. It therefore crosses
                // the X maximum of 100, covers Y 5 and misses Y 8.
                e.Graphics.FillRectangle(Brushes.Red, 50f, 4f, 150f, 2f);
            };
            chart.AddLayer(layer);

            using (Bitmap bmp = chart.CreateBitmap(400, 300))
            {
                Assert.NotNull(painted);
                // LeftMap turns axis units into pixels; (75, 5) lies inside the rectangle and (75,
                // 8) lies above it.
                Point inside = painted.LeftMap.ToPixel(new PointF(75, 5));
                Assert.True(IsRed(bmp.GetPixel(inside.X, inside.Y)));
                Point outside = painted.LeftMap.ToPixel(new PointF(75, 8));
                Assert.False(IsRed(bmp.GetPixel(outside.X, outside.Y)));
                // Past the X maximum the layer is clipped away.
                Assert.False(IsRed(bmp.GetPixel(painted.Area.Right + 5, inside.Y)));
                Assert.True(inside.Y > painted.Area.Top && inside.Y < painted.Area.Bottom);
            }
        }
    }

    [Fact]
    public void CancelledBitmapOutputStaysWhite()
    {
        using (var chart = new ChartControl())
        {
            bool layerPainted = false;
            var layer = new LayerForChart();
            layer.Paint += (sender, e) => layerPainted = true;
            chart.AddLayer(layer);
            // Setting Handled stops the normal drawing, so the layer handler never runs and the
            // bitmap keeps its white background.
            chart.BeforeBitmapOutput += (sender, e) => e.Handled = true;
            using (Bitmap bmp = chart.CreateBitmap(50, 40))
            {
                Assert.False(layerPainted);
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(25, 20).ToArgb());
            }
        }
    }

    [Fact]
    public void PolarChartClipsPlotLayersToTheCircleAndMapsAngles()
    {
        using (var chart = new PolarChart2D())
        {
            PlotLayout layout = null;
            var plot = new PolarLayer();
            plot.LayerPaint += (sender, e) =>
            {
                layout = e.Layout;
                // The fill reaches far beyond the bitmap, so only the clip to the plot circle
                // limits it: red at the centre but none near the top edge at Y 6.
                e.Graphics.FillRectangle(Brushes.Red, -1000, -1000, 3000, 3000);
            };
            // An Independent layer is not clipped to the circle, so its blue square reaches the
            // corner pixel (1, 1).
            var free = new PolarLayer { LayerType = PolarLayerType.Independent };
            free.LayerPaint += (sender, e) => e.Graphics.FillRectangle(Brushes.Blue, 0, 0, 4, 4);
            chart.Layers.Add(plot);
            chart.Layers.Add(free);

            using (Bitmap bmp = chart.RenderToBitmap(300, 300))
            {
                Assert.NotNull(layout);
                Point centre = Point.Round(layout.ChartCenter);
                Assert.True(IsRed(bmp.GetPixel(centre.X, centre.Y)));
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(1, 1).ToArgb());
                Assert.False(IsRed(bmp.GetPixel(centre.X, 6)));

                // The default angle axis starts on the right and runs counter-clockwise.
                PointF top = layout.ValueToPoint(90, layout.ChartRadius / 2);
                Assert.Equal(centre.X, top.X, 0);
                Assert.True(top.Y < centre.Y);
                // HitTest maps the pixel back to angle 90 and a radial value of 5 at half the
                // radius.
                HitResult hit = layout.HitTest((int)top.X, (int)System.Math.Round(top.Y));
                Assert.Equal(90f, hit.Angle, 0);
                Assert.Equal(5f, hit.Ypos, 0);
            }
        }
    }

    [Fact]
    public void ColorLegendSitsLeftCentredOrRightAsItsAlignmentSays()
    {
        int RightEdge(Alignment alignment)
        {
            using (var legend = new ColorSpectrumLegend { ColorSpectrum = new ColorSpectrum(), Alignment = alignment })
            using (var bmp = new Bitmap(300, 200))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                legend.DrawLegend(g, 300, 200);
                // Scans columns from the right, so the first non-white pixel found marks the
                // legend's rightmost column; -1 means nothing was drawn.
                for (int x = bmp.Width - 1; x >= 0; x--)
                    for (int y = 0; y < bmp.Height; y++)
                        if (bmp.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
                            return x;
                return -1;
            }
        }

        int start = RightEdge(Alignment.Start), center = RightEdge(Alignment.Center), end = RightEdge(Alignment.End);
        // Start, Center and End must move the right edge strictly further right, in that order; on
        // failure the message lists the three edges.
        Assert.True(start < center && center < end, start + ", " + center + ", " + end);
    }

    // The designer writes a chart's axis out only where it differs from a new one; major gridlines
    // switched off are such a difference.
    [Fact]
    public void AnAxisWithoutGridlinesIsWrittenOutByTheDesigner()
    {
        using (var chart = new ChartControl())
        {
            var xAxis = System.ComponentModel.TypeDescriptor.GetProperties(chart)["XAxis"];
            // A new chart's X axis equals a new Axis, so there is nothing to write.
            Assert.False(xAxis.ShouldSerializeValue(chart));
            chart.XAxis = new Axis { ShowGrid = false };
            Assert.True(xAxis.ShouldSerializeValue(chart));
        }
    }

    [Fact]
    public void ShiftColorChangesBrightnessOnlyAndKeepsAlpha()
    {
        // The expected values fit a change of HSB brightness with hue and saturation kept: full
        // red at brightness 1.0 shifted by -0.5 gives 0.5 × 255 ≈ 128, and alpha 100 stays.
        Color dark = Static.ShiftColor(Color.FromArgb(100, 255, 0, 0), -0.5);
        Assert.Equal(Color.FromArgb(100, 128, 0, 0).ToArgb(), dark.ToArgb());
        // Grey 100 has brightness 100/255 ≈ 0.392; adding 0.2 gives 0.592 × 255 ≈ 151 on all three
        // channels.
        Color grey = Static.ShiftColor(Color.FromArgb(100, 100, 100), 0.2);
        Assert.Equal(Color.FromArgb(151, 151, 151).ToArgb(), grey.ToArgb());
        // Brightness 200/255 ≈ 0.784 plus 0.1 is about 0.884, so red becomes 226 and green keeps
        // its half share, 113.
        Color orange = Static.ShiftColor(Color.FromArgb(200, 100, 0), 0.1);
        Assert.Equal(Color.FromArgb(226, 113, 0).ToArgb(), orange.ToArgb());
        // White is already at full brightness, so the shift is capped and it stays white.
        Assert.Equal(Color.White.ToArgb(), Static.ShiftColor(Color.White, 0.5).ToArgb());
    }
}
