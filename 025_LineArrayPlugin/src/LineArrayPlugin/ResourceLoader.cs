using System;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Runs view updates on the UI thread. LoadResources, called on the UI thread at start-up,
    /// makes the window handle the updates are sent through; Dispatch then runs an update at once
    /// when called on the UI thread (or before start-up) and queues it to the UI thread otherwise.
    /// </summary>
    internal static class ResourceLoader
    {
        private static Control uiThread;

        public static void LoadResources()
        {
            if (uiThread != null)
            {
                return;
            }
            var control = new Control();
            control.CreateControl();
            uiThread = control;
        }

        public static void Dispatch(Action update)
        {
            Control control = uiThread;
            if (control == null || !control.IsHandleCreated || !control.InvokeRequired)
            {
                update();
                return;
            }
            control.BeginInvoke(update);
        }
    }
}
