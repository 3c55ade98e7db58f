using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The view of an optimization run (the optimizer's window content): it asks for the results
    /// to be applied, and is closed when the run ends.
    /// </summary>
    internal interface WatchOptions
    {
        /// <summary>Raised when the user applies the optimization's results to the item.</summary>
        event Action ApplyRequested;

        void Close();
    }

    /// <summary>Makes the view of an optimization run (FIR or vendor optimizer).</summary>
    internal interface IOptimizerViewFactory
    {
        WatchOptions Create(OptimizerParameters parameters, IFilterOutput output, ReceiverListViewModel receivers,
            IFilterChannelGroup channels, IProcessingContext input, IFilterEvaluator evaluator, IResultMap results,
            OptimizerParameters settings);
    }

    /// <summary>Tells whether an item lies inside the audience areas.</summary>
    internal interface IHitTester2
    {
        bool TestHit(IWorkspaceItem item);
    }

    /// <summary>
    /// Links an optimization run's view to the item: when the view asks, the results are applied
    /// through the applier, and Changed tells that the item's filters changed.
    /// </summary>
    internal class OptimizerStatusPresenter
    {
        private readonly IFilterApplier applier;

        public OptimizerStatusPresenter(Geometry.IOptimization optimization, WatchOptions view, IFilterApplier applier)
        {
            Guard.NotNull(optimization, "optimization");
            Guard.NotNull(view, "view");
            Guard.NotNull(applier, "applier");
            Optimization = optimization;
            this.applier = applier;
            view.ApplyRequested += OnApplyRequested;
        }

        public event Action Changed;

        public Geometry.IOptimization Optimization { get; private set; }

        private void OnApplyRequested()
        {
            applier.Apply();
            Action handler = Changed;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
