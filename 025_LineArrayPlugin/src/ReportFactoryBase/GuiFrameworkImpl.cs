using System;
using System.Threading;
using System.Windows.Forms;
using Geometry;

namespace ReportFactoryBase
{
    /// <summary>
    /// The user interface's thread as the plug-ins see it: the synchronization context of the
    /// thread that made this object (the main window's), on which Invoke runs code and waits for
    /// it; from that thread itself (or with no context) the code runs at once. WrapView passes a
    /// WinForms control on as it is.
    /// </summary>
    internal class GuiFrameworkImpl : GuiFramework
    {
        private readonly SynchronizationContext context;
        private readonly Thread thread;

        public GuiFrameworkImpl()
        {
            context = SynchronizationContext.Current;
            thread = Thread.CurrentThread;
        }

        public void Invoke(Action action)
        {
            if (context == null || Thread.CurrentThread == thread)
            {
                action();
                return;
            }

            Exception error = null;
            context.Send(_ =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
            }, null);
            if (error != null)
            {
                throw error;
            }
        }

        public T Invoke<T>(Func<T> function)
        {
            T result = default(T);
            Invoke(() => { result = function(); });
            return result;
        }

        public object WrapView(object view) => view as Control ?? view;
    }
}
