/*
 * Declares four delegate types: a parameterless callback, and handlers for a sender with system
 * info, an x and y pair, and a bitmap.
 */
namespace LineArrayPlugin {
    using System.Drawing;

    #region Export
    internal delegate void VoidHandler();
    #endregion

    #region Reference
    internal delegate void ObjectEventHandler(object sender, ISystemInfo info);
    internal delegate void PointHandler(double x, double y);
    internal delegate void BitmapHandler(Bitmap image);
    #endregion
}
