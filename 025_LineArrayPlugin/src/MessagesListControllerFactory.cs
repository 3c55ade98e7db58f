/*
 * Exported IHandleFactory that wraps each IBatch in a new MessagesListController built with the
 * stored warnings-control factory; the controller subscribes to the batch at once.
 */
namespace LineArrayPlugin
{
    using Geometry;

    using System.ComponentModel.Composition;

    [Export]
    internal class MessagesListControllerFactory : IHandleFactory
    {
        private readonly IWarningsControlFactory guiInFormViewFactory;

        public MessagesListControllerFactory(IWarningsControlFactory guiInFormViewFactory)
        {
            this.guiInFormViewFactory = guiInFormViewFactory;
        }

        public IHandle OpenHandle(IBatch messagesProvider)
        {
            return new MessagesListController(messagesProvider, guiInFormViewFactory);
        }
    }
}
