using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The project settings dialog: the project's title, author, company and notes and the air's
    /// temperature, pressure and humidity (the project keeps them as Version, Name, Path, Author,
    /// Height, Width and Scale). OK writes the edited values back; Cancel leaves the project as it
    /// was.
    /// </summary>
    internal class ProjectSettingsDialog : Form
    {
        private readonly ProjectModel project;
        private readonly TextBox title = new TextBox();
        private readonly TextBox author = new TextBox();
        private readonly TextBox company = new TextBox();
        private readonly TextBox notes = new TextBox { Multiline = true, Height = 60 };
        private readonly NumericUpDown temperature = Number(-273, 1000);
        private readonly NumericUpDown pressure = Number(0, 10000000);
        private readonly NumericUpDown humidity = Number(0, 100);

        public ProjectSettingsDialog(ProjectModel project, IProjectInfo projectInfo)
        {
            this.project = project;
            Text = "Project Settings";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(380, 330);

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
            AddRow(table, "Title", title);
            AddRow(table, "Author", author);
            AddRow(table, "Company", company);
            AddRow(table, "Notes", notes);
            AddRow(table, "Temperature", temperature);
            AddRow(table, "Pressure", pressure);
            AddRow(table, "Humidity", humidity);

            DialogControls.AddOkCancel(this, table, Apply);

            title.Text = project.Version;
            author.Text = project.Name;
            company.Text = project.Path;
            notes.Text = project.Author;
            temperature.Value = Clamp(temperature, project.Height);
            pressure.Value = Clamp(pressure, project.Width);
            humidity.Value = Clamp(humidity, project.Scale);
            title.ReadOnly = projectInfo != null && projectInfo.IsReadOnly;
        }

        private void Apply()
        {
            project.Version = title.Text;
            project.Name = author.Text;
            project.Path = company.Text;
            project.Author = notes.Text;
            project.Height = (double)temperature.Value;
            project.Width = (double)pressure.Value;
            project.Scale = (double)humidity.Value;
        }

        private static NumericUpDown Number(int minimum, int maximum)
        {
            return new NumericUpDown { Minimum = minimum, Maximum = maximum, DecimalPlaces = 2, Dock = DockStyle.Fill };
        }

        private static decimal Clamp(NumericUpDown box, double value)
        {
            return DialogControls.Clamp(box, value);
        }

        private static void AddRow(TableLayoutPanel table, string label, Control editor)
        {
            editor.Dock = DockStyle.Fill;
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(editor);
        }
    }
}
