using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BRASATRA.Focus;

namespace ReportFactoryBase
{
    /// <summary>
    /// The side view's zoom in, zoom out and reset buttons (Geometry.ngfs, whose ummi, ummj and
    /// ummk run ScreenNavigator's Cut, Copy and Paste): a click on one raises ummi, ummj or ummk;
    /// dyig gives the three buttons.
    /// </summary>
    internal class EditCommandsToolbarItems : Geometry.ngfs
    {
        private readonly ToolStripButton cut = new ToolStripButton("Zoom in");
        private readonly ToolStripButton copy = new ToolStripButton("Zoom out");
        private readonly ToolStripButton paste = new ToolStripButton("Reset zoom");

        public EditCommandsToolbarItems()
        {
            cut.Click += (sender, e) => ummi?.Invoke();
            copy.Click += (sender, e) => ummj?.Invoke();
            paste.Click += (sender, e) => ummk?.Invoke();
        }

        public event Action ummi;

        public event Action ummj;

        public event Action ummk;

        public IEnumerable<object> dyig()
        {
            return new object[] { cut, copy, paste };
        }
    }

    /// <summary>
    /// The background-image button of a view's toolbar (Geometry.ngec): a click raises tfvp, knwq
    /// shows the button and knwr hides it; knws gives the button.
    /// </summary>
    internal class BackgroundImageToolbarItem : Geometry.ngec
    {
        private readonly ToolStripButton button = new ToolStripButton(Strings.BackgroundImageLink);

        public BackgroundImageToolbarItem()
        {
            button.Click += (sender, e) => tfvp?.Invoke();
        }

        public event Action tfvp;

        public void knwq()
        {
            button.Available = true;
        }

        public void knwr()
        {
            button.Available = false;
        }

        public IEnumerable<object> knws()
        {
            return new object[] { button };
        }
    }

    /// <summary>Makes the lock toggle of the selection (a new one each call).</summary>
    internal class LabelSelectionViewFactory : Geometry.nggw
    {
        public Geometry.nged rgmn()
        {
            return new LockToggleToolbarItem();
        }
    }

    /// <summary>
    /// The lock toggle of a view's toolbar (Geometry.nged): msnu is its checked state, fnoi is
    /// raised when the user flips it (not when msnu is set); epeg gives the toggle.
    /// </summary>
    internal class LockToggleToolbarItem : Geometry.nged
    {
        private readonly ToolStripButton toggle = new ToolStripButton("Lock") { CheckOnClick = true };

        public LockToggleToolbarItem()
        {
            toggle.Click += (sender, e) => fnoi?.Invoke();
        }

        public bool msnu
        {
            get { return toggle.Checked; }
            set { toggle.Checked = value; }
        }

        public event Action fnoi;

        public IEnumerable<object> epeg()
        {
            return new object[] { toggle };
        }
    }
}
