/*
 * Tree view that drops left-button double-click messages, so double-clicking a node does not make
 * the native control toggle its expansion.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Windows.Forms;

    internal class NoDoubleClickTreeView : TreeView
    {
        #region WndProc

        protected override void WndProc(ref System.Windows.Forms.Message message)
        {
            const int WM_LBUTTONDBLCLK = 0x0203;

            if (message.Msg == WM_LBUTTONDBLCLK)
            {
                // The message is marked handled and never reaches base.WndProc, so neither the
                // native control nor the base class processes it.
                message.Result = IntPtr.Zero;
                return;
            }

            base.WndProc(ref message);
        }

        #endregion WndProc
    }
}
