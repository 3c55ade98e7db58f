/*
 * Computes level statistics for beam markers on a BackgroundWorker and reports them on the UI
 * thread. Add starts a run; while one is running, it keeps the request as pending and cancels.
 * OnRunWorkerCompleted then either restarts with the pending request or passes an uncancelled
 * result to Changed. A run evaluates each marker whose Alignment shares a bit with the mask
 * through the static Evaluator, storing the marker's Level and summing totals for all and for
 * selected markers. It then fills mean, minimum and maximum, then the histograms, then the
 * standard deviations. Evaluator is shared by all instances and must be set before Add starts
 * anything.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using S4.Plugin.SecondaryProperties;

namespace LineArrayPlugin
{
    internal class BackgroundCalculator : IChangeSource
    {
        private readonly BackgroundWorker worker;
        /// <summary>
        /// Only the newest waiting request is kept; each Add during a run overwrites the one
        /// before.
        /// </summary>
        private MappingLevelsData pending;
        /// <summary>
        /// Static, so one evaluator serves every instance; outside code can set it but not read it.
        /// </summary>
        private static CurveFunction evaluator;
        private StateChangedHandler changed;
        private Action ready;

        public BackgroundCalculator()
        {
            worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            worker.DoWork += OnDoWork;
            worker.RunWorkerCompleted += OnRunWorkerCompleted;
        }

        public static CurveFunction Evaluator
        {
            private get { return evaluator; }
            set { evaluator = value; }
        }

        public event StateChangedHandler Changed
        {
            add { changed += value; }
            remove { changed -= value; }
        }

        /// <summary>Changed under the name the main window subscribes by.</summary>
        public event StateChangedHandler edeb
        {
            add { Changed += value; }
            remove { Changed -= value; }
        }

        public event Action Ready
        {
            add { ready += value; }
            remove { ready -= value; }
        }

        public void Add(MappingLevelsData data)
        {
            // A null marker list is replaced by a request over an empty marker list.
            if (data.Markers == null)
            {
                data = new MappingLevelsData(new List<BeamMarker>(), data.Mask, data.Points, data.Selection);
            }

            if (worker.IsBusy)
            {
                // The new request starts from OnRunWorkerCompleted once the cancelled run has
                // ended, since the worker cannot run twice at once.
                pending = data;
                worker.CancelAsync();
            }
            else if (Evaluator != null)
            {
                pending = null;
                worker.RunWorkerAsync(data);
            }
        }

        /// <summary>
        /// Drops every Changed and Ready listener (the project does this when it is reset).
        /// </summary>
        public void Detach()
        {
            changed = null;
            ready = null;
        }

        /// <summary>
        /// Cancels without leaving a pending request, and raises Ready at once without waiting for
        /// the cancelled run to end.
        /// </summary>
        public void Clear()
        {
            if (worker.IsBusy)
            {
                pending = null;
                worker.CancelAsync();
            }

            EventHelper.Raise(ready);
        }

        private static ILayoutInfo Calculate(MappingLevelsData data, BackgroundWorker backgroundWorker)
        {
            if (data == null) { return null; }
            MappingLevelsState state = new MappingLevelsState(data) { Anchor = data.Mask };
            // Any exception, including one from Evaluator, becomes a null result, which OnDoWork
            // reports as a cancelled run.
            try { Calculate(state, data, backgroundWorker); }
            catch { return null; }
            return state;
        }

        private static void Calculate(ILayoutInfo layout, MappingLevelsData data, BackgroundWorker backgroundWorker)
        {
            Reset(layout);
            int count = 0, selectedCount = 0;
            double min = double.MaxValue, max = double.MinValue, selectedMin = double.MaxValue, selectedMax = double.MinValue;
            double sum = 0, sumOfSquares = 0, selectedSum = 0, selectedSumOfSquares = 0;

            foreach (BeamMarker marker in data.Markers)
            {
                // A marker counts only if Alignment and Mask share a bit: Alignment 2 with Mask 6
                // gives 2 & 6 = 2, so it is evaluated. On cancellation the walk stops, and the
                // partly filled state becomes the worker's result.
                if (((int)marker.Alignment & (int)data.Mask) > 0 && EvaluateMarker(data, backgroundWorker, marker, ref sum, ref sumOfSquares, ref count, ref min, ref max, ref selectedSum, ref selectedSumOfSquares, ref selectedCount, ref selectedMin, ref selectedMax)) { return; }
            }

            SetStartStatistics(layout, count, sum, min, max);
            // When every counted marker is selected, selectedCount becomes 0, End gets no
            // statistics, and FinishEnd sets End to null. That happens with 5 of 5 selected but
            // not with 3 of 5.
            if (selectedCount == count) { selectedCount = 0; }
            SetEndStatistics(layout, selectedCount, selectedSum, min, max);

            foreach (BeamMarker marker in data.Markers)
            {
                if (CountMarker(layout, data, backgroundWorker, marker, selectedCount)) { return; }
            }

            FinishStart(layout, count, sumOfSquares);
            FinishEnd(layout, selectedCount, selectedSumOfSquares);
        }

        private static bool EvaluateMarker(MappingLevelsData data, BackgroundWorker backgroundWorker, BeamMarker marker, ref double sum, ref double sumOfSquares, ref int count, ref double min, ref double max, ref double selectedSum, ref double selectedSumOfSquares, ref int selectedCount, ref double selectedMin, ref double selectedMax)
        {
            double value = Evaluator(marker);

            Accumulate(marker, data, value, ref sum, ref sumOfSquares, ref count, ref min, ref max, ref selectedSum, ref selectedSumOfSquares, ref selectedCount, ref selectedMin, ref selectedMax);
            // Level is stored even when it is NaN, so the histogram pass can skip the marker by
            // its Level.
            marker.Level = value;

            return backgroundWorker != null && backgroundWorker.CancellationPending;
        }

        private static bool CountMarker(ILayoutInfo layout, MappingLevelsData data, BackgroundWorker backgroundWorker, BeamMarker marker, int selectedCount)
        {
            AddToHistogram(layout, data, marker, selectedCount);
            return backgroundWorker != null && backgroundWorker.CancellationPending;
        }

        private static void Reset(ILayoutInfo layout)
        {
            layout.Start.txtx = layout.Start.txua = layout.End.txtx = layout.End.txua = 0f;
        }

        private static void Accumulate(BeamMarker marker, MappingLevelsData data, double value, ref double sum, ref double sumOfSquares, ref int count, ref double min, ref double max, ref double selectedSum, ref double selectedSumOfSquares, ref int selectedCount, ref double selectedMin, ref double selectedMax)
        {
            // NaN values are left out of every sum, count, minimum and maximum.
            if (double.IsNaN(value)) { return; }
            sum += (float)value;
            sumOfSquares += (float)(value * value);
            count++;
            min = Math.Min(min, value);
            max = Math.Max(max, value);

            if (data.Selection == null || !data.Selection.Contains(marker.Owner as IElement2)) { return; }
            selectedSum += value;
            selectedSumOfSquares += value * value;
            selectedCount++;
            selectedMin = Math.Min(selectedMin, value);
            selectedMax = Math.Max(selectedMax, value);
        }

        private static void SetStartStatistics(ILayoutInfo layout, int count, double sum, double min, double max)
        {
            // With no counted marker, the mean stays 0 from Reset, and the float casts turn
            // double.MaxValue and double.MinValue into +∞ and −∞.
            if (count > 0) { layout.Start.txtx = (float)(sum / count); }
            layout.Start.txtv = (float)min;
            layout.Start.txtw = (float)max;
            layout.Start.wtqi();
        }

        private static void SetEndStatistics(ILayoutInfo layout, int count, double sum, double min, double max)
        {
            if (count <= 0) { return; }
            layout.End.txtx = (float)(sum / count);
            layout.End.txtv = (float)min;
            layout.End.txtw = (float)max;
            layout.End.wtqi();
        }

        private static void AddToHistogram(ILayoutInfo layout, MappingLevelsData data, BeamMarker marker, int selectedCount)
        {
            if (((int)marker.Alignment & (int)data.Mask) <= 0) { return; }
            if (double.IsNaN(marker.Level)) { return; }
            // The bin is level over bin width, rounded by Math.Round's default to-even rule. Level
            // 87.4 at width 0.5 gives 174.8, bin 175; level 1.25 at width 0.5 gives 2.5, bin 2.
            int index = (int)Math.Round(marker.Level / layout.Start.BinWidth);
            layout.Start[index]++;
            // selectedCount rises above 0 only when Selection was non-null during accumulation, so
            // Contains here is reached only with a selection.
            if (selectedCount > 0 && data.Selection.Contains(marker.Owner as IElement2)) { layout.End[index]++; }
        }

        /// <summary>
        /// Standard deviation is sqrt(mean of squares minus squared mean). For values 1 and 3 this
        /// gives sqrt(10/2 - 4) = 1. The wtqi argument is 1% of the count, e.g. 5 for 500 markers.
        /// </summary>
        private static void FinishStart(ILayoutInfo layout, int count, double sumOfSquares)
        {
            layout.Start.wtqi(0.01f * count);
            // With count 0 the division is 0/0, so the deviation becomes NaN.
            layout.Start.txua = (float)Math.Sqrt(sumOfSquares / count - layout.Start.txtx * layout.Start.txtx);
        }

        private static void FinishEnd(ILayoutInfo layout, int count, double sumOfSquares)
        {
            if (count > 0)
            {
                layout.End.wtqi(0.01f * count);
                layout.End.txua = (float)Math.Sqrt(sumOfSquares / count - layout.End.txtx * layout.End.txtx);
            }
            else { layout.End = null; }
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When MainWindowHost.pwvx is null the result is discarded. Otherwise the handler
            // re-enters itself through Invoke, so the rest runs on that control's thread.
            if (MainWindowHost.pwvx == null) { return; }
            if (MainWindowHost.pwvx.InvokeRequired) { MainWindowHost.pwvx.Invoke(new RunWorkerCompletedEventHandler(OnRunWorkerCompleted), sender, e); return; }

            if (pending != null) { Add(pending); return; }
            if (!e.Cancelled) { changed?.Invoke(this, e.Result as MappingLevelsState); }
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            ILayoutInfo layout = Calculate(e.Argument as MappingLevelsData, worker);
            // A null layout marks the run as cancelled, so OnRunWorkerCompleted passes nothing to
            // Changed.
            if (layout == null) { e.Cancel = true; }
            e.Result = layout;
        }
    }
}
