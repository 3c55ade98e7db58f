namespace LineArrayPlugin
{
    // The field halves of the move-sources window's partial classes: the tool window that hosts
    // the move view, and the host factory the window controllers are made with.
    internal partial class ActiveSourceMoveWindowController
    {
        private readonly ModalHost window;
    }

    internal partial class ActiveSourceMoveWindowControllerFactory
    {
        private readonly IAuditLogger viewFactory;
    }
}
