using System;

namespace LineArrayPlugin
{
    /// <summary>Whether an optimization of a line array can be started now or is already running.</summary>
    internal enum RunState
    {
        Idle,
        Running,
        Unavailable,
    }

    /// <summary>The state of a line array's optimization, with an event when it changes.</summary>
    internal interface IStateSource : IDisposable
    {
        RunState State { get; }

        event Action Changed;
    }

    /// <summary>Follows the optimization state of one line array.</summary>
    internal interface IStateSourceFactory
    {
        IStateSource Open(IToolWorkspace linearray);
    }

    /// <summary>Opens a new optimization run, which the caller starts.</summary>
    internal interface ISessionProvider2
    {
        IStartable OpenSession();
    }

    /// <summary>
    /// The names the main window's menu calls the IIR optimisation start by: snwe opens a run
    /// (OpenSession), snjv starts it (Start).
    /// </summary>
    internal static class OptimizationStartExtensions
    {
        public static IStartable snwe(this ISessionProvider2 provider)
        {
            return provider.OpenSession();
        }

        public static void snjv(this IStartable run)
        {
            run.Start();
        }
    }
}
