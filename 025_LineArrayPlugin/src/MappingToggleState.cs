using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Whether the colour mapping is switched on; pafu is raised when it changes.
    /// </summary>
    internal class MappingToggleState
    {
        private bool isOn;

        public event Action pafu;

        public bool ukwq
        {
            get
            {
                return isOn;
            }

            set
            {
                if (isOn == value)
                {
                    return;
                }
                isOn = value;
                EventHelper.Raise(pafu);
            }
        }
    }
}
