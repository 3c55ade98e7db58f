using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// Starts the optimisation of the project's current line array and tells each line array's
    /// editor whether one can start: a line array whose definition can't be optimised is
    /// Unavailable, every line array is Running while a run is open (one at a time), else Idle.
    /// A run opens the optimisation of the line array in its window and waits until it closes.
    /// </summary>
    [Export]
    internal class LineArrayOptimizationStart : IStateSourceFactory, ISessionProvider2
    {
        private readonly IDocumentContext document;
        private readonly IVisibilityFactory runs;
        private bool running;

        public LineArrayOptimizationStart(IDocumentContext document, IVisibilityFactory runs)
        {
            Guard.NotNull(document, "document");
            Guard.NotNull(runs, "runs");
            this.document = document;
            this.runs = runs;
        }

        private event Action RunningChanged;

        public IStateSource Open(IToolWorkspace linearray)
        {
            return new LineArrayState(this, linearray);
        }

        public IStartable OpenSession()
        {
            return new Run(this, document.Workspace as IToolWorkspace);
        }

        private static bool CanOptimize(IToolWorkspace linearray)
        {
            return linearray != null && linearray.Info != null && linearray.Info.SupportsOptimization;
        }

        private void SetRunning(bool value)
        {
            running = value;
            RunningChanged?.Invoke();
        }

        /// <summary>One run on the line array that was current when it was opened.</summary>
        private class Run : IStartable
        {
            private readonly LineArrayOptimizationStart owner;
            private readonly IToolWorkspace linearray;

            public Run(LineArrayOptimizationStart owner, IToolWorkspace linearray)
            {
                this.owner = owner;
                this.linearray = linearray;
            }

            public void Start()
            {
                if (owner.running || !CanOptimize(linearray))
                {
                    return;
                }
                owner.SetRunning(true);
                try
                {
                    IVisibility run = owner.runs.Get(linearray);
                    run.Hide();
                    run.Show();
                }
                finally
                {
                    owner.SetRunning(false);
                }
            }
        }

        private class LineArrayState : IStateSource
        {
            private readonly LineArrayOptimizationStart owner;
            private readonly IToolWorkspace linearray;

            public LineArrayState(LineArrayOptimizationStart owner, IToolWorkspace linearray)
            {
                this.owner = owner;
                this.linearray = linearray;
                owner.RunningChanged += OnRunningChanged;
            }

            public event Action Changed;

            public RunState State
            {
                get
                {
                    if (!CanOptimize(linearray))
                    {
                        return RunState.Unavailable;
                    }
                    return owner.running ? RunState.Running : RunState.Idle;
                }
            }

            public void Dispose()
            {
                owner.RunningChanged -= OnRunningChanged;
            }

            private void OnRunningChanged()
            {
                Changed?.Invoke();
            }
        }
    }
}
