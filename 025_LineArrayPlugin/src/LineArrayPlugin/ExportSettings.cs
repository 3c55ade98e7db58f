using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The settings of a FIR export or transmission: the target's sample rate (Unit), the
    /// tap count (Index), the gain at 0 Hz (Offset, a factor), whether the normalization is applied
    /// (Enabled) and the overall scale. Each setting but Scale tells its change: Unit Started, Index
    /// Stopped, Offset Paused, Enabled Resumed.
    /// </summary>
    internal class ExportSettings : IParameterSet2
    {
        private BRASATRA.VirtualDSP.Schema.nssz unit;
        private int index;
        private double offset = 1d;
        private bool enabled;

        public event Action Started;

        public event Action Stopped;

        public event Action Paused;

        public event Action Resumed;

        public BRASATRA.VirtualDSP.Schema.nssz Unit
        {
            get { return unit; }
            set { unit = value; Raise(Started); }
        }

        public int Index
        {
            get { return index; }
            set { index = value; Raise(Stopped); }
        }

        public double Offset
        {
            get { return offset; }
            set { offset = value; Raise(Paused); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Raise(Resumed); }
        }

        public double Scale { get; set; } = 1d;

        /// <summary>Enabled and Scale under the names the filter export reads.</summary>
        public bool wlfi
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        public double wlfj
        {
            get { return Scale; }
            set { Scale = value; }
        }

        private static void Raise(Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }
    }
}
