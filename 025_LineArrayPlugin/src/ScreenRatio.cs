/*
 * Holds the width-to-height ratio, starting at 1, and raises LevelChanged when the value actually
 * changes.
 */
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// <para>Represents the ratio of the side view plot area.</para>
    /// </summary>
    [Export]
    internal class ScreenRatio : IFader
    {
        public double Level
        {
            get { return ratio; }

            set
            {
                // Zero and negative values throw before anything changes.
                if (value <= 0)
                {
                    throw new ArgumentException("WidthPerHeight must be strictly positive.");
                }

                // Changes of 0.00001 or less are ignored entirely: the value stays and no event
                // fires.
                if (Math.Abs(ratio - value) > 0.00001)
                {
                    ratio = value;
                    OnValueChanged();
                }
            }
        }

        public event Action LevelChanged;

        private void OnValueChanged()
        {
            var handler = LevelChanged;
            handler?.Invoke();
        }

        private double ratio = 1;
    }
}
