/*
 * Supplies fixed range limits as a MEF export: the constructor sets Minimum to 1 and Maximum to 0,
 * and the readonly fields keep these values for the instance's lifetime.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class DefaultSettings : IRangeLimits
    {
        private readonly int minimum;
        private readonly int maximum;

        public DefaultSettings()
        {
            this.minimum = 1;
            this.maximum = 0;
        }

        public int Minimum
        {
            get
            {
                return this.minimum;
            }
        }

        public int Maximum
        {
            get
            {
                return this.maximum;
            }
        }
    }
}
