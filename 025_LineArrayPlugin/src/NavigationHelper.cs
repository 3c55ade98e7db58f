using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The line array editor's rigging panel: one row a box of the array, from the top, with its
    /// number, its box type and the splay angle chosen at its joint, kept up to date while the
    /// array changes. Choosing a row picks that cabinet, as picking it in the side view does.
    /// </summary>
    internal class NavigationHelper : UserControl
    {
        private readonly ListView list = new ListView { View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false, Dock = DockStyle.Fill };
        private IObjectCollection pickedItems;
        private IToolWorkspace workspace;

        public NavigationHelper()
        {
            list.Columns.Add("#", 40);
            list.Columns.Add("Box", 160);
            list.Columns.Add("Splay", 80);
            list.SelectedIndexChanged += OnSelectedIndexChanged;
            Controls.Add(list);
        }

        /// <summary>
        /// Takes the editor's context; the panel picks cabinets into the primary objects.
        /// </summary>
        public void Initialize(IDocumentContext documentContext, IObjectCollection primaryObjects, IObjectCollection secondaryObjects, IItemCollection2<ISectionItem> sections, IItemCollection2<IConnection> connections, IEnabledSession enabledSession, Action callback, Geometry.IViewFactory2 viewFactory)
        {
            pickedItems = primaryObjects;
        }

        /// <summary>Shows the rigging of the line array (none for null) and follows its changes.</summary>
        public void SetModel(IToolWorkspace model)
        {
            if (workspace != null)
            {
                workspace.Updated2 -= OnWorkspaceUpdated;
            }

            workspace = model;

            if (workspace != null)
            {
                workspace.Updated2 += OnWorkspaceUpdated;
            }

            Rebuild();
        }

        private void OnWorkspaceUpdated(object sender, ProjectChangeArgs args)
        {
            Rebuild();
        }

        private void Rebuild()
        {
            list.BeginUpdate();
            list.Items.Clear();

            if (workspace != null && workspace.Selection != null)
            {
                IChannelModel rigging = workspace.Selection;
                for (int i = 0; i < rigging.Channel; i++)
                {
                    IGeometry shape = rigging.Items[i].Shape;
                    PriceTier splay = i < rigging.Markers.Count ? rigging.Markers[i].Node : null;
                    list.Items.Add(new ListViewItem(new[] { (i + 1).ToString(), shape == null ? "" : shape.Label, splay == null ? "" : splay.Label }));
                }
            }

            list.EndUpdate();
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickedItems == null || workspace == null || list.SelectedIndices.Count == 0)
            {
                return;
            }

            IList<ArrayElement> cabinets = workspace.Swatch.Model.Cabinets.Items;
            int index = list.SelectedIndices[0];
            if (index < cabinets.Count)
            {
                pickedItems.Add(cabinets[index]);
            }
        }
    }
}
