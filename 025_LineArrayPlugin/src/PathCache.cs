/*
 * Holds one GraphicsPath that is created on first access and then returned to every caller, so all
 * callers share its contents.
 */
namespace LineArrayPlugin
{
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using BRASATRA.Focus;

    internal static class PathCache
    {
        private static GraphicsPath path;
        internal static GraphicsPath SharedPath
        {
            get
            {
                if (path == null)
                {
                    path = new GraphicsPath();
                }
                return path;
            }
        }
    }
}
