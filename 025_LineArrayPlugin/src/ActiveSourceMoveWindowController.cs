/*
 * Hosts a move-sources operation in a tool window. The constructor creates the operation, puts the
 * view returned by its Execute into a tool host identified by MoveWindowName, and routes both the
 * operation's Finished event and the window's CloseRequested to one handler that disposes the
 * operation and closes the window.
 */
namespace LineArrayPlugin
{
    using BRASATRA.Focus;

    internal partial class ActiveSourceMoveWindowController
    {
        private readonly IOperation   moveActiveSourcesQuery;

        /// <summary>
        /// Passed to the host as the dialog's identifying name.
        /// </summary>
        public const string MoveWindowName = "ActiveSourceMoveWindow";

        public ActiveSourceMoveWindowController(IOperationFactory activeSourcesMoveQueryFactory, IAuditLogger modalHostControllerFactory)
        {
            this.moveActiveSourcesQuery = activeSourcesMoveQueryFactory.CreateOperation();
            
            // Subscribed before Execute is called, so the handler is in place before the view
            // exists.
            this.moveActiveSourcesQuery.Finished += ModalHostCommands_ViewRequested_close;

            this.window = modalHostControllerFactory.CreateToolHost(
                new DialogDefinition(
                     Strings.MoveSourcesTitle, 
                     moveActiveSourcesQuery.Execute(), 
                     MoveWindowName, 
                     false));

            window.CloseRequested += ModalHostCommands_ViewRequested_close;
        }

        /// <summary>
        /// Shared by both close paths, so finishing through OK and closing the window both end with
        /// the operation disposed and the window closed.
        /// </summary>
        private void ModalHostCommands_ViewRequested_close()
        {
            this.moveActiveSourcesQuery.Dispose();
            this.window.Close();
        }

        public void Show()
        {
            this.window.Show();
        }
    }
}
