using System.ComponentModel.Composition;
using BRASATRA.Focus.GUI.WinForms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Returns a new ynbe on every call; nothing is shared between callers.
    /// </summary>
    internal class DefaultActionFactory : IAcceptorProvider
    {
        public IActivatable2 Acquire()
        {
            return new ynbe();
        }
    }
}
