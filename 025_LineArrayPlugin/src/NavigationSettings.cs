/*
 * Loads the move and rotation step sizes from the application settings and exposes them as X and
 * Y, with clamping and change events. The values are written back only when Finish is called.
 */
namespace LineArrayPlugin
{
#pragma warning disable SA1600
    using System;
    using System.ComponentModel.Composition;

    [Export]
    internal class NavigationSettings : IFinalizer2, IPositioned
    {
        private double moveDelta;
        private double rotationDelta;

        public NavigationSettings()
        {
            moveDelta = MainWindow.AppSettings.MoveDelta;
            rotationDelta = MainWindow.AppSettings.RotationDelta;
        }

        public double X
        {
            get
            {
                return moveDelta;
            }

            set
            {
                // Clamped to the range 0 to 100; for example, 150 becomes 100.
                moveDelta = Math.Max(0, Math.Min(100, value));
                EventHelper.Raise(Resized);
            }
        }

        public double Y
        {
            get
            {
                return rotationDelta;
            }

            set
            {
                // Clamped between one degree and 360 degrees in radians, about 0.0175 to 6.283.
                rotationDelta = Math.Max((Math.PI / 180.0) * 1, Math.Min((Math.PI / 180.0) * 360, value));
                EventHelper.Raise(Moved);
            }
        }

        public event Action Moved;

        public event Action Resized;

        public void Finish()
        {
            MainWindow.AppSettings.MoveDelta = moveDelta;
            MainWindow.AppSettings.RotationDelta = rotationDelta;
        }
    }
}
