using System;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Runs an action on the main window's thread: at once when already there (or when there is
    /// no main window), else posted to it.
    /// </summary>
    internal static class UiDispatcher
    {
        public static void vjdq(Action action)
        {
            Control mainForm = MainWindowHost.pwvx;
            if (mainForm != null && mainForm.IsHandleCreated && mainForm.InvokeRequired)
            {
                mainForm.BeginInvoke(action);
                return;
            }
            action();
        }

        public static void Invoke(Action action)
        {
            vjdq(action);
        }
    }
}
