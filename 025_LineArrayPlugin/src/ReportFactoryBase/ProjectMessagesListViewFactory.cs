using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LineArrayPlugin;

namespace ReportFactoryBase
{
    /// <summary>
    /// Makes the project messages view the messages dialog shows. GetEventSource gives one view,
    /// made at its first call; CreateSource a new one each call.
    /// </summary>
    internal class ProjectMessagesListViewFactory : IEventSourceProvider
    {
        private ProjectMessagesListView view;

        public IEventSource GetEventSource()
        {
            if (view == null || view.IsDisposed)
            {
                view = new ProjectMessagesListView();
            }
            return view;
        }

        public IEventSource CreateSource()
        {
            return new ProjectMessagesListView();
        }
    }

    /// <summary>
    /// The project's messages by the item they belong to: a node per item (its label), under it
    /// its messages (severity and text), in the order loaded. Double-clicking an item or one of
    /// its messages (or Enter on it) picks that item: Key becomes it and Refreshed is raised.
    /// </summary>
    internal class ProjectMessagesListView : UserControl, IEventSource
    {
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };

        public ProjectMessagesListView()
        {
            Size = new Size(480, 320);
            Controls.Add(tree);
            tree.NodeMouseDoubleClick += (sender, e) => Pick(e.Node);
            tree.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter && tree.SelectedNode != null)
                {
                    Pick(tree.SelectedNode);
                }
            };
        }

        public event Action Refreshed;

        public IShapeModel Key { get; private set; }

        public void Load(Dictionary<IShapeModel, List<ValidationIssue>> issues)
        {
            tree.BeginUpdate();
            tree.Nodes.Clear();
            foreach (KeyValuePair<IShapeModel, List<ValidationIssue>> entry in issues)
            {
                TreeNode itemNode = new TreeNode(entry.Key.Label) { Tag = entry.Key };
                foreach (ValidationIssue issue in entry.Value)
                {
                    itemNode.Nodes.Add(new TreeNode(issue.Severity + ": " + issue.Message) { Tag = entry.Key });
                }
                tree.Nodes.Add(itemNode);
            }
            tree.ExpandAll();
            tree.EndUpdate();
        }

        private void Pick(TreeNode node)
        {
            Key = (IShapeModel)node.Tag;
            Refreshed?.Invoke();
        }
    }
}
