/*
 * Connects a source node to a form view. It sets the title from the node, runs the message
 * provider for the node, places a messages list for that provider as the form's content, and shows
 * the messages indicator while the provider has any items, hiding it otherwise. Dispose
 * unsubscribes and disposes the provider.
 */
namespace LineArrayPlugin
{
    using Geometry;

    using System;
    using System.Linq;

    internal class MessagesStatusController : IDisposable
    {
        private readonly IBatch messagesProvider;

        private readonly IFormViewHost guiInFormViewFactory;

        public MessagesStatusController(ISourceNode nodeModel, IFormViewHost guiInFormViewFactory, IHandleFactory messagesGuiFactory, IRunner messagesProviderFactory)
        {
            this.guiInFormViewFactory = guiInFormViewFactory;

            this.guiInFormViewFactory.SetTitle(nodeModel.Title);
            this.messagesProvider = messagesProviderFactory.Run(nodeModel);
            this.guiInFormViewFactory.SetContent(messagesGuiFactory.OpenHandle(this.messagesProvider).Target);

            // The indicator is set once before subscribing, so it is correct from the start.
            Queue_status_changed();
            messagesProvider.ItemsChanged += Queue_status_changed;
        }

        private void Queue_status_changed()
        {
            if (messagesProvider.Items.Any())
            {
                guiInFormViewFactory.ShowMessagesIndicator();
            }
            else
            {
                guiInFormViewFactory.HideMessagesIndicator();
            }
        }

        public void Dispose()
        {
            messagesProvider.ItemsChanged -= Queue_status_changed;
            // The provider was created by Run in this constructor, and it is disposed here along
            // with this controller.
            messagesProvider.Dispose();
        }
    }
}
