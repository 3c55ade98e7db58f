using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The mode the project's item collections show (IItemCollection2.Kind follows it): setting
    /// another Mode raises ModeChanged.
    /// </summary>
    internal class ModeSource : IModeSource
    {
        private Waveform mode;

        public event Action ModeChanged;

        public Waveform Mode
        {
            get => mode;
            set
            {
                if (mode == value)
                {
                    return;
                }

                mode = value;
                EventHelper.Raise(ModeChanged);
            }
        }
    }
}
