/*
 * Shows progress from a pointer source in a view and tracks two clocks: a total start set when
 * progress begins and a stage start that Exited resets. Moved and Entered push the stage value Y
 * and the total value X to the view, each with an estimate of remaining time, at most about twice
 * a second unless a value passes 99. Pressed and Released switch the view with bqqq and bqqr.
 * Dispose detaches every handler that the constructor attached.
 */
using System;
using S4.Utils;

namespace LineArrayPlugin
{
    class ProgressPresenter : IMarker, IDisposable
    {
        private readonly IPointerSource progress;
        private readonly ITimestamped time;
        private readonly Geometry.ngeq view;
        private DateTime stageStart;
        private DateTime totalStart;
        /// <summary>
        /// MinValue makes the first update always pass the half-second throttle.
        /// </summary>
        private DateTime lastUpdate = DateTime.MinValue;

        public ProgressPresenter(IPointerSource progressSource, Geometry.ngeq progressView, Geometry.GuiFramework guiFramework, ITimestamped clock)
        {
            Guard.NotNull(progressSource, "progress");
            Guard.NotNull(progressView, "view");
            Guard.NotNull(guiFramework, "guiFramework");
            Guard.NotNull(clock, "time");
            progress = progressSource;
            view = progressView;
            time = clock;
            progress.Pressed += OnProgressStarted;
            progress.Released += OnProgressFinished;
            progress.Moved += UpdateProgress;
            progress.Exited += RestartStage;
            progress.Entered += UpdateProgress;
            view.bqqr();
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing,
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            progress.Pressed -= OnProgressStarted;
            progress.Released -= OnProgressFinished;
            progress.Moved -= UpdateProgress;
            progress.Exited -= RestartStage;
            progress.Entered -= UpdateProgress;
        }

        #endregion

        public object Tag => view;

        private void RestartStage()
        {
            stageStart = time.Timestamp;
            UpdateProgress();
        }

        private void OnProgressStarted()
        {
            totalStart = time.Timestamp;
            stageStart = time.Timestamp;
            view.bqqq();
        }

        private void OnProgressFinished()
        {
            view.bqqr();
        }

        private void UpdateProgress()
        {
            // A value above 99 bypasses the throttle so the final steps near completion reach the
            // view.
            if ((time.Timestamp - lastUpdate).TotalSeconds > 0.5 ||
                progress.Y > 99f ||
                progress.X > 99f)
            {
                lastUpdate = time.Timestamp;
                view.bqqs(progress.Y, progress.X, EstimateRemaining(stageStart, progress.Y), EstimateRemaining(totalStart, progress.X));
            }
        }

        private TimeSpan EstimateRemaining(DateTime start, float percent)
        {
            // A percent within 1E-5 of zero gives a zero estimate rather than dividing by zero.
            if (Math.Abs(percent) < 1E-5)
            {
                return TimeSpan.Zero;
            }

            var msElapsed = (time.Timestamp - start).TotalMilliseconds;
            var msTotal = msElapsed / percent;
            // Multiplies the time per percent by the percent left: 20 s elapsed at 25 gives 800 ms
            // per percent, and 75 times that is 60 s remaining.
            return TimeSpan.FromMilliseconds((100f - percent) * msTotal);
        }
    }
}
