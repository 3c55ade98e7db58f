/*
 * Draws per-band sound levels for the receivers listed by an entry tracker as a chart with one x
 * slot per frequency band, plotting either absolute levels or levels relative to a reference
 * receiver. A tracker change, a settings change, or a change of BandIndex or HiddenIds leads to
 * UpdateChart, which rebuilds the band labels, reloads the level arrays and sets the axis ranges.
 * The drawing itself happens later in OnLayerDraw, which reads the same devices, levels, hiddenIds
 * and bandIndex state. Mouse handlers report the band and level under the cursor through
 * StatusHandler and send an activation request to the change receiver.
 */
namespace LineArrayPlugin
{
   using BRASATRA.Focus;
   using S4.ObjectModel;
   using S4.Utils;
   using S3;
   using ALSAZO.GUI;
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.ComponentModel;
   using System.Drawing;
   using System.Drawing.Drawing2D;
   using System.Linq;
   using System.Windows.Forms;

   internal class FrequencyChart : ChartBase
   {
      #region Private fields
      readonly IEntryTracker tracker;
      readonly IChangeReceiver changeReceiver;

      readonly IColorSetting foregroundColor;
      readonly IColorSetting backgroundColor;
      readonly IColorSetting frameColor;
      readonly IColorSetting textColor;
      readonly IColorSetting xAxisColor;
      readonly IColorSetting yAxisColor;
      readonly IColorSetting gridColor;
      readonly IColorSetting ratedBandwidthColor;

      /// <summary>
      /// Refreshed from the tracker's entries on every Changed event; stays null until the first
      /// one, and drawing and scaling skip work while it is null.
      /// </summary>
      List<IDeviceInfo> devices;			        // 设备
      string[] bandLabels;				        // FrequencyViewLabels

      Dictionary<ReceiverModel, double[]> levels;    // Dictionary<ReceiverModel, double[]>： 存储每个设备对应的 FreY值
      /// <summary>
      /// Ids of receivers that are left out of both auto-scaling and drawing; starts as an empty
      /// list so Contains can be called before any value is set.
      /// </summary>
      ReadOnlyCollection<ulong> hiddenIds;
      /// <summary>
      /// A receiver whose Index equals this value is the reference, and every other curve is
      /// plotted as its difference from that receiver.
      /// </summary>
      int bandIndex;

      ProjectModel project;
      /// <summary>
      /// Pixels kept free at the top of the plot for a legend; auto-scaling converts this into
      /// extra y-range.
      /// </summary>
      float legendHeight;
      MessageHandler statusHandler;

      private System.ComponentModel.IContainer components = null;
      private LayerForChart chartElement;
      private LayerForChart chartElement2;



      #endregion Private fields

      public float LegendHeight { get { return legendHeight; } set { legendHeight = value; } }

      #region constructor
      public FrequencyChart(IEntryTracker entryTracker, IChangeReceiver receiver)
      {
         foregroundColor = ThemeManager.ActiveTheme.GetColor("Charts_ForegroundColor");
         backgroundColor = ThemeManager.ActiveTheme.GetColor("Charts_BackroundColor");
         frameColor = ThemeManager.ActiveTheme.GetColor("Charts_ForegroundColor");
         textColor = ThemeManager.ActiveTheme.GetColor("Charts_ForegroundColor");
         xAxisColor = ThemeManager.ActiveTheme.GetColor("Charts_ForegroundColor");
         yAxisColor = ThemeManager.ActiveTheme.GetColor("Charts_ForegroundColor");
         gridColor = ThemeManager.ActiveTheme.GetColor("Grid_Color");
         ratedBandwidthColor = ThemeManager.ActiveTheme.GetColor("Charts_RatedBandwidthSectionsColor");

         bandLabels = new string[0];
         hiddenIds = new List<ulong>().AsReadOnly();

         // BeginUpdate/EndUpdate bracket the designer setup so the chart does not redraw while its
         // layers and properties are being configured.
         BeginUpdate();
         InitializeComponent();
         YAxis.LabelWidthSample = "888";
         MainWindow.AppSettings.PropertyChanged += OnSettingsChanged;

         EndUpdate();
         ThemeManager.ActiveTheme.ThemeChanged += OnThemeChanged;
         ApplyColors();
         Load += OnChartLoad;
         tracker = entryTracker;
         changeReceiver = receiver;
         // Subscribed last, after the tracker field is set, because OnEntriesChanged reads
         // tracker.Entries.
         tracker.Changed += OnEntriesChanged;
      }

