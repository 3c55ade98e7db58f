using System;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Runs work once the user interface is idle (GlobalState keeps the program's one instance).
    /// Schedule runs a handler once, when the application's message loop next becomes idle, e.g.
    /// after the main window is shown.
    /// </summary>
    internal class ImageRenderer
    {
        public static void Schedule(EventHandler handler)
        {
            if (handler == null)
                return;
            EventHandler once = null;
            once = (sender, e) =>
            {
                Application.Idle -= once;
                handler(sender, e);
            };
            Application.Idle += once;
        }
    }
}
