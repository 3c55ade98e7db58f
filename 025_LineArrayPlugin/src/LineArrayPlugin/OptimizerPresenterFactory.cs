using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// Makes the optimisation run a line array's editor shows: the built-in optimizer kept in
    /// step with the line array (OptimizerPresenter), its runs opened in their window, its filters
    /// sent by the transmitter, all as the FIR licence allows.
    /// </summary>
    [Export]
    internal class OptimizerPresenterFactory : IRunnerFactory2
    {
        private readonly IDocumentContext document;
        private readonly Geometry.IOptimizerProvider optimizers;
        private readonly IVisibilityFactory runs;
        private readonly IRecorder transmitter;
        private readonly IPermissions permissions;

        public OptimizerPresenterFactory(IDocumentContext document, Geometry.IOptimizerProvider optimizers, IVisibilityFactory runs, IRecorder transmitter, IPermissions permissions)
        {
            Guard.NotNull(document, "document");
            Guard.NotNull(optimizers, "optimizers");
            Guard.NotNull(runs, "runs");
            Guard.NotNull(transmitter, "transmitter");
            Guard.NotNull(permissions, "permissions");
            this.document = document;
            this.optimizers = optimizers;
            this.runs = runs;
            this.transmitter = transmitter;
            this.permissions = permissions;
        }

        public IRunner2 CreateRunner(IToolWorkspace workspace)
        {
            return new OptimizerPresenter(workspace, document, optimizers, runs, transmitter, permissions);
        }
    }
}
