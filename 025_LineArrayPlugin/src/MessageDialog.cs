namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// Shows the notice about the product.
    /// </summary>
    [Export]
    internal class MessageDialog : IResettable
    {
        private readonly ITimer messageBoxFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDialog"/> class.
        /// </summary>
        /// <param name="messageBoxFactory">Message box factory.</param>
        public MessageDialog(ITimer messageBoxFactory)
        {
            this.messageBoxFactory = messageBoxFactory;
        }

        /// <summary>
        /// Shows the message.
        /// </summary>
        public void ShowMessage()
        {
            MessageBox messageBox = this.messageBoxFactory.CreateMessageBox();
            messageBox.Caption = BRASATRA.Focus.Strings.MessageCaption;
            messageBox.Text = BuildMessageText();
            messageBox.Icon = MessageIcon.Warning;
            // Caption, text and icon must all be set before Show.
            messageBox.Show();
        }

        private static string BuildMessageText()
        {
            // The message has two paragraphs separated by a blank line: the introduction, then the
            // product line with the running application's title filled into the format string.
            return string.Format(
                "{0}\r\n\r\n{1}",
                BRASATRA.Focus.Strings.MessageIntroduction,
                string.Format(BRASATRA.Focus.Strings.MessageProductFormat, ServiceLocator.GetServices().Title));
        }
    }
}
