namespace LineArrayPlugin
{
    /// <summary>
    /// Makes the message boxes the program shows (a message box factory under its resolved name).
    /// </summary>
    internal interface ITimer : IMessageBoxFactory
    {
        MessageBox CreateMessageBox();

        /// <summary>
        /// A message box with the defaults filled in, for the caller to set title, text, icon and
        /// button before Show.
        /// </summary>
        MessageBox CreateDefaultMessageBoxSupplies();
    }
}
