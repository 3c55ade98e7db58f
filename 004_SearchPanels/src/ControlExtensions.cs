/*
 * Empties a control's child collection and disposes each removed child, copying them out first so
 * the loop never walks a collection being changed.
 */
using System.Windows.Forms;

namespace SearchPanels
{
    public static class ControlExtensions
    {
        public static void DisposeChildren(this Control control)
        {
            Control[] children = new Control[control.Controls.Count];
            control.Controls.CopyTo(children, 0);
            control.Controls.Clear();
            foreach (Control child in children)
                child.Dispose();
        }
    }
}
