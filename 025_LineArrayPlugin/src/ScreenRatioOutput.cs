/*
 * Exported point whose X and Y start at 100, must stay positive, and raise XChanged or YChanged
 * only when a setter stores a new value.
 */
namespace LineArrayPlugin
{
    using System;
    using System.ComponentModel.Composition;

    [Export]
    internal class ScreenRatioOutput : IPoint2D
    {
        #region IPoint2D implementation
        #region Facade
        public double X
        {
            get => this.x;
            set
            {
                // Zero and negatives throw ArgumentException; NaN passes this check because every
                // comparison with NaN is false.
                if (value <= 0)
                {
                    throw new ArgumentException();
                }

                // Equal values return silently, so listeners are not told of a set that changes
                // nothing. NaN never compares equal, so setting NaN stores it and raises XChanged
                // each time.
                if (value == this.x)
                {
                    return;
                }

                this.x = value;
                this.OnXChanged();
            }
        }

        public double Y
        {
            get => this.y;
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentException();
                }

                if (value == this.y)
                {
                    return;
                }

                this.y = value;
                this.OnYChanged();
            }
        }

        public event Action XChanged;

        public event Action YChanged;

        private void OnXChanged()
        {
            this.XChanged?.Invoke();
        }

        private void OnYChanged()
        {
            this.YChanged?.Invoke();
        }
        #endregion // Facade
        #endregion // IPoint2D implementation

        #region Implementation
        #region Fields
        private double x = 100d;
        private double y = 100d;
        #endregion // Fields
        #endregion // Implementation
    }
}
