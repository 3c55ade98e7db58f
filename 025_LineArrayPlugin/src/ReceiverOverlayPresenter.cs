using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Geometry;

namespace LineArrayPlugin
{
    /// <summary>
    /// Simple controller class for the receiver field visualization.
    /// </summary>
    internal class ReceiverOverlayPresenter
    {
        /// <summary>
        /// The view visualizing the receiver field.
        /// </summary>
        private readonly IReceiverDisplay view;

        /// <summary>
        /// Backing field for the model which was injected into the constructor.
        /// </summary>
        private readonly ProjectModel model;

        /// <summary>
        /// Backing field for the receiver selection which was injected into the constructor.
        /// </summary>
        private readonly SelectionModel receivers;

        /// <summary>
        /// Backing field for the direction which was injected into the constructor.
        /// </summary>
        private readonly Direction mode;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiverOverlayPresenter"/> class.
        /// </summary>
        /// <param name="model">The model containing the project data.</param>
        /// <param name="receivers">The selection state of the receivers.</param>
        /// <param name="mode">The direction the presenter works in.</param>
        internal ReceiverOverlayPresenter(ProjectModel model, SelectionModel receivers, Direction mode)
        {
            this.mode = mode;
            this.model = model;
            this.model.Saving += OnChannelsChanged;
            this.model.Selected += OnReceiverSelected;
            this.model.ItemChanged += OnItemChanged;
            this.receivers = receivers;
            this.receivers.vxft += OnSelectionChanged;
            this.receivers.vxfv += OnDisabledChanged;

            // The view comes from the service locator and gets its theme colours before any marker
            // is added.
            view = (IReceiverDisplay)ServiceLocator.riwg().pohv(typeof(IReceiverDisplay));
            view.rrqc = ThemeManager.ActiveTheme.GetColor("Receiver_FlagOutlineColor");
            view.rrqd = ThemeManager.ActiveTheme.GetColor("Receiver_CrossColor");
            view.rrqe = ThemeManager.ActiveTheme.GetColor("Receiver_CircleColor");
            view.rrqf = ThemeManager.ActiveTheme.GetColor("Receiver_NumberColor");
            view.rrqg = ThemeManager.ActiveTheme.GetColor("Charts_ForegroundColor");
            view.rrqh = ThemeManager.ActiveTheme.GetColor("Charts_BackroundColor");
            // At construction the flag needs ydqy present and non-empty and Strokes non-empty.
            view.rrpy = this.model.ydqy != null && this.model.ydqy.Count > 0 && this.model.Strokes.Count > 0;
            view.caug += OnReceiverClicked;
            view.cauh += OnReceiverToggled;
        }

        private event Action InnerSelectionChanged;

        internal event Action SelectionChanged
        {
            add
            {
                InnerSelectionChanged += value;
            }
            remove
            {
                InnerSelectionChanged -= value;
            }
        }

        /// <summary>
        /// Selects or deselects the clicked receiver.
        /// </summary>
        /// <param name="id">The id of the clicked receiver.</param>
        private void OnReceiverClicked(ulong id)
        {
            // Backward mode only ever selects the clicked receiver; it never clears a selection or
            // re-enables a receiver. Modes other than Backward and Forward ignore clicks.
            if (mode == Direction.Backward)
            {
                receivers.SelectedReceiver = id;
                return;
            }
            if (mode != Direction.Forward)
            {
                return;
            }
            // In Forward mode, clicking a different receiver, or any receiver after a clear,
            // selects it and re-enables it if disabled; clicking the selected receiver again
            // clears the selection.
            if (receivers.IsCleared || receivers.SelectedReceiver != id)
            {
                receivers.IsCleared = false;
                receivers.SelectedReceiver = id;
                if (receivers.DisabledReceivers.Contains(id))
                {
                    receivers.wgwy(id);
                }
                return;
            }
            if (!receivers.IsCleared && receivers.SelectedReceiver == id)
            {
                receivers.IsCleared = true;
            }
        }

        /// <summary>
        /// Enables a disabled receiver or disables an enabled one,
        /// as long as at least one receiver stays enabled.
        /// </summary>
        /// <param name="id">The id of the receiver.</param>
        private void OnReceiverToggled(ulong id)
        {
            if (mode != Direction.Forward)
                return;

            if (receivers.DisabledReceivers.Contains(id))
            {
                receivers.wgwy(id);
                return;
            }

            // At least one receiver must stay enabled: with 5 strokes a fourth may be disabled
            // while 3 are, but once 4 are disabled no further one can be.
            if (receivers.DisabledReceivers.Count < model.Strokes.Count - 1)
            {
                receivers.wgwx(id);
                // Disabling the selected receiver also clears the selection.
                if (receivers.SelectedReceiver == id)
                    receivers.IsCleared = true;
            }
        }

        /// <summary>
        /// Update receivers' availability if the channels have changed.
        /// </summary>
        /// <param name="sender">Parameter specified by corresponding delegate.</param>
        /// <param name="e">Parameter specified by corresponding delegate.</param>
        private void OnChannelsChanged(object sender, ProjectStateEventArgs e)
        {
            // On saving, the flag needs ydqy non-empty and at least one stroke.
            view.rrpy = model.ydqy.Count > 0 && model.Strokes.Count > 0;
        }

        /// <summary>
        /// Adds, removes or clears the receiver markers.
        /// </summary>
        /// <param name="sender">Parameter specified by corresponding delegate.</param>
        /// <param name="e">Parameter specified by corresponding delegate.</param>
        private void OnReceiverSelected(object sender, DragArgs e)
        {
            if (e.IsAdded)
            {
                Color color = ReceiverColorProvider.GetReceiverColor(e.Receiver.Number, false, false, false);
                bool visible = e.Receiver.IsVisible;
                // The colour is passed as an RGB tuple; alpha is not carried.
                FocusCore.SystemRecord marker = new FocusCore.SystemRecord(e.Receiver.xpxm.gyap, e.Receiver.Number, new Tuple<int, int, int>(color.R, color.G, color.B));

                view.olss(marker, visible);
            }
            else if (e.Receiver != null)
            {
                view.olst(e.Receiver.xpxm.gyap);
            }
            else
            {
                view.olsu();
            }

            // Here the flag needs at least two strokes, not one.
            view.rrpy = model.ydqy.Count > 0 && model.Strokes.Count > 1;
        }

        /// <summary>
        /// Updates all receivers' markers.
        /// </summary>
        /// <param name="sender">The parameter is not used.</param>
        /// <param name="e">The parameter is not used.</param>
        private void OnItemChanged(object sender, ChangeArgs2 e)
        {
            // Re-sends the number of every stroke, so renumbering after any item change reaches
            // the view.
            foreach (ReceiverModel receiver in model.Strokes)
            {
                view.olsw(receiver.xpxm.gyap, receiver.Number);
            }
        }

        /// <summary>
        /// Passes the current selection to the view.
        /// </summary>
        private void OnSelectionChanged()
        {
            view.rrpz = receivers.SelectedReceiver;
            view.rrqa = receivers.IsCleared;
        }

        /// <summary>
        /// Passes the disabled receivers to the view.
        /// </summary>
        private void OnDisabledChanged()
        {
            view.olsv(receivers.DisabledReceivers);
        }

        /// <summary>
        /// Returns the view object for the caller to host.
        /// </summary>
        internal object GetView()
        {
            return view;
        }
    }
}
