/*
 * Start creates a session from the process factory and wraps it in a SimulationHandle. The handle
 * keeps its registered sources matched to project.ydqy, counting only IKeyedCollection items. It
 * syncs once when built and again on every project.Opened. A new source becomes an ISourceItem,
 * made by the item factory, which is passed to session.Process with its spectra and delays. A
 * source that is gone has its item cancelled. Dispose unhooks Opened, forgets the registrations
 * and disposes the session, and one lock orders syncing against disposal.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Starts the direct-sound calculation of a set of target points: a calculation from the
    /// process factory, fed with the project's mapped sources (each with its output spectra and
    /// input delays), kept in step with the choice of mapped sources until the handle is disposed.
    /// </summary>
    internal class DirectSoundSimulationFactory : IWorkerLauncher
    {
        private readonly IProcessFactory processFactory;
        private readonly IItemFactory itemFactory;
        private readonly IDocumentContext project;

        public DirectSoundSimulationFactory(IProcessFactory processFactory, IItemFactory itemFactory, IDocumentContext project)
        {
            // A null collaborator fails here, at construction, rather than later inside Start or
            // Synchronize.
            Guard.NotNull(processFactory, nameof(processFactory));
            Guard.NotNull(itemFactory, nameof(itemFactory));
            Guard.NotNull(project, nameof(project));
            this.processFactory = processFactory;
            this.itemFactory = itemFactory;
            this.project = project;
        }

        public IWorkerHandle Start(IEnabledSource enabled, IChannelData data, IItemWorker worker, ITouchTarget target, IWorkerFactory factory, bool background, ThreadPriority priority)
        {
            // All start arguments go to the process factory unchanged; the priority is also kept
            // on the handle for its Priority property.
            IProcessSession session = processFactory.Create(data, enabled, worker, target, factory, background, priority);
            return new SimulationHandle(session, itemFactory, project, priority);
        }

        /// <summary>A running calculation and the sources registered with it.</summary>
        private class SimulationHandle : IWorkerHandle
        {
            private readonly IProcessSession session;
            private readonly IItemFactory itemFactory;
            private readonly IDocumentContext project;
            /// <summary>
            /// Keeps the item each source was processed with, so that when the source stops being
            /// mapped it can be cancelled with that same item.
            /// </summary>
            private readonly Dictionary<IWorkspaceItem, ISourceItem> registered = new Dictionary<IWorkspaceItem, ISourceItem>();
            private readonly object syncRoot = new object();
            private bool disposed;

            public SimulationHandle(IProcessSession session, IItemFactory itemFactory, IDocumentContext project, ThreadPriority priority)
            {
                this.session = session;
                this.itemFactory = itemFactory;
                this.project = project;
                Priority = priority;
                // The handler is hooked before the first sync, so an Opened raised from now on
                // triggers a re-sync. The direct call then covers the state the project is already
                // in.
                project.Opened += Synchronize;
                Synchronize();
            }

            public ThreadPriority Priority { get; }

            public void Dispose()
            {
                // Under the lock, the disposed flag makes a second Dispose return at once, and a
                // Synchronize that starts afterwards registers nothing.
                lock (syncRoot)
                {
                    if (disposed)
                    {
                        return;
                    }
                    disposed = true;
                    project.Opened -= Synchronize;
                    // The items are only forgotten here, not cancelled one by one; the session is
                    // disposed just after.
                    registered.Clear();
                }
                // Only the first Dispose gets this far, so the session is disposed once.
                session.Dispose();
            }

            /// <summary>
            /// Registers the mapped sources not yet registered and drops the ones no longer mapped.
            /// </summary>
            private void Synchronize()
            {
                lock (syncRoot)
                {
                    if (disposed)
                    {
                        return;
                    }
                    // A null ydqy counts as empty, which cancels every registered source. Example:
                    // registered {A, B} and mapped {B, C} gives A cancelled and removed, C created
                    // and processed, and B left alone.
                    var mapped = (project.ydqy ?? new List<IWorkspaceItem>()).Where(source => source is IKeyedCollection).ToList();
                    // The keys to drop are copied with ToList first, because removing from the
                    // dictionary while enumerating its Keys would throw.
                    foreach (IWorkspaceItem source in registered.Keys.Where(source => !mapped.Contains(source)).ToList())
                    {
                        session.Cancel(registered[source]);
                        registered.Remove(source);
                    }
                    // A source that is already registered is not processed again, even if its
                    // Cursor or Anchor has changed since.
                    foreach (IWorkspaceItem source in mapped.Where(source => !registered.ContainsKey(source)))
                    {
                        ISourceItem item = itemFactory.Create((IKeyedCollection)source);
                        // The spectra and delays are taken from the source's Cursor and Anchor at
                        // the moment it is registered.
                        session.Process(item, new SpectraAndDelays(source.Cursor, source.Anchor));
                        registered.Add(source, item);
                    }
                }
            }
        }
    }
}