      private void OnEntriesChanged()
      {             
         // Keeps only the second element of each tracker entry, in tracker order, which is also
         // the drawing order.
         devices = tracker.Entries.Select(_ => _.Item2).ToList();
         UpdateChart();
      }

      internal ReadOnlyCollection<ulong> HiddenIds
      {
         set
         {
            hiddenIds = value;

            // UpdateChart may return early without changing anything, so Invalidate is still
            // called to repaint with the new hidden set.
            UpdateChart();

            Invalidate();
         }
      }
      #endregion constructor

      #region gui updates
      void OnThemeChanged()
      {
         ApplyColors();
      }
      public MessageHandler StatusHandler
      {
         get
         {
            return statusHandler;
         }
         set
         {
            statusHandler = value;
         }
      }
      void ApplyColors()
      {
         GridColor = gridColor.Color;
         this.ForeColor = foregroundColor.Color;
         
         PlotBackColor = backgroundColor.Color;
         FrameColor = frameColor.Color;
         TextColor = textColor.Color;
         XAxis.Color = xAxisColor.Color;
         YAxis.Color = yAxisColor.Color;
         Invalidate();
      }
      #endregion gui updates

      #region public & internal properties
      public int BandIndex
      {
         get { return bandIndex; }
         set
         {
            // Changing the reference receiver changes both the relative offsets and whether the
            // relative or absolute fixed limits apply.
            bandIndex = value;
            UpdateChart();
         }
      }
      public ProjectModel Project
      {
         get { return project; }
         set { project = value; }
      }
      internal Dictionary<ReceiverModel, double[]> LevelsByReceiver { get { return levels; } }

      internal IList<string> BandLabels { get { return bandLabels; } }
      #endregion public & internal properties

      #region event handling & calculation methods
      void OnChartLoad(object sender, EventArgs e)
      {
         ApplyColors();
      }

      private void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
      {
         // Only settings whose name starts with "FrequencyView" affect this chart; other setting
         // changes are ignored.
         if (e.PropertyName.StartsWith("FrequencyView"))
         {
            UpdateChart();
         }
      }

