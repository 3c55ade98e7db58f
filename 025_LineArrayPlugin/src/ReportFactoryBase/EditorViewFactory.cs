using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Geometry;

namespace ReportFactoryBase
{
    /// <summary>Makes the selection views of filter choices (a titled drop-down list each).</summary>
    internal class EditorViewFactory : IEditorViewFactory
    {
        public IEditorView Create() => new EditorView();
    }

    /// <summary>
    /// A choice's selection view: a title label over a drop-down list of the choices' labels.
    /// SelectionChanged is raised only when the user picks an entry, not when SelectedIndex is set.
    /// </summary>
    internal class EditorView : UserControl, IEditorView
    {
        private readonly Label titleLabel = new Label { Dock = DockStyle.Top, AutoSize = true };
        private readonly ComboBox list = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private bool updating;

        public EditorView()
        {
            Controls.Add(list);
            Controls.Add(titleLabel);
            Height = titleLabel.PreferredHeight + list.PreferredHeight;
            list.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        public event Action SelectionChanged;

        public string Title
        {
            get => titleLabel.Text;
            set => titleLabel.Text = value;
        }

        public int SelectedIndex
        {
            get => list.SelectedIndex;
            set
            {
                updating = true;
                try
                {
                    list.SelectedIndex = value;
                }
                finally
                {
                    updating = false;
                }
            }
        }

        public void SetItems(IEnumerable<string> labels)
        {
            updating = true;
            try
            {
                list.Items.Clear();
                list.Items.AddRange(labels.Cast<object>().ToArray());
            }
            finally
            {
                updating = false;
            }
        }

        public object GetControl() => this;

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                SelectionChanged?.Invoke();
            }
        }
    }
}
