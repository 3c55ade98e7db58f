/*
 * Draws, for one receiver region, each sound source's arrival time relative to a reference time
 * against its level, with rows ordered from earliest to latest arrival. Result changes,
 * sound-source edits, project style changes, resizes and settings whose names start with
 * TimeOfArrival all lead to RefreshDrawing. RefreshDrawing rebuilds the shared level and time
 * dictionaries, the sorted source list and the axis ranges. The two chart layers then paint from
 * that shared state: the overlay draws a vertical stick per source at its relative time up to its
 * level, and the underlay draws a horizontal line per row up to that time. Mouse handlers report
 * coordinates through ZoomInfo and forward axis clicks to the change receiver.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ALSAZO.GUI;
using BRASATRA.Focus;

namespace LineArrayPlugin
{
    /// <summary>
    /// Chart for time response of main sound sources. The values are set external by a renderer. The Chart just shows these values. 
    /// </summary>
    internal class TimeOfArrivalChart : ChartBase
    {
        // State
        private readonly IEntryTracker _resultModel;
        private readonly IObjectCollection _soundSourceModel;
        private readonly IChangeReceiver _changeReceiver;

        // Color definition
        private readonly IColorSetting _foregroundColorDefinition;
        private readonly IColorSetting _timeOfArrivalPeakColorDefinition;
        private readonly IColorSetting _timeOfArrivalPeakColorDefinitionReferenceSoundSource;
        private readonly IColorSetting _backgroundColorDefinition;
        private readonly IColorSetting _xAxisColorDefinition;
        private readonly IColorSetting _yAxisColorDefinition;
        private readonly IColorSetting _xTextColorDefinition;
        private readonly IColorSetting _yTextColorDefinition;
        private readonly IColorSetting _gridColorDefinition;

        // Values
        List<IDeviceInfo> _soundSources;
        /// <summary>
        /// Despite its name, this maps each shown source to its level from ProjectModel.GetLevel,
        /// which sets the overlay stick height and the vertical axis range.
        /// </summary>
        Dictionary<IWorkspaceItem, double> _timeOfArrivalMs;
        /// <summary>
        /// Arrival time of each shown source in milliseconds. It has the same keys as
        /// _timeOfArrivalMs and may hold NaN.
        /// </summary>
        Dictionary<IWorkspaceItem, double> _timeOfArrivalMsReal;
        /// <summary>
        /// Time subtracted from every arrival before drawing, so the reference source sits at zero
        /// on the horizontal axis.
        /// </summary>
        double _referenceTimeOfArrivalMs;
        /// <summary>
        /// Source drawn in the reference colour: the region's ReferenceSource when it has a time,
        /// otherwise the earliest arrival.
        /// </summary>
        IWorkspaceItem _referenceSoundSource;
        ReceiverModel _region;
        ProjectModel _project;
        /// <summary>
        /// Shown sources sorted by arrival time, so row n of the chart is the source at position
        /// n-1. It starts empty so the layers draw nothing before the first refresh.
        /// </summary>
        List<IWorkspaceItem> _soundSourcesZeroToHigh;
        /// <summary>
        /// Pixels kept free above the data at the top of the plot; see RefreshDrawing.
        /// </summary>
        float _verticalOffset;
        MessageHandler _zoomInfo;
        private System.ComponentModel.IContainer components;
        private LayerForChart _backLayer;
        private LayerForChart _foreLayer;

        /// <summary>
        /// Ctor of the chart for the time response of main sound sources. 
        /// The values are set external by a renderer. The Chart just shows these values.
        /// </summary>
        /// <param name="resultModel"></param>
        /// <param name="soundSourceModel"></param>
        /// <param name="changeReceiver"></param>
        public TimeOfArrivalChart(IEntryTracker resultModel, IObjectCollection soundSourceModel, IChangeReceiver changeReceiver)
        {
            _foregroundColorDefinition = ThemeManager.ActiveTheme.GetColorSetting("Charts_ForegroundColor");
            _timeOfArrivalPeakColorDefinition = ThemeManager.ActiveTheme.GetColorSetting("Charts_TimeOfArrivalPeakColor");
            _timeOfArrivalPeakColorDefinitionReferenceSoundSource = ThemeManager.ActiveTheme.GetColorSetting("Charts_TimeOfArrivalPeakColorReferenceSoundSource");
            _backgroundColorDefinition = ThemeManager.ActiveTheme.GetColorSetting("Charts_BackroundColor");
            _xAxisColorDefinition = ThemeManager.ActiveTheme.GetColorSetting("Charts_ForegroundColor");
            _yAxisColorDefinition = ThemeManager.ActiveTheme.GetColorSetting("Charts_ForegroundColor");
            _xTextColorDefinition = ThemeManager.ActiveTheme.GetColorSetting("Charts_ForegroundColor");
            _yTextColorDefinition = ThemeManager.ActiveTheme.GetColorSetting("Charts_ForegroundColor");
            _gridColorDefinition = ThemeManager.ActiveTheme.GetColorSetting("Grid_Color");

            _soundSourcesZeroToHigh = new List<IWorkspaceItem>();

            // Publishes this instance globally; each new chart replaces the one stored before.
            GlobalState.TimeOfArrivalChart = this;
            _verticalOffset = 0;
            BeginUpdate();
            InitializeComponent();

            DataSource.LabelStringFormat = "888";
            YAxis.LabelStringFormat = "888";
            MainWindow.AppSettings.PropertyChanged += UserSettingsPropertyChanged;
            EndUpdate();

            ThemeManager.ActiveTheme.ColorsChanged += SetColors;
            // Applies the theme colours at once; the Load handler applies them again.
            SetColors();

            Load += TimeOfArrival_Load;

            // The models are stored only after InitializeComponent has hooked Resize. A resize
            // before any result arrives does nothing because RefreshDrawing returns while
            // _soundSources is null.
            _resultModel = resultModel;
            _soundSourceModel = soundSourceModel;
            _changeReceiver = changeReceiver;

            // Both events lead to RefreshDrawing, but only a result change refreshes the source
            // list itself.
            _soundSourceModel.ValueChanged += SoundSourceModelItemChanged;
            _resultModel.Changed += ResultModelChanged;
        }

        /// <summary>
        /// Height of chart (in px)
        /// </summary>
        public float VerticalOffset
        {
            // Setting it does not redraw. The next RefreshDrawing uses it to reserve that many
            // pixels above the highest level and to widen the row range.
            get { return _verticalOffset; }
            set { _verticalOffset = value; }
        }

        /// <summary>
        /// Zoom information.
        /// </summary>
        public MessageHandler ZoomInfo
        {
            get { return _zoomInfo; }
            set { _zoomInfo = value; }
        }

        /// <summary>
        /// Region over which the chart draws
        /// </summary>
        public ReceiverModel CurrentRegion
        {
            get
            {
                return _region;
            }
            set
            {
                // Redraws only when a different region is set, so reassigning the same region
                // costs nothing.
                if (_region != value)
                {
                    _region = value;
                    RefreshDrawing();
                }
            }
        }

        /// <summary>
        /// Project whose layout changes refresh the chart.
        /// </summary>
        public ProjectModel Project
        {
            get
            {
                return _project;
            }
            set
            {
                // Moves the Layout.Changed subscription from the old project to the new one, so
                // only the current project's style changes trigger redraws. Setting the project
                // does not redraw by itself.
                if (_project != null)
                {
                    _project.Layout.Changed -= SoundSourceModelItemChanged;
                }

                _project = value;

                if (_project != null)
                {
                    _project.Layout.Changed += SoundSourceModelItemChanged;
                }
            }
        }

        void ResultModelChanged()
        {
            // Keeps the second element of each entry; RefreshDrawing later picks the one whose
            // placed item belongs to the current region.
            _soundSources = _resultModel.Entries.Select(s => s.Item2).ToList();
            RefreshDrawing();
        }

        private void SoundSourceModelItemChanged(object instance)
        {
            // Changes to objects that are not workspace items are ignored.
            if (instance is IWorkspaceItem)
            {
                SoundSourceModelItemChanged();
            }
        }

        private void SoundSourceModelItemChanged()
        {
            RefreshDrawing();
        }

        void SoundSourceModelItemChanged(object sender, ProjectChangeArgs e)
        {
            // Only layout changes flagged as style changes redraw the chart.
            if ((e.Flags & ChangeFlags.Style) != 0)
            {
                SoundSourceModelItemChanged();
            }
        }

        private void TimeOfArrival_Load(object sender, EventArgs e)
        {
            SetColors();
        }

        // The theme reports the ids of the colours that changed; the chart takes all its colours anew.
        private void SetColors(List<long> changedIds) => SetColors();

        private void SetColors()
        {
            GridColor = _gridColorDefinition.Value;
            ForeColor = _foregroundColorDefinition.Value;
            BackgroundColor = _backgroundColorDefinition.Value;
            XAxisColor = _xAxisColorDefinition.Value;
            YAxisColor = _yAxisColorDefinition.Value;
            XAxis.LabelColor = _xTextColorDefinition.Value;
            DataSource.LabelColor = _yTextColorDefinition.Value;
            Invalidate();
        }

        private void UserSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches every setting whose name begins with TimeOfArrival, such as the auto-scale
            // switch and the limits read in RefreshDrawing.
            if (e.PropertyName.StartsWith("TimeOfArrival"))
            {
                RefreshDrawing();
            }
        }

        /// <summary>
        /// Orders sources by ascending arrival time and puts sources without a time entry after
        /// those with one. A NaN time is neither less nor greater than any other, so it compares
        /// equal to everything. RefreshDrawing gives both dictionaries the same keys, so the
        /// missing-key branches do not arise from that call.
        /// </summary>
        private int SortByArrivalTime(IWorkspaceItem first, IWorkspaceItem second)
        {
            if (!_timeOfArrivalMsReal.ContainsKey(first) && !_timeOfArrivalMsReal.ContainsKey(second))
            {
                return 0;
            }

            if (!_timeOfArrivalMsReal.ContainsKey(first))
            {
                return 1;
            }

            if (!_timeOfArrivalMsReal.ContainsKey(second))
            {
                return -1;
            }

            if (_timeOfArrivalMsReal[first] < _timeOfArrivalMsReal[second])
            {
                return -1;
            }

            if (_timeOfArrivalMsReal[first] > _timeOfArrivalMsReal[second])
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Works out maximum & minimum y-axis values to use in chart and the tidied sound source names that will appear next to each bar.
        /// </summary>
        private void RefreshDrawing()
        {
            // A zero-sized control cannot scale the axes; the Resize handler calls back here when
            // the size changes.
            if (Height == 0 || Width == 0)
            {
                return;
            }

            if (_soundSources == null || _soundSources.Count == 0 || CurrentRegion == null)
            {
                return;
            }

            // Only the first device whose placed item carries the current region is used.
            var result = _soundSources.FirstOrDefault(IsInFilter);

            if (result == null)
            {
                // no sound sources to render in chart
                return;
            }

            var times = new Dictionary<IWorkspaceItem, double>();
            var levels = new Dictionary<IWorkspaceItem, double>();

            // Iterates a copy of the result's time table.
            var soundSourceWithProperty = new Dictionary<IWorkspaceItem, double>(result.TimeOfArrival);

            bool nothingShown = true;
            foreach (var soundSource in soundSourceWithProperty.Keys)
            {
                // Sources no longer in the project are left out. Each kept source gets its level
                // and its time scaled by 1000 into milliseconds.
                if (_project.SoundSources.Contains(soundSource))
                {
                    levels.Add(soundSource, ProjectModel.GetLevel(result, soundSource));
                    times.Add(soundSource, result.TimeOfArrival[soundSource] * 1000);
                    nothingShown = false;
                }
            }

            if (nothingShown)
            {
                // nothing to show, that can happen while region changed
                return;
            }

            _timeOfArrivalMs = levels;
            _timeOfArrivalMsReal = times;

            _soundSourcesZeroToHigh = new List<IWorkspaceItem>(_timeOfArrivalMs.Keys);
            // Row order follows arrival time, earliest first.
            _soundSourcesZeroToHigh.Sort(new Comparison<IWorkspaceItem>(SortByArrivalTime));

            var chartMinimum = -1d;
            var chartMaximum = 1d;
            var timeMinimum = -1d;
            var timeMaximum = 1d;
            var timeAutoZoom = 0d;

            var dataForDisplay = new List<ChartPoint>();

            // sets the max and min values of the amplitude axis
            if (MainWindow.AppSettings.TimeOfArrivalAutoScale)
            {
                // The seeds are replaced by the first real values; the list is non-empty here
                // because nothingShown was false.
                chartMinimum = double.MaxValue;
                chartMaximum = double.MinValue;
                timeMinimum = double.MaxValue;
                timeMaximum = double.MinValue;

                int index = 0;

                foreach (var soundSourceCode in _soundSourcesZeroToHigh)
                {
                    index++;
                    chartMinimum = Math.Min(chartMinimum, _timeOfArrivalMs[soundSourceCode]);
                    chartMaximum = Math.Max(chartMaximum, _timeOfArrivalMs[soundSourceCode]);

                    if (!double.IsNaN(_timeOfArrivalMsReal[soundSourceCode]))
                    {
                        if (_timeOfArrivalMsReal[soundSourceCode] < timeMinimum)
                        {
                            // The strict comparison keeps the first of equally early sources as
                            // the reference.
                            _referenceSoundSource = soundSourceCode;
                        }
                        timeMinimum = Math.Min(timeMinimum, _timeOfArrivalMsReal[soundSourceCode]);
                        timeMaximum = Math.Max(timeMaximum, _timeOfArrivalMsReal[soundSourceCode]);
                    }

                    // Labels over 25 characters are cut to 20 plus an ellipsis, so a 30-character
                    // label becomes 23 characters; labels of 21 to 25 characters stay whole.
                    var name = soundSourceCode.Label.Length > 25 ? (soundSourceCode.Label.Substring(0, 20) + "...") : soundSourceCode.Label;
                    dataForDisplay.Add(new ChartPoint(index, name, ChartColor.Default));
                }

                // Gives the level axis whichever reaches lower: 30 units below the maximum, or a
                // 10 percent margin below the minimum. Levels 90 and 95 give min(65, 89.5) = 65;
                // levels 40 and 100 give min(70, 34) = 34.
                chartMinimum = Math.Min(chartMaximum - 30, chartMinimum - 0.1 * (chartMaximum - chartMinimum));

                // Raises the top so VerticalOffset pixels stay free above the data. A span of 30
                // over Height 330 minus offset 30 is 0.1 per pixel, so the maximum grows by 3.
                var valuesPerPixel = (chartMaximum - chartMinimum) / (Height - VerticalOffset);
                chartMaximum += valuesPerPixel * VerticalOffset;

                // The time margin is 10 percent of the time span and never less than 1 ms: times 2
                // to 7 give 1.0, and times 0 to 40 give 4.0.
                timeAutoZoom = 0.1 * Math.Max(10, timeMaximum - timeMinimum);

                // The seeds survive only when every time was NaN, and the range then falls back to
                // 0 to 1. The margin was already computed from the seeds and comes out as 1.
                if (timeMinimum > timeMaximum)
                {
                    timeMinimum = 0;
                    timeMaximum = 1;
                }
            }
            else
            {
                var index = 0;
                timeMinimum = double.MaxValue;
                foreach (var soundSourceCode in _soundSourcesZeroToHigh)
                {
                    index++;
                    // This runs before the NaN check, but a NaN time never compares less, so it
                    // cannot become the reference.
                    if (_timeOfArrivalMsReal[soundSourceCode] < timeMinimum)
                    {
                        _referenceSoundSource = soundSourceCode;
                    }
                    if (!double.IsNaN(_timeOfArrivalMsReal[soundSourceCode]))
                    {
                        timeMinimum = Math.Min(timeMinimum, _timeOfArrivalMsReal[soundSourceCode]);
                    }
                    var name = soundSourceCode.Label.Length > 25 ? (soundSourceCode.Label.Substring(0, 20) + "...") : soundSourceCode.Label;
                    dataForDisplay.Add(new ChartPoint(index, name, ChartColor.Default));
                }

                // All times were NaN, so the MaxValue seed is still in place. Fall back to 0.
                if (timeMinimum == double.MaxValue)
                {
                    timeMinimum = 0;
                }

                // Uses a fixed level range and a time window of TimeOfArrivalUpperDelay after the
                // earliest arrival. An earliest arrival of 12 ms with a delay of 50 gives 12 to 62
                // and a margin of 5.
                chartMinimum = MainWindow.AppSettings.TimeOfArrivalLowerLimit;
                chartMaximum = MainWindow.AppSettings.TimeOfArrivalUpperLimit;
                timeMaximum = MainWindow.AppSettings.TimeOfArrivalUpperDelay + (double)timeMinimum;
                timeAutoZoom = 0.1 * Math.Max(10, timeMaximum - timeMinimum);
            }

            BeginUpdate();

            double refTimeMs;
            // The region's own reference source wins when it has a time in the chart; otherwise
            // the earliest arrival is the reference.
            if (CurrentRegion.ReferenceSource != null && _timeOfArrivalMsReal.TryGetValue(CurrentRegion.ReferenceSource, out refTimeMs))
            {
                _referenceTimeOfArrivalMs = refTimeMs;
                _referenceSoundSource = CurrentRegion.ReferenceSource;
            }
            else
            {
                _referenceTimeOfArrivalMs = timeMinimum;
            }

            // If any bound or the reference is NaN, the axes keep their previous settings, but the
            // control still redraws.
            if (!double.IsNaN(_referenceTimeOfArrivalMs) && !double.IsNaN(timeMinimum) && !double.IsNaN(timeMaximum) && !double.IsNaN(chartMinimum) && !double.IsNaN(chartMaximum))
            {
                // The horizontal axis shows time relative to the reference. The margin is always
                // added on the left, and on the right only when auto-scaling. Auto times 2 to 7
                // with reference 2 give -1 to 6; the manual 12 to 62 example gives -5 to 50.
                XAxis.Minimum = (float)(timeMinimum - _referenceTimeOfArrivalMs - timeAutoZoom);
                XAxis.Maximum = (float)(timeMaximum - _referenceTimeOfArrivalMs + (MainWindow.AppSettings.TimeOfArrivalAutoScale ? timeAutoZoom : 0));

                XAxis.Title = string.Format(Strings.TimeOfArrivalSoundPressureLevelDifference, _referenceTimeOfArrivalMs.ToString("0.0"));

                YAxis.Minimum = (float)chartMinimum;
                YAxis.Maximum = (float)chartMaximum;

                YAxis.Title = Strings.SoundPressureLevel;

                DataSource.Minimum = 0;
                // The row axis reaches past the row count by the VerticalOffset share, but never
                // below Height/20 (integer division), so rows stay at most about 20 px apart. For
                // example, 4 rows with Height 330 and offset 30 give max(4.4, 16) = 16.
                DataSource.Maximum = Math.Max(_timeOfArrivalMs.Count + _timeOfArrivalMs.Count / (Height - VerticalOffset) * VerticalOffset, Height / 20);

                DataSource.Add(dataForDisplay);

                DataSource.AutoRescale = false;
            }

            EndUpdate();

            Refresh();
        }

        private void LayerForChart_OverlayRendering(object sender, PaintArgs e)
        {
            try
            {
                using (var normalPen = new Pen(_timeOfArrivalPeakColorDefinition.Value))
                using (var referencePen = new Pen(_timeOfArrivalPeakColorDefinitionReferenceSoundSource.Value))
                {
                    // Scales the pen by the inverse of the world scale so its stroke stays in
                    // pixels instead of chart units.
                    normalPen.ScaleTransform(1 / e.Graphics.Transform.Elements[0], 1 / e.Graphics.Transform.Elements[3]);
                    referencePen.ScaleTransform(1 / e.Graphics.Transform.Elements[0], 1 / e.Graphics.Transform.Elements[3]);

                    foreach (var soundSource in _soundSourcesZeroToHigh)
                    {
                        var pen = (soundSource == _referenceSoundSource) ? referencePen : normalPen;
                        // Draws a vertical stick at the source's relative time, from zero up to
                        // its level.
                        e.Graphics.DrawLine(pen, (float)(_timeOfArrivalMsReal[soundSource] - _referenceTimeOfArrivalMs), 0, (float)(_timeOfArrivalMsReal[soundSource] - _referenceTimeOfArrivalMs), (float)_timeOfArrivalMs[soundSource]);
                    }
                }
            }
            catch
            {
            }
        }

        public double GetArrivalTime(string legend)
        {
            // Matches the full label, not the shortened row name; with duplicate labels, the first
            // key found wins.
            var sele = _timeOfArrivalMsReal.Keys.FirstOrDefault(s => s.Label == legend);

            if (sele == null)
            {
                throw new Exception("Sound source with name " + legend + " not found in 'Time Response' chart.");
            }

            // Returns the same relative time that is drawn on the horizontal axis.
            return _timeOfArrivalMsReal[sele] - _referenceTimeOfArrivalMs;
        }

        public double GetLevel(string legend)
        {
            var sele = _timeOfArrivalMs.Keys.FirstOrDefault(s => s.Label == legend);

            if (sele == null)
            {
                throw new Exception("Sound source with name " + legend + " not found in 'Time Response' chart.");
            }

            return _timeOfArrivalMs[sele];
        }

        internal void RefreshChart()
        {
            RefreshDrawing();
        }

        private void ChartBar_ChartClicked(object sender, ChartMouseArgs e)
        {
            try
            {
                // A left click on either axis tells the change receiver that this chart became the
                // active one.
                if (e.Action == MouseEventKind.Click && e.MouseArgs.Button == MouseButtons.Left)
                {
                    if (e.RegionCode == CursorKind2.YAxis || e.RegionCode == CursorKind2.XAxis)
                    {
                        _changeReceiver.ReceiveChange(ChangeKind.ActiveChart);
                    }
                }

                if (e.Action == MouseEventKind.MouseMove)
                {
                    // The cursor is reset on each move, and only the axes get the hand cursor,
                    // which marks them as clickable.
                    Cursor = Cursors.Default;
                    if (e.RegionCode == CursorKind2.PlotArea)
                    {
                        // X is shown to three decimals and Y to one.
                        var message = string.Format(Strings.TimeOfArrivalSoundSourceStartingTimeAndLevel, e.Coordinates.X.ToString("0.000"), e.Coordinates.Y.ToString("0.0"));

                        if (_zoomInfo != null)
                        {
                            _zoomInfo(true, message);
                        }
                    }
                    else
                    {
                        if (_zoomInfo != null)
                        {
                            _zoomInfo(false, "");
                        }

                        if (e.RegionCode == CursorKind2.YAxis || e.RegionCode == CursorKind2.XAxis)
                        {
                            Cursor = Cursors.Hand;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void TimeOfArrival_MouseLeave(object sender, System.EventArgs e)
        {
            if (_zoomInfo != null)
            {
                _zoomInfo(false, "");
            }
        }

        private void LayerForChart_UnderlayRendering(object sender, PaintArgs e)
        {
            try
            {
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                using (var pen = new Pen(_foregroundColorDefinition.Value))
                {
                    pen.ScaleTransform(1 / e.Graphics.Transform.Elements[0], 1 / e.Graphics.Transform.Elements[3]);

                    int count = 0;
                    foreach (var soundSource in _soundSourcesZeroToHigh)
                    {
                        count++;
                        // Draws a horizontal line on row count, matching the ChartPoint index,
                        // from the left axis edge to the source's relative time.
                        e.Graphics.DrawLine(pen, XAxis.Minimum, count, (float)(_timeOfArrivalMsReal[soundSource] - _referenceTimeOfArrivalMs), count);
                    }
                }
            }
            catch
            {
            }
        }

        private void TimeOfArrival_Resize(object sender, EventArgs e)
        {
            // Height drives the level padding and the row range, so a resize needs a full
            // recompute.
            RefreshDrawing();
        }

        /// <summary>
        /// Release the unmanaged resources used and optionally release
        /// the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Detaches from the settings and theme publishers attached in the constructor.
            MainWindow.AppSettings.PropertyChanged -= UserSettingsPropertyChanged;
            ThemeManager.ActiveTheme.ColorsChanged -= SetColors;

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private bool IsInFilter(IDeviceInfo p)
        {
            // The region is the payload of the device's placed item; a device whose payload is
            // another region, or not a region, is filtered out.
            var region = (p.Source as IPlacedItem).Payload as ReceiverModel;

            return region == CurrentRegion;
        }

        /// <summary>
        /// Despite the names, _backLayer is the overlay layer that draws the sticks and is the
        /// active layer, while _foreLayer is the underlay that draws the row lines.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeOfArrivalChart));
            this._backLayer = new ALSAZO.GUI.LayerForChart(this.components);
            this._foreLayer = new ALSAZO.GUI.LayerForChart(this.components);
            this.SuspendLayout();
            // 
            // _backLayer
            // 
            this._backLayer.LayerType = ALSAZO.GUI.LayerType.Overlay;
            this._backLayer.Rendering += new ILayerEventHandler(this.LayerForChart_OverlayRendering);
            // 
            // _foreLayer
            // 
            this._foreLayer.LayerType = ALSAZO.GUI.LayerType.Underlay;
            this._foreLayer.Rendering += new ILayerEventHandler(this.LayerForChart_UnderlayRendering);
            // 
            // TimeOfArrival
            // 
            resources.ApplyResources(this, "$this");
            this.BackgroundColor = System.Drawing.Color.White;
            this.AxisActivated = true;
            this.ActiveLayer = this._backLayer;
            this.Layers.Add(this._backLayer);
            this.Layers.Add(this._foreLayer);
            this.Name = "TimeOfArrival";
            this.WatermarkActivated = true;
            this.MouseLeave += new System.EventHandler(this.TimeOfArrival_MouseLeave);
            this.ChartClicked += new ChartPaintHandler(this.ChartBar_ChartClicked);
            this.Resize += this.TimeOfArrival_Resize;
            this.ResumeLayout(false);
        }
    }
}
