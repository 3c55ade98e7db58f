namespace Geometry
{
    using System;

    /// <summary>
    /// The user interface's thread: Invoke runs the code there (at once when called from it) and
    /// waits for it; WrapView makes a plug-in's view (WinForms or WPF) a control this program can
    /// show.
    /// </summary>
    public interface GuiFramework
    {
        void Invoke(Action action);

        T Invoke<T>(Func<T> function);

        object WrapView(object view);
    }
}

namespace LineArrayPlugin
{
    using System;

    /// <summary>
    /// GuiFramework's other name for Invoke&lt;T&gt; (ZoneProjector).
    /// </summary>
    public static class GuiFrameworkExtensions
    {
        public static T mgwm<T>(this global::Geometry.GuiFramework gui, Func<T> function)
        {
            return gui.Invoke(function);
        }
    }
}
