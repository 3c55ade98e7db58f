using System.Linq;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>
    /// One element row of the line array editor's filter panel: the element's number and name, and
    /// the box types its speaker configuration offers, the chosen one shown; picking another sets it.
    /// </summary>
    internal class ElementView : FlowLayoutPanel, Geometry.IElementView
    {
        private readonly Label name = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly ComboBox speakers = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Label" };
        private Geometry.ISpeakerConfiguration mode;

        public ElementView()
        {
            AutoSize = true;
            WrapContents = false;
            Controls.Add(name);
            Controls.Add(speakers);
            speakers.SelectionChangeCommitted += (sender, e) => mode.SelectedDefinition = ((Geometry.ISpeakerItem)speakers.SelectedItem).Key;
        }

        public void SetName(int index, string name)
        {
            this.name.Text = (index + 1) + " " + name;
        }

        public void SetMode(Geometry.ISpeakerConfiguration mode)
        {
            this.mode = mode;
            speakers.Items.Clear();
            speakers.Items.AddRange(mode.Speakers.Cast<object>().ToArray());
            speakers.SelectedItem = mode.Speakers.FirstOrDefault(speaker => speaker.Key == mode.SelectedDefinition);
        }
    }
}
