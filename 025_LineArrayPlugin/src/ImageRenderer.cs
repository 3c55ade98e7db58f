using System;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Puts off work until the user interface is ready for it: Schedule runs a handler once, the
    /// next time the application's message loop has nothing else to do.
    /// </summary>
    internal class ImageRenderer
    {
        public static void Schedule(EventHandler handler)
        {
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
