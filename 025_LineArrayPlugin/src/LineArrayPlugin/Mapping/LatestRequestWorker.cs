namespace LineArrayPlugin
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Runs the painting of level bitmaps in the background, one request at a time: a request
    /// made while one runs cancels it and runs next (only the latest waits), Cancel drops both.
    /// The result of a finished, not cancelled request goes to the completed handler (on the
    /// thread the worker was made on); a result no one takes is disposed.
    /// </summary>
    internal sealed class LatestRequestWorker<TRequest, TResult> where TResult : class, IDisposable
    {
        private readonly BackgroundWorker worker;
        private readonly Func<TRequest, Func<bool>, TResult> paint;
        private readonly Action<TResult> completed;
        private bool hasPending;
        private TRequest pending;

        /// <param name="paint">Makes the result of a request; it polls the given function and
        /// stops early when it says the request was cancelled.</param>
        /// <param name="completed">Takes a finished request's result.</param>
        public LatestRequestWorker(Func<TRequest, Func<bool>, TResult> paint, Action<TResult> completed)
        {
            this.paint = paint;
            this.completed = completed;
            worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            worker.DoWork += OnDoWork;
            worker.RunWorkerCompleted += OnRunWorkerCompleted;
        }

        public void Run(TRequest request)
        {
            if (worker.IsBusy)
            {
                pending = request;
                hasPending = true;
                worker.CancelAsync();
            }
            else
            {
                hasPending = false;
                worker.RunWorkerAsync(request);
            }
        }

        public void Cancel()
        {
            hasPending = false;
            pending = default(TRequest);
            if (worker.IsBusy)
            {
                worker.CancelAsync();
            }
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            TResult result = paint((TRequest)e.Argument, () => worker.CancellationPending);
            if (worker.CancellationPending)
            {
                result?.Dispose();
                e.Cancel = true;
                return;
            }
            e.Result = result;
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (hasPending)
            {
                TRequest next = pending;
                hasPending = false;
                pending = default(TRequest);
                if (!e.Cancelled && e.Error == null)
                {
                    (e.Result as TResult)?.Dispose();
                }
                worker.RunWorkerAsync(next);
                return;
            }
            if (e.Cancelled || e.Error != null || e.Result == null)
            {
                return;
            }
            completed((TResult)e.Result);
        }
    }
}
