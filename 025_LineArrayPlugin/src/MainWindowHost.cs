using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The project's view of the main window: the window itself (shared, pwvx = MainForm), the
    /// render context the project draws with, and the sources shown in it.
    /// </summary>
    internal class MainWindowHost : IWindowHost2
    {
        private List<IWorkspaceItem> sources = new List<IWorkspaceItem>();

        /// <summary>
        /// The main window, for code that must reach its thread (set by MainWindow, cleared by
        /// GlobalState.ResetAll).
        /// </summary>
        public static Form pwvx { get; set; }

        public static Form MainForm
        {
            get { return pwvx; }
            set { pwvx = value; }
        }

        public RenderContext Settings { get; set; }

        public RenderContext pwvy => Settings;

        public Form Window
        {
            get { return pwvx; }
            set { pwvx = value; }
        }

        /// <summary>
        /// The sound sources last handed over by the project.
        /// </summary>
        public IList<IWorkspaceItem> Sources
        {
            get { return sources; }
        }

        public void Apply(IEnumerable<IWorkspaceItem> items)
        {
            sources = items == null ? new List<IWorkspaceItem>() : items.ToList();
        }
    }
}
