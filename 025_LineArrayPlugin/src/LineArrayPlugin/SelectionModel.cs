using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// Which receiver is chosen (SelectedReceiver, unless IsCleared) and which receivers are
    /// switched off (DisabledReceivers: wgwx switches one off, wgwy on again). vxft tells that the
    /// choice changed, vxfv that the switched-off set changed.
    /// </summary>
    internal class SelectionModel
    {
        private readonly HashSet<ulong> disabled = new HashSet<ulong>();
        private ulong selectedReceiver;
        private bool isCleared = true;

        public event Action vxft;

        public event Action vxfv;

        public ulong SelectedReceiver
        {
            get { return selectedReceiver; }
            set
            {
                if (selectedReceiver != value)
                {
                    selectedReceiver = value;
                    vxft?.Invoke();
                }
            }
        }

        public bool IsCleared
        {
            get { return isCleared; }
            set
            {
                if (isCleared != value)
                {
                    isCleared = value;
                    vxft?.Invoke();
                }
            }
        }

        public ICollection<ulong> DisabledReceivers => new List<ulong>(disabled);

        /// <summary>
        /// Switches the receiver off.
        /// </summary>
        public void wgwx(ulong id)
        {
            if (disabled.Add(id))
            {
                vxfv?.Invoke();
            }
        }

        /// <summary>
        /// Switches the receiver on again.
        /// </summary>
        public void wgwy(ulong id)
        {
            if (disabled.Remove(id))
            {
                vxfv?.Invoke();
            }
        }
    }

    /// <summary>
    /// The view of the receivers' markers: their colours (rrqc flag outline, rrqd cross, rrqe
    /// circle, rrqf number, rrqg foreground, rrqh background), whether receivers can be chosen
    /// (rrpy), the chosen one (rrpz, none when rrqa); olss adds a marker, olst removes one, olsu
    /// removes all, olsv shows the switched-off ones, olsw renumbers one. caug is a click on a
    /// marker, cauh a toggle.
    /// </summary>
    internal interface IReceiverDisplay
    {
        IColorSetting rrqc { set; }

        IColorSetting rrqd { set; }

        IColorSetting rrqe { set; }

        IColorSetting rrqf { set; }

        IColorSetting rrqg { set; }

        IColorSetting rrqh { set; }

        bool rrpy { set; }

        ulong rrpz { set; }

        bool rrqa { set; }

        event Action<ulong> caug;

        event Action<ulong> cauh;

        /// <summary>Shows a receiver's marker (012's SystemRecord: its id, number and colour).</summary>
        void olss(FocusCore.SystemRecord marker, bool visible);

        void olst(ulong id);

        void olsu();

        void olsv(ICollection<ulong> disabled);

        void olsw(ulong id, int number);
    }
}
