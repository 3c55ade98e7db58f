namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The progress of the mapping calculation over all audience areas: each area's chain reports
    /// into its own progress (Attach adds it, Detach drops it). X and Y are the means of theirs;
    /// Pressed tells that the first of them started, Released that the last one ended; their
    /// Moved, Entered and Exited are passed on.
    /// </summary>
    internal class AggregatedProgress : IAttachable
    {
        private readonly List<ITouchTarget> targets = new List<ITouchTarget>();
        private readonly HashSet<ITouchTarget> running = new HashSet<ITouchTarget>();
        private readonly object syncRoot = new object();

        public event Action Pressed;

        public event Action Released;

        public event Action Moved;

        public event Action Entered;

        public event Action Exited;

        public float X
        {
            get { lock (syncRoot) { return targets.Count == 0 ? 0f : targets.Average(target => target.X); } }
        }

        public float Y
        {
            get { lock (syncRoot) { return targets.Count == 0 ? 0f : targets.Average(target => target.Y); } }
        }

        public void Attach(ITouchTarget target)
        {
            lock (syncRoot)
            {
                targets.Add(target);
            }
            target.Pressed += () => OnStarted(target);
            target.Released += () => OnEnded(target);
            target.Moved += () => PassOn(target, Moved);
            target.Entered += () => PassOn(target, Entered);
            target.Exited += () => PassOn(target, Exited);
        }

        /// <summary>A detached area's chain no longer counts; its later events are ignored.</summary>
        public void Detach(ITouchTarget target)
        {
            OnEnded(target);
            lock (syncRoot)
            {
                targets.Remove(target);
            }
        }

        private void PassOn(ITouchTarget target, Action handler)
        {
            lock (syncRoot)
            {
                if (!targets.Contains(target))
                {
                    return;
                }
            }
            EventHelper.Raise(handler);
        }

        private void OnStarted(ITouchTarget target)
        {
            bool first;
            lock (syncRoot)
            {
                if (!targets.Contains(target))
                {
                    return;
                }
                first = running.Count == 0;
                running.Add(target);
            }
            if (first)
            {
                EventHelper.Raise(Pressed);
            }
        }

        private void OnEnded(ITouchTarget target)
        {
            bool last;
            lock (syncRoot)
            {
                last = running.Remove(target) && running.Count == 0;
            }
            if (last)
            {
                EventHelper.Raise(Released);
            }
        }
    }

    /// <summary>
    /// Starts the mapping calculation with the program (ItemInitializer finishes every IFinalizer2
    /// at start-up): binds the audience zones' mapping (ZoneMappingAggregatorFactory) to the
    /// aggregated progress; disposing stops it. The level lines' levels, which the level view
    /// draws, are kept up to date from the start too: the container makes their updater for this
    /// part (and disposes it).
    /// </summary>
    internal class MappingCalculationStart : IFinalizer2, IDisposable
    {
        private readonly IBinderHandle mapping;
        private readonly IAttachable progress;
        private IDisposable binding;

        public MappingCalculationStart(IBinderHandle mapping, IAttachable progress, MappingLevelsUpdater levelLines)
        {
            Guard.NotNull(mapping, "mapping");
            Guard.NotNull(progress, "progress");
            Guard.NotNull(levelLines, "levelLines");
            this.mapping = mapping;
            this.progress = progress;
        }

        public void Finish()
        {
            if (binding == null)
            {
                binding = mapping.Bind(progress);
            }
        }

        public void Dispose()
        {
            if (binding != null)
            {
                binding.Dispose();
                binding = null;
            }
        }
    }
}
