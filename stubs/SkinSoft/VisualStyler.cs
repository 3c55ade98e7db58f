// Stand-in for SkinSoft.VisualStyler, a commercial skinning component that can't be had. A plain
// component with the members the main window calls: it keeps the form, the licence object and
// the visual style it is given, and whether the application skin is on, and draws nothing, so
// every window keeps the ordinary WinForms look.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace SkinSoft.VisualStyler.Licensing
{
    /// <summary>
    /// The component's licence object, as the form's resources hold it.
    /// </summary>
    [Serializable]
    public class VisualStylerLicense
    {
    }
}

namespace SkinSoft.VisualStyler
{
    public class VisualStyler : Component, ISupportInitialize
    {
        private static bool applicationSkinRemoved;

        private byte[] visualStyle;
        private bool initializing;

        public VisualStyler()
        {
        }

        public VisualStyler(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public bool HookVisualStyles { get; set; }

        public Form HostForm { get; set; }

        public Licensing.VisualStylerLicense License { get; set; }

        public static void RemoveApplicationSkin()
        {
            applicationSkinRemoved = true;
        }

        public static void RestoreApplicationSkin()
        {
            applicationSkinRemoved = false;
        }

        /// <summary>
        /// Reads a style file (.vssf). A missing stream (no such resource) leaves the plain look.
        /// </summary>
        public void LoadVisualStyle(Stream stream)
        {
            if (stream == null)
            {
                visualStyle = null;
                return;
            }
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                visualStyle = copy.ToArray();
            }
        }

        /// <summary>
        /// Repaints the host form, as after a skin change.
        /// </summary>
        public void Refresh()
        {
            if (!initializing && HostForm != null && !HostForm.IsDisposed)
            {
                HostForm.Invalidate(true);
            }
        }

        void ISupportInitialize.BeginInit()
        {
            initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            initializing = false;
        }
    }
}
