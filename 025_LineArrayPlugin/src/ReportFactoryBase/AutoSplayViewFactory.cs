/*
 * Builds the modal dialog for steering box splay angles and exposes its state through the
 * IBeamPresenterView members. A presenter fills the box labels (irkm), the range (irkn, irko), the
 * receiver tree (irkp, irkq) and the option flags, then calls uqqi, which blocks until the dialog
 * closes. The Calculate and Close buttons only raise trxv and trxw, so the presenter reads the
 * controls back and calls uqqj itself. The two section buttons show or hide their panels, and
 * checking an area node checks its receiver lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>Makes the beam steering (auto splay) dialog.</summary>
    internal class AutoSplayViewFactory : Geometry.IViewFactory2
    {
        /// <summary>
        /// Each call makes a new dialog, so no selection carries over from one opening to the next.
        /// </summary>
        public IBeamPresenterView jdpf()
        {
            return new AutoSplayDialog();
        }
    }

    /// <summary>
    /// The beam steering dialog: the boxes to splay (from, up to), the strategy and whether the
    /// tilt is kept, and the receiver lines to aim at, grouped by their area; Calculate asks for
    /// the calculation (trxv), Close for closing (trxw). uqqi shows it modally, uqqj closes it.
    /// </summary>
    internal class AutoSplayDialog : Form, IBeamPresenterView
    {
        private readonly ComboBox fromBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        private readonly ComboBox upToBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        private readonly ComboBox strategyBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        private readonly CheckBox keepTilt = new CheckBox { Text = "Keep tilt angle", AutoSize = true };
        /// <summary>
        /// Button appearance turns the check box into a toggle button that shows or hides its
        /// section.
        /// </summary>
        private readonly CheckBox strategySection = new CheckBox { Text = "Strategy", AutoSize = true, Appearance = Appearance.Button };
        private readonly CheckBox targetSection = new CheckBox { Text = "Target areas", AutoSize = true, Appearance = Appearance.Button };
        private readonly FlowLayoutPanel strategyPanel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };
        private readonly TreeView targets = new TreeView { CheckBoxes = true, Width = 320, Height = 200 };
        private readonly Label result = new Label { Text = "Splay angles calculated.", AutoSize = true, Visible = false };
        /// <summary>
        /// Kept as given, or empty for null, so the getters return the same lists the presenter
        /// set.
        /// </summary>
        private List<string> frames = new List<string>();
        private List<IReceiverGroup> groups = new List<IReceiverGroup>();

        public AutoSplayDialog()
        {
            Text = "Auto splay";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // Distinct keeps an enum value declared under two names from being listed twice.
            foreach (Geometry.SelectionStrategy strategy in Enum.GetValues(typeof(Geometry.SelectionStrategy)).Cast<Geometry.SelectionStrategy>().Distinct())
            {
                strategyBox.Items.Add(strategy);
            }
            strategyPanel.Controls.Add(strategyBox);
            strategyPanel.Controls.Add(keepTilt);
            // Visibility follows the toggle only when its state changes; irkv and irkw also set it
            // directly.
            strategySection.CheckedChanged += (sender, e) => strategyPanel.Visible = strategySection.Checked;
            targetSection.CheckedChanged += (sender, e) => targets.Visible = targetSection.Checked;
            targets.AfterCheck += OnTargetChecked;

            var calculate = new Button { Text = "Calculate", AutoSize = true };
            calculate.Click += (sender, e) => trxv?.Invoke();
            var close = new Button { Text = "Close", AutoSize = true };
            // Close only raises trxw; the form stays open until uqqj or the window's own close
            // box.
            close.Click += (sender, e) => trxw?.Invoke();
            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.Add(calculate);
            buttons.Controls.Add(close);

            var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = "From box", AutoSize = true });
            layout.Controls.Add(fromBox);
            layout.Controls.Add(new Label { Text = "Up to box", AutoSize = true });
            layout.Controls.Add(upToBox);
            layout.Controls.Add(strategySection);
            layout.Controls.Add(strategyPanel);
            layout.Controls.Add(targetSection);
            layout.Controls.Add(targets);
            layout.Controls.Add(result);
            layout.Controls.Add(buttons);
            Controls.Add(layout);
            ClientSize = new Size(340, 480);
        }

        public event Action trxv;

        public event Action trxw;

        /// <summary>The box labels; both range lists offer them.</summary>
        public List<string> irkm
        {
            get => frames;
            set
            {
                // Null becomes an empty list. Both lists get the same labels, and clearing them
                // drops any selection, so set irkn and irko after this.
                frames = value ?? new List<string>();
                fromBox.Items.Clear();
                upToBox.Items.Clear();
                fromBox.Items.AddRange(frames.Cast<object>().ToArray());
                upToBox.Items.AddRange(frames.Cast<object>().ToArray());
            }
        }

        public int irkn
        {
            get => fromBox.SelectedIndex;
            // Out-of-range indexes are clamped rather than rejected; see Clamp.
            set => fromBox.SelectedIndex = Clamp(value, fromBox.Items.Count);
        }

        public int irko
        {
            get => upToBox.SelectedIndex;
            set => upToBox.SelectedIndex = Clamp(value, upToBox.Items.Count);
        }

        /// <summary>The receiver groups, each a node with its receiver lines below it.</summary>
        public List<IReceiverGroup> irkp
        {
            get => groups;
            set
            {
                groups = value ?? new List<IReceiverGroup>();
                targets.Nodes.Clear();
                foreach (IReceiverGroup group in groups)
                {
                    // Group nodes carry no Tag; only the receiver nodes below them hold an id,
                    // which irkq relies on.
                    TreeNode node = targets.Nodes.Add(group.Label);
                    foreach (ITargetReceiver receiver in group.Items)
                    {
                        node.Nodes.Add(new TreeNode(receiver.Name) { Tag = receiver.Id });
                    }
                }
                // All groups are expanded, so every receiver line is visible at once.
                targets.ExpandAll();
            }
        }

        /// <summary>The ids of the checked receiver lines.</summary>
        public List<ulong> irkq
        {
            // Only receiver nodes count; group check marks are never reported.
            get => ReceiverNodes().Where(node => node.Checked).Select(node => (ulong)node.Tag).ToList();
            set
            {
                // Null clears every check; ids with no node are ignored.
                var ids = new HashSet<ulong>(value ?? new List<ulong>());
                foreach (TreeNode node in ReceiverNodes())
                {
                    node.Checked = ids.Contains((ulong)node.Tag);
                }
                foreach (TreeNode group in targets.Nodes)
                {
                    // A group shows checked only when it has lines and all of them are checked;
                    // these checks set by code do not cascade, see OnTargetChecked.
                    group.Checked = group.Nodes.Count > 0 && group.Nodes.Cast<TreeNode>().All(node => node.Checked);
                }
            }
        }

        public bool irkr
        {
            get => keepTilt.Checked;
            set => keepTilt.Checked = value;
        }

        public bool irks
        {
            get => keepTilt.Enabled;
            set => keepTilt.Enabled = value;
        }

        public Geometry.SelectionStrategy irkt
        {
            // With nothing selected, the getter reports Equal rather than failing.
            get => strategyBox.SelectedItem is Geometry.SelectionStrategy strategy ? strategy : Geometry.SelectionStrategy.Equal;
            set => strategyBox.SelectedItem = value;
        }

        public bool irku
        {
            get => result.Visible;
            set => result.Visible = value;
        }

        public bool irkv
        {
            get => strategySection.Checked;
            set
            {
                strategySection.Checked = value;
                // Visibility is set directly as well, because CheckedChanged does not fire when
                // Checked already has the value, and the panel may not match it.
                strategyPanel.Visible = value;
            }
        }

        public bool irkw
        {
            get => targetSection.Checked;
            set
            {
                targetSection.Checked = value;
                targets.Visible = value;
            }
        }

        /// <summary>Closes the dialog.</summary>
        public void uqqj()
        {
            Close();
        }

        /// <summary>Shows the dialog and waits until it is closed.</summary>
        public void uqqi()
        {
            // ShowDialog blocks the caller until Close runs, for example from a trxw handler that
            // calls uqqj.
            ShowDialog();
        }

        private static int Clamp(int index, int count)
        {
            // No items gives -1, meaning no selection; otherwise the index is held to 0..count-1,
            // so with 5 labels 7 becomes 4 and -3 becomes 0.
            return count == 0 ? -1 : Math.Max(0, Math.Min(count - 1, index));
        }

        private IEnumerable<TreeNode> ReceiverNodes()
        {
            // Flattens the two-level tree into the receiver nodes only.
            return targets.Nodes.Cast<TreeNode>().SelectMany(group => group.Nodes.Cast<TreeNode>());
        }

        /// <summary>Checking an area checks all its lines.</summary>
        private void OnTargetChecked(object sender, TreeViewEventArgs e)
        {
            // Checks set by code arrive with action Unknown and are ignored, as are checks on
            // receiver nodes. So the child assignments below do not re-enter, and only a user's
            // click on a group node cascades.
            if (e.Action == TreeViewAction.Unknown || e.Node.Parent != null)
            {
                return;
            }
            foreach (TreeNode node in e.Node.Nodes)
            {
                node.Checked = e.Node.Checked;
            }
        }
    }
}
