/*
 * Shows the messages of an IBatch in a warnings control. On construction and on every ItemsChanged
 * it rebuilds the control's Entries, sorted by severity from highest to lowest and mapped to
 * WarningItem values. Target exposes the control for hosting, and Dispose only unsubscribes.
 */
namespace LineArrayPlugin
{
    using Geometry;

    using BRASATRA.Focus.DerivedModel;

    using System;
    using System.Linq;

    internal class MessagesListController : IHandle, IDisposable
    {
        private readonly IBatch messagesProvider;

        private readonly WarningsControl guiView;

        public MessagesListController(IBatch messagesProvider, IWarningsControlFactory guiFactory)
        {
            Guard.NotNull(messagesProvider, "messagesProvider");
            Guard.NotNull(guiFactory, "guiFactory");

            this.guiView = guiFactory.CreateWarningsControl();
            this.messagesProvider = messagesProvider;
            messagesProvider.ItemsChanged += Queue_status_changed;
            // Fills the control once right away instead of waiting for a first ItemsChanged.
            Queue_status_changed();
        }

        public object Target 
        {
            get
            {
                return guiView.Control;
            }
        }

        public void Dispose()
        {
            messagesProvider.ItemsChanged -= Queue_status_changed;
        }

        private void Queue_status_changed()
        {
            // Sorting uses the enum's underlying values, highest first; messages of equal severity
            // keep the provider's order because OrderByDescending is stable.
            guiView.Entries = messagesProvider.Items.OrderByDescending(m => m.Severity).Select(m => new WarningItem(Convert(m.Severity), m.Message)).ToList();
        }

        private WarningKind Convert(Severity s)
        {
            switch (s)
            {
                case Severity.Error:
                    return WarningKind.Error;
                case Severity.Warning:
                    return WarningKind.Warning;
                case Severity.Info:
                    return WarningKind.Info;
                case Severity.Success:
                    return WarningKind.Success;
                case Severity.InProgress:
                    // Severity.InProgress maps to WarningKind.InProcess.
                    return WarningKind.InProcess;
                default:
                    // Any Severity outside the five mapped values throws, which aborts the whole
                    // Entries rebuild.
                    throw new ArgumentException("Unkonwn message type: " + s.ToString());
            }
        }
    }
}
