namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using S4.ObjectModel.Interfaces;

    /// <summary>
    /// A node of the calculation's data flow: xerg marks it as being recomputed, xerj as done
    /// (which raises Updated, so the sinks depending on it run again), xeri as failed.
    /// </summary>
    public interface IChangeNotifier
    {
        event Action Updated;

        bool IsValid { get; }

        void xerg();

        void xerj();

        void xeri();
    }

    /// <summary>
    /// A data object of the data flow, of a DataObjectType; starts valid. State tells whether it
    /// is valid (done), being recomputed or failed; StateChanged is raised each time it changes.
    /// It carries the data-source marker, so any data object can be a source of a DataSink.
    /// </summary>
    public abstract class DataObjectBase : IChangeNotifier, IDataSource
    {
        private volatile DataObjectState state = DataObjectState.Valid;

        protected DataObjectBase(DataObjectType type)
        {
            Type = type;
        }

        public event Action Updated;

        public event EventHandler StateChanged;

        public DataObjectType Type { get; private set; }

        public DataObjectState State => state;

        public bool IsValid => state == DataObjectState.Valid;

        public void xerg()
        {
            SetState(DataObjectState.Computing);
        }

        public void xerj()
        {
            SetState(DataObjectState.Valid);
            EventHelper.Raise(Updated);
        }

        public void xeri()
        {
            SetState(DataObjectState.Failed);
        }

        private void SetState(DataObjectState value)
        {
            if (state == value)
            {
                return;
            }
            state = value;
            EventHandler handler = StateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Tells the sinks depending on this object that its data changed.
        /// </summary>
        protected void Changed()
        {
            xerj();
        }

        protected void NotifyChanged()
        {
            Changed();
        }
    }

    /// <summary>
    /// A calculation step of the data flow: it depends on source data objects (IChangeNotifier,
    /// which DataObject2 is) and writes a target one. When a source is updated, UpdateSink runs
    /// (after the update delay, on a worker thread, one run at a time) if every source is valid;
    /// the target is marked as being recomputed meanwhile. Dispose stops it (IsTerminating) and
    /// calls Terminate.
    /// </summary>
    public abstract class CalculationStep<TSource> : IDataObjectLink, IDisposable
        where TSource : class
    {
        private readonly object sync = new object();
        private readonly List<TSource> sources = new List<TSource>();
        private readonly IChangeNotifier target;
        private Timer timer;
        private int updateDelay;
        private bool running;
        private bool requested;
        private volatile bool isTerminating;

        protected CalculationStep(object target)
        {
            this.target = target as IChangeNotifier;
            ThreadPriority = ThreadPriority.Normal;
        }

        public bool IsTerminating => isTerminating;

        public ThreadPriority ThreadPriority { get; set; }

        protected IList<TSource> Sources => sources;

        protected void AddSource(TSource source)
        {
            Guard.NotNull(source, "source");
            lock (sync)
            {
                if (sources.Contains(source))
                {
                    return;
                }
                sources.Add(source);
            }
            var notifier = source as IChangeNotifier;
            if (notifier != null)
            {
                notifier.Updated += OnSourceUpdated;
            }
        }

        protected void RemoveSource(TSource source)
        {
            bool removed;
            lock (sync)
            {
                removed = sources.Remove(source);
            }
            var notifier = source as IChangeNotifier;
            if (removed && notifier != null)
            {
                notifier.Updated -= OnSourceUpdated;
            }
        }

        protected void SetUpdateDelay(int milliseconds)
        {
            updateDelay = Math.Max(0, milliseconds);
        }

        /// <summary>
        /// Asks for a run as if a source had changed.
        /// </summary>
        public void Invalidate()
        {
            EnqueueUpdateRequest(updateDelay);
        }

        protected void EnqueueUpdateRequest(int delayMilliseconds)
        {
            if (isTerminating)
            {
                return;
            }
            lock (sync)
            {
                requested = true;
                if (running)
                {
                    return;
                }
                if (timer == null)
                {
                    timer = new Timer(state => Run());
                }
                timer.Change(Math.Max(0, delayMilliseconds), Timeout.Infinite);
            }
        }

        /// <summary>
        /// Stops the step (as Dispose).
        /// </summary>
        public void rvih()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (isTerminating)
            {
                return;
            }
            isTerminating = true;
            lock (sync)
            {
                foreach (var notifier in sources.OfType<IChangeNotifier>())
                {
                    notifier.Updated -= OnSourceUpdated;
                }
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
            Terminate();
        }

        protected abstract void Terminate();

        protected abstract void UpdateSink(IList<TSource> sources);

        private void OnSourceUpdated()
        {
            EnqueueUpdateRequest(updateDelay);
        }

        private void Run()
        {
            List<TSource> current;
            lock (sync)
            {
                if (running || !requested || isTerminating)
                {
                    return;
                }
                running = true;
                requested = false;
                current = new List<TSource>(sources);
            }
            Thread.CurrentThread.Priority = ThreadPriority;
            try
            {
                if (current.OfType<IChangeNotifier>().All(notifier => notifier.IsValid))
                {
                    if (target != null)
                    {
                        target.xerg();
                    }
                    UpdateSink(current);
                }
            }
            catch (Exception)
            {
                if (target != null)
                {
                    target.xeri();
                }
            }
            finally
            {
                Thread.CurrentThread.Priority = ThreadPriority.Normal;
                bool again;
                lock (sync)
                {
                    running = false;
                    again = requested && !isTerminating;
                }
                if (again)
                {
                    EnqueueUpdateRequest(updateDelay);
                }
            }
        }
    }

    /// <summary>
    /// A calculation step over data objects (IChangeNotifier): bqwx(source) adds a source,
    /// bqwx() asks for the first run.
    /// </summary>
    public abstract class CalculationBase : CalculationStep<IChangeNotifier>
    {
        protected CalculationBase(IChangeNotifier target)
            : base(target)
        {
        }

        protected void bqwx(IChangeNotifier source)
        {
            AddSource(source);
        }

        protected void bqwx()
        {
            Invalidate();
        }
    }

    /// <summary>
    /// A calculation step over data sources: DependOn adds a source, Start asks for the first run.
    /// </summary>
    public abstract class DataSink : CalculationStep<IDataSource>
    {
        protected DataSink(object target)
            : base(target)
        {
        }

        protected void DependOn(object source)
        {
            var dataSource = source as IDataSource;
            Guard.NotNull(dataSource, "source");
            AddSource(dataSource);
        }

        /// <summary>
        /// Drops a source added by DependOn.
        /// </summary>
        protected void FreeFrom(object source)
        {
            var dataSource = source as IDataSource;
            if (dataSource != null)
            {
                RemoveSource(dataSource);
            }
        }

        public void Start()
        {
            Invalidate();
        }
    }

    /// <summary>
    /// Where a data object stands: valid (its data is done; also Ready and Completed), being
    /// recomputed, or failed.
    /// </summary>
    public enum DataObjectState
    {
        Valid,
        Computing,
        Failed,
        Ready = Valid,
        Completed = Valid,
    }
}
