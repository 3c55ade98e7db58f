using System.IO;
using System.Linq;
using System.Text;
using WeifenLuo.WinFormsUI.Docking;

namespace LineArrayPlugin
{
    /// <summary>
    /// The main window's dock panel, whose layout is kept as an XML string (in the GUI settings
    /// and in the stored window layouts).
    /// </summary>
    internal class DockPanelHost : DockPanel
    {
        /// <summary>
        /// The current layout as XML.
        /// </summary>
        public string iqpy()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                SaveAsXml(stream, Encoding.UTF8);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Restores a layout from XML; an empty string leaves the layout as it is. The contents shown
        /// now leave the panel first (the layout places them again through getContent).
        /// </summary>
        public void iqpy(string layout, DeserializeDockContent getContent)
        {
            if (string.IsNullOrEmpty(layout))
            {
                return;
            }
            // Mono rebuilds the window of a view that moves into a shown pane and leaves the old
            // windows of its controls on screen: the panel's windows go first and are built anew.
            DestroyHandle();
            foreach (IDockContent content in Contents.ToArray())
            {
                content.DockHandler.DockPanel = null;
            }
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(layout)))
            {
                LoadFromXml(stream, getContent);
            }
            CreateControl();
        }
    }
}
