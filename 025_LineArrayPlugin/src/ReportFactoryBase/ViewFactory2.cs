using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>Makes the beam steering dialog (a new one each call).</summary>
    internal class ViewFactory2 : Geometry.IViewFactory2
    {
        public IBeamPresenterView jdpf()
        {
            return new BeamSteeringView();
        }
    }

    /// <summary>
    /// The beam steering dialog: the range of boxes to steer (from irkn up to irko among the box
    /// labels irkm), the selection strategy (irkt) with the keep-tilt option (irkr, editable when
    /// irks), and the receivers to aim at (the groups irkp, the checked ids irkq). Each of the two
    /// sections folds (irkv strategy, irkw target areas). Calculate raises trxv, Close trxw; uqqi
    /// shows the dialog, uqqj closes it. irku is kept for the presenter.
    /// </summary>
    internal class BeamSteeringView : Form, IBeamPresenterView
    {
        private readonly ComboBox fromBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly ComboBox upToBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly ComboBox strategyBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly CheckBox keepTiltBox = new CheckBox { AutoSize = true, Text = "Keep tilt" };
        private readonly CheckBox strategyExpander = new CheckBox { AutoSize = true, Text = "Strategy", Checked = true };
        private readonly CheckBox targetsExpander = new CheckBox { AutoSize = true, Text = "Target areas", Checked = true };
        private readonly FlowLayoutPanel strategyPanel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown };
        private readonly TreeView targets = new TreeView { CheckBoxes = true, Width = 320, Height = 200 };
        private List<string> frames = new List<string>();
        private List<IReceiverGroup> groups = new List<IReceiverGroup>();
        private List<ulong> selected = new List<ulong>();

        public BeamSteeringView()
        {
            Text = "Beam Steering";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            strategyBox.Items.AddRange(Enum.GetValues(typeof(Geometry.SelectionStrategy)).Cast<object>().ToArray());
            strategyPanel.Controls.Add(strategyBox);
            strategyPanel.Controls.Add(keepTiltBox);
            strategyExpander.CheckedChanged += (sender, e) => strategyPanel.Visible = strategyExpander.Checked;
            targetsExpander.CheckedChanged += (sender, e) => targets.Visible = targetsExpander.Checked;
            targets.AfterCheck += OnTargetChecked;
            Button calculate = new Button { Text = "Calculate", AutoSize = true };
            Button close = new Button { Text = "Close", AutoSize = true };
            calculate.Click += (sender, e) => trxv?.Invoke();
            close.Click += (sender, e) => trxw?.Invoke();
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.Add(calculate);
            buttons.Controls.Add(close);
            FlowLayoutPanel layout = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            layout.Controls.Add(new Label { AutoSize = true, Text = "From" });
            layout.Controls.Add(fromBox);
            layout.Controls.Add(new Label { AutoSize = true, Text = "Up to" });
            layout.Controls.Add(upToBox);
            layout.Controls.Add(strategyExpander);
            layout.Controls.Add(strategyPanel);
            layout.Controls.Add(targetsExpander);
            layout.Controls.Add(targets);
            layout.Controls.Add(buttons);
            Controls.Add(layout);
            AcceptButton = calculate;
            CancelButton = close;
        }

        public event Action trxv;

        public event Action trxw;

        public List<string> irkm
        {
            get => frames;
            set
            {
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
            set => fromBox.SelectedIndex = Clamp(value, fromBox.Items.Count);
        }

        public int irko
        {
            get => upToBox.SelectedIndex;
            set => upToBox.SelectedIndex = Clamp(value, upToBox.Items.Count);
        }

        public List<IReceiverGroup> irkp
        {
            get => groups;
            set
            {
                groups = value ?? new List<IReceiverGroup>();
                FillTargets();
            }
        }

        public List<ulong> irkq
        {
            get => new List<ulong>(selected);
            set
            {
                selected = value == null ? new List<ulong>() : new List<ulong>(value);
                FillTargets();
            }
        }

        public bool irkr
        {
            get => keepTiltBox.Checked;
            set => keepTiltBox.Checked = value;
        }

        public bool irks
        {
            get => keepTiltBox.Enabled;
            set => keepTiltBox.Enabled = value;
        }

        public Geometry.SelectionStrategy irkt
        {
            get => strategyBox.SelectedItem is Geometry.SelectionStrategy strategy ? strategy : default(Geometry.SelectionStrategy);
            set => strategyBox.SelectedItem = value;
        }

        public bool irku { get; set; }

        public bool irkv
        {
            get => strategyExpander.Checked;
            set => strategyExpander.Checked = value;
        }

        public bool irkw
        {
            get => targetsExpander.Checked;
            set => targetsExpander.Checked = value;
        }

        public void uqqi()
        {
            ShowDialog();
        }

        public void uqqj()
        {
            Close();
        }

        private static int Clamp(int index, int count)
        {
            return count == 0 ? -1 : Math.Max(0, Math.Min(count - 1, index));
        }

        private void FillTargets()
        {
            targets.AfterCheck -= OnTargetChecked;
            targets.Nodes.Clear();
            foreach (IReceiverGroup group in groups)
            {
                TreeNode groupNode = new TreeNode(group.Label);
                foreach (ITargetReceiver item in group.Items)
                {
                    groupNode.Nodes.Add(new TreeNode(item.Name) { Tag = item.Id, Checked = selected.Contains(item.Id) });
                }
                groupNode.Checked = groupNode.Nodes.Count > 0 && groupNode.Nodes.Cast<TreeNode>().All(node => node.Checked);
                targets.Nodes.Add(groupNode);
            }
            targets.ExpandAll();
            targets.AfterCheck += OnTargetChecked;
        }

        private void OnTargetChecked(object sender, TreeViewEventArgs e)
        {
            targets.AfterCheck -= OnTargetChecked;
            if (e.Node.Tag is ulong id)
            {
                selected.Remove(id);
                if (e.Node.Checked)
                {
                    selected.Add(id);
                }
            }
            else
            {
                foreach (TreeNode child in e.Node.Nodes)
                {
                    child.Checked = e.Node.Checked;
                    ulong childId = (ulong)child.Tag;
                    selected.Remove(childId);
                    if (child.Checked)
                    {
                        selected.Add(childId);
                    }
                }
            }
            targets.AfterCheck += OnTargetChecked;
        }
    }
}
