/*
 * Exported part that keeps an operation factory and a host factory and, on every GetState call,
 * creates a fresh ActiveSourceMoveWindowController, so each call builds a new operation, view and
 * window.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal partial class ActiveSourceMoveWindowControllerFactory : IStateProvider
    {
        private readonly IOperationFactory moveActiveSourcesQueryFactory;

        public ActiveSourceMoveWindowControllerFactory(IOperationFactory moveActiveSourcesQueryFactory, IAuditLogger modalHostControllerFactory)
        {
            this.moveActiveSourcesQueryFactory = moveActiveSourcesQueryFactory;
            this.viewFactory = modalHostControllerFactory;
        }

        public ActiveSourceMoveWindowController GetState()
        {
            return new ActiveSourceMoveWindowController(moveActiveSourcesQueryFactory, this.viewFactory);
        }
    }
}