      void UpdateChart()
      {
         // Without devices or strokes the chart keeps its previous axes, labels and levels.
         if (devices == null || devices.Count == 0 || project.Strokes.Count == 0)
            return;

         // The band layout follows the current FrequencyView_BandResolution, so a resolution
         // change also changes n and the x-axis range.
         var ya = Acoustics.GetBands((Acoustics.PathKind)MainWindow.AppSettings.FrequencyView_BandResolution);
         int n = ya.Count;
         bandLabels = new string[n];
         for (int i = 0; i < n; ++i)
         {
            bandLabels[i] = ((BandFrequencies)ya).GetLabel(i, false, true);
         }

         // If any device has no band values yet, axes are left unchanged and the previous levels
         // dictionary stays in use.
         if (!LoadBandValues())
            return;

         // Fallback range when auto-scaling finds nothing to measure.
         double y1 = -1;
         double y2 = 1;
         if (MainWindow.AppSettings.FrequencyView_AutoScale)
         {
            y1 = double.MaxValue;
            y2 = double.MinValue;
            // When a reference exists, each band value is taken minus the reference's value in the
            // same band, so the scale fits the plotted differences rather than the raw levels.
            var i1 = levels.Keys.FirstOrDefault(_ => IsReference(_));
            foreach (var ypos in devices)
            {
               // Entries whose payload is not a ReceiverModel are skipped in scaling, as are
               // hidden receivers.
               ReceiverModel yY = (ypos.Owner as IPlacedItem).Payload as ReceiverModel;
               if (yY != null 
                  && !hiddenIds.Contains(yY.Key.Id))
               {                 
                  for (int i = 0; i < levels[yY].Length; i++)
                  {
                     y1 = Math.Min(y1, levels[yY][i] - (i1 == null ? 0 : levels[i1][i]));
                     y2 = Math.Max(y2, levels[yY][i] - (i1 == null ? 0 : levels[i1][i]));
                  }
               }
            }
            // The range is still inverted (MaxValue/MinValue) only when no visible receiver
            // contributed a value.
            if (y1 > y2)
            {
               y1 = -1;
               y2 = 1;
            }
            // Example: data 60..90 dB gives y1 = 60 - 0.05*30 = 58.5; with Height 300 and
            // legendHeight 20, y3 = 31.5/280 = 0.1125 dB per pixel, so y2 = 90 + 2.25 = 92.25.
            y1 -= 0.05f * Math.Max(1, y2 - y1);      // Add 5% margin
            double y3 = (y2 - y1) / (Height - legendHeight);    // A few pixels height for legends
            y2 += y3 * legendHeight;
         }
         else
         {
            // Relative limits are used when a reference receiver is present, absolute limits
            // otherwise, matching what OnLayerDraw will plot.
            bool id = false;
            foreach (var pos in levels.Keys)
            {
               if (pos.Index == bandIndex)
               {
                  id = true;
                  break;
               }
               
            }
            if (id)
            {
               y1 = MainWindow.AppSettings.FrequencyView_LowerLimitRelative;
               y2 = MainWindow.AppSettings.FrequencyView_UpperLimitRelative;
            }
            else
            {
               y1 = MainWindow.AppSettings.FrequencyView_LowerLimitAbsolute;
               y2 = MainWindow.AppSettings.FrequencyView_UpperLimitAbsolute;
            }
         }

         BeginUpdate();
         Title = "";
         // Slots run from -0.5 to n-0.5 so band i sits centred on x = i with one unit of width.
         XAxis.Minimum = -0.5f;
         XAxis.Maximum = n - 0.5f;
         XAxis.Title = Strings.FrequencyAxisTitle; // 1/N Octave Band Center Frequency (Hz)
         YAxis.Minimum = (float)y1;
         YAxis.Maximum = (float)y2;
         YAxis.Title = Strings.LevelAxisTitle; //Sound Levels (dB[A])

         var ye = new List<ChartPoint>();
         for (int i = 0; i < n; i++)
         {
            var y = new ChartPoint(i, bandLabels[i], ChartColor.Tick);
            // Every third band from index 1 gets a label and a major tick, and every ninth from
            // index 1 a major label; with n = 31 labels appear at 1, 4, 7, ... and major labels at
            // 1, 10, 19, 28.
            if (i % 3 == 1)  //optional way to insert labels on X axix
            {
               y.LabelFlags = y.LabelFlags | ChartColor.Label;
               y.TickFlags = y.TickFlags | ChartColor.Major;
               if (i % 9 == 1)
               {
                  y.LabelFlags = y.LabelFlags | ChartColor.Major;
               }
            }
            ye.Add(y);
         }

         SetPoints(ye);
         EndUpdate();
         Refresh();
      }

      /// <summary>
      /// Builds a new dictionary of band levels per receiver and publishes it only if every device
      /// returned values; Dictionary.Add throws if two devices share a receiver or a payload is not
      /// a ReceiverModel (null key).
      /// </summary>
      public bool LoadBandValues()
      {
         bool complete = true;
         var dict = new Dictionary<ReceiverModel, double[]>();
         foreach (var x in devices)
         {
            double[] yza = ProjectModel.BandLevelsProvider(x, (Acoustics.PathKind)MainWindow.AppSettings.FrequencyView_BandResolution);
            if (yza.Length == 0)
               complete = false;
            dict.Add((x.Owner as IPlacedItem).Payload as ReceiverModel, yza);
         }

         if (complete)
            levels = dict;

         return complete;
      }
      #endregion event handling & calculation methods

