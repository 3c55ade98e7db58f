using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>Makes the input-configuration chooser of a source (a new one each call).</summary>
    internal class InputConfigurationViewFactory : Geometry.IInputConfigurationViewFactory
    {
        public Geometry.IInputConfigurationView CreateView()
        {
            return new InputConfigurationView();
        }
    }

    /// <summary>
    /// A source's input-configuration chooser: a drop-down list of the configurations' names, and
    /// below it the filter views of the chosen one, or a note that it offers no choices.
    /// NameSelected is raised only when the user picks a name, not when it is set.
    /// </summary>
    internal class InputConfigurationView : UserControl, Geometry.IInputConfigurationView
    {
        private readonly ComboBox names = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly FlowLayoutPanel filters = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
        private readonly Label noChoices = new Label { Dock = DockStyle.Top, AutoSize = true, Text = "No choices", Visible = false };
        private bool updating;

        public InputConfigurationView()
        {
            AutoSize = true;
            Controls.Add(filters);
            Controls.Add(noChoices);
            Controls.Add(names);
            names.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        public event Action<string> NameSelected;

        public object GetHandle()
        {
            return this;
        }

        public void SetNames(IEnumerable<string> names)
        {
            updating = true;
            try
            {
                this.names.Items.Clear();
                this.names.Items.AddRange(names.Cast<object>().ToArray());
            }
            finally
            {
                updating = false;
            }
        }

        public void SetSelectedName(string name)
        {
            updating = true;
            try
            {
                names.SelectedItem = name;
            }
            finally
            {
                updating = false;
            }
        }

        public void ShowNoChoices()
        {
            noChoices.Visible = true;
        }

        public void ClearFilterViews()
        {
            filters.Controls.Clear();
            noChoices.Visible = false;
        }

        public void AddFilterView(object filterView)
        {
            var control = filterView as Control;
            if (control != null)
            {
                filters.Controls.Add(control);
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!updating && names.SelectedItem != null)
            {
                NameSelected?.Invoke((string)names.SelectedItem);
            }
        }
    }
}