      private void OnLayerDraw(object sender, PaintArgs e)
      {
         try
         {
            if (devices != null && levels != null)
            {
               // Rated bandwidth area
               double y1, y2;
               // Fetches two values that GetPosition turns into x coordinates; the bands below the
               // first and above the second are shaded.
               ProjectModel.RatedBandwidthProvider(out y1, out y2);
               IOptions RV = Acoustics.GetBands((Acoustics.PathKind)MainWindow.AppSettings.FrequencyView_BandResolution);
               using (var z = new SolidBrush(ratedBandwidthColor.Color))
               {
                  // Covers from the left edge of the x-axis up to the first position, across the
                  // full y-range.
                  e.Graphics.FillRectangle(z, 
                                          XAxis.Minimum,
                                          YAxis.Minimum, 
                                          (float)(((BandFrequencies)RV).GetPosition(y1) - XAxis.Minimum), 
                                          YAxis.Maximum - YAxis.Minimum);
                  // Covers from the second position to the right edge of the x-axis.
                  e.Graphics.FillRectangle(z, 
                                          (float)((BandFrequencies)RV).GetPosition(y2),
                                          YAxis.Minimum, 
                                          (float)(XAxis.Maximum - ((BandFrequencies)RV).GetPosition(y2)), 
                                          YAxis.Maximum - YAxis.Minimum);
               }

               // Same reference lookup as in UpdateChart, so the plotted values and the y-range
               // use the same baseline.
               ReceiverModel reference = null;
               foreach (var pos in levels.Keys)
               {
                  if (pos.Index == bandIndex)
                  {
                     reference = pos;
                     break;
                  }
               }

               for (int i = 0; i < devices.Count; i++)
               {
                  ReceiverModel y4 = (devices[i].Owner as IPlacedItem).Payload as ReceiverModel;
                  // The ContainsKey check skips receivers that were added after the levels were
                  // last loaded.
                  if (y4 != null && !hiddenIds.Contains(y4.Key.Id) && levels.ContainsKey(y4))
                  {
                     using (var z = new Pen(ReceiverColorProvider.GetReceiverColor(y4.Index, true, false, false)))
                     {
                        // The graphics transform maps data units to pixels; scaling the pen by the
                        // inverse x and y factors keeps the line width constant in pixels.
                        z.ScaleTransform(1 / e.Graphics.Transform.Elements[0], 1 / e.Graphics.Transform.Elements[3]);
                        // Line mode joins the band centres (j-1 to j); it needs at least two bands
                        // to draw anything.
                        if (MainWindow.AppSettings.FrequencyView_ShowLinesInsteadOfBars)
                        {
                           for (int j = 0; j < levels[y4].Length; j++)
                           {
                              if (j > 0)
                              {
                                 if (reference == null)
                                 {
                                    e.Graphics.DrawLine(z, 
                                                       j - 1, 
                                                       (float)levels[y4][j - 1], 
                                                       j, 
                                                       (float)levels[y4][j]);
                                 }
                                 else
                                 {
                                    e.Graphics.DrawLine(z,
                                                       j - 1, (float)levels[y4][j - 1] - (float)levels[reference][j - 1],
                                                       j, (float)levels[y4][j] - (float)levels[reference][j]);
                                 }
                              }
                           }
                        }
                        else
                        {
                           // Step mode draws a flat segment across each band slot from j-0.5 to
                           // j+0.5 and a vertical riser at j-0.5 from the previous band's level.
                           for (int j = 0; j < levels[y4].Length; j++)
                           {
                              if (reference == null)
                              {
                                 if (j > 0)
                                    e.Graphics.DrawLine(z, 
                                                        j - 0.5f, (float)levels[y4][j - 1], 
                                                        j - 0.5f, (float)levels[y4][j]);
                                 e.Graphics.DrawLine(z,
                                                     j - 0.5f, (float)levels[y4][j],
                                                     j + 0.5f, (float)levels[y4][j]);
                              }
                              else
                              {
                                 if (j > 0)
                                    e.Graphics.DrawLine(z,
                                                        j - 0.5f, (float)levels[y4][j - 1] - (float)levels[reference][j - 1],
                                                        j - 0.5f, (float)levels[y4][j] - (float)levels[reference][j]);
                                 e.Graphics.DrawLine(z,
                                                     j - 0.5f, (float)levels[y4][j] - (float)levels[reference][j],
                                                     j + 0.5f, (float)levels[y4][j] - (float)levels[reference][j]);
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
         catch { }
      }

      internal void RefreshChart()
      {
         UpdateChart();
      }

      private void OnChartMouse(object sender, ChartMouseArgs e)
      {
         try
         {
            if (e.Kind == MouseEventKind.Click
               && e.MouseArgs.Button == MouseButtons.Left
               && e.Area == CursorKind2.ZoomableArea)
            {
               changeReceiver.ReceiveChange(ChangeKind.Activate);
            }

            if (e.Kind == MouseEventKind.Move)
            {
               this.Cursor = Cursors.Default;
               if (e.Area == CursorKind2.Curve && bandLabels != null)
               {
                  // Rounds the cursor x to the nearest band and clamps it into the label array,
                  // e.g. X = 3.6 gives band 4 and X = -0.3 gives band 0.
                  int x = (int)Math.Max(0, Math.Min(Math.Round((double)e.Position.X), bandLabels.Length - 1));
                  string title = "F=" + bandLabels[x] + @"Hz";

                  ReceiverModel y = levels.Keys.Where(_ => _.Index == bandIndex).FirstOrDefault();
                  // A "+" sign is shown only when values are relative to a reference and the
                  // cursor is at or above zero.
                  string s = y == null|| e.Position.Y < 0 ? "" : "+";
                  title += string.Format(@" | {0}{1}dB", s, e.Position.Y.ToString("0.0"));

                  if (statusHandler != null)
                     statusHandler.Invoke(true, title);
               }
               else
               {
                  if (statusHandler != null)
                     statusHandler.Invoke(false, "");
                  // Outside the curve area the status text is cleared, and the hand cursor marks
                  // the clickable zoomable area.
                  if (e.Area == CursorKind2.ZoomableArea)
                  {
                     this.Cursor = Cursors.Hand;
                  }
               }
            }
         }
         catch
         { }
      }

      private void OnChartMouseLeave(object sender, EventArgs e)
      {
         try
         {
            if (statusHandler != null)
               statusHandler.Invoke(false, "");
         }
         catch
         { }
      }

      #region Component Designer generated code
      /// <summary>
      /// Releases unmanaged and - optionally - managed resources
      /// </summary>
      /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
      protected override void Dispose(bool disposing)
      {
         // These handlers are reached through static members, so unsubscribing them releases this
         // chart for collection.
         MainWindow.AppSettings.PropertyChanged -= OnSettingsChanged;
         ThemeManager.ActiveTheme.ThemeChanged -= OnThemeChanged;
         Load -= OnChartLoad;
         tracker.Changed -= OnEntriesChanged;
         if (disposing && (components != null))
         {
            components.Dispose();
         }

         base.Dispose(disposing);
      }

      void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         
         ComponentResourceManager resources = new ComponentResourceManager(typeof(FrequencyChart));
         chartElement = new LayerForChart(this.components);
         chartElement2 = new LayerForChart(this.components);

         this.SuspendLayout();

         chartElement.LayerType = LayerType.Bar;
         chartElement.DrawLayer += new ILayerEventHandler(this.OnLayerDraw);

         chartElement2.LayerType = LayerType.Bar;

         resources.ApplyResources(this, "$this");
         
         this.FrameColor = Color.FromArgb(0, 0, 0, 0);
         this.TextColor = Color.FromArgb(0, 0, 0, 0);

         this.ShowGrid = true;
         this.GridColor = System.Drawing.SystemColors.ControlText;

         ActiveLayer = chartElement;
         Layers.Add(this.chartElement);
         Layers.Add(this.chartElement2);
         Name = "FrequencyView";
         ChartMouse += new ChartPaintHandler(this.OnChartMouse);

         this.MouseLeave += new System.EventHandler(this.OnChartMouseLeave);

         this.ResumeLayout(false);
      }

      #endregion

      /// <summary>
      /// Same test as the reference lookups in UpdateChart and OnLayerDraw.
      /// </summary>
      bool IsReference(ReceiverModel receiver)
      {
         return receiver.Index == bandIndex;
      }
   }
}
