using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FocusSettings = BRASATRA.Focus.Properties.Settings;

namespace LineArrayPlugin
{
    /// <summary>
    /// The options dialog: the program's settings (a property grid over a copy of Settings.Default),
    /// the language and the options value of the main window. bmjm opens it at the page a view asked
    /// for (the charts' pages, the level view's axes, the top view's). OK writes the settings changed
    /// in the grid, saves them and sets the language and value; Cancel writes nothing.
    /// </summary>
    internal class OptionsDialog : Form
    {
        private readonly IValueSource options;
        private readonly INamed languageSelector;
        private readonly TabControl pages = new TabControl { Dock = DockStyle.Fill };
        private readonly PropertyGrid settingsGrid = new PropertyGrid { Dock = DockStyle.Fill };
        private readonly TextBox language = new TextBox { Dock = DockStyle.Top };
        private readonly Dictionary<string, object> before = new Dictionary<string, object>();
        private readonly FocusSettings edited = new FocusSettings();
        private readonly NumericUpDown value = new NumericUpDown { Dock = DockStyle.Top, DecimalPlaces = 2, Minimum = decimal.MinValue, Maximum = decimal.MaxValue };

        public OptionsDialog(IValueSource options, IProjectInfo projectInfo, INamed languageSelector)
        {
            this.options = options;
            this.languageSelector = languageSelector;
            Text = "Options";
            Font = projectInfo?.Font ?? Font;
            Size = new Size(520, 560);
            StartPosition = FormStartPosition.CenterParent;

            foreach (SettingsProperty setting in FocusSettings.Default.Properties)
            {
                edited[setting.Name] = before[setting.Name] = FocusSettings.Default[setting.Name];
            }
            settingsGrid.SelectedObject = edited;
            TabPage settingsPage = new TabPage("Settings");
            settingsPage.Controls.Add(settingsGrid);
            pages.TabPages.Add(settingsPage);

            TabPage generalPage = new TabPage("General");
            language.Text = languageSelector?.Name ?? string.Empty;
            generalPage.Controls.Add(value);
            generalPage.Controls.Add(new Label { Text = "Value", Dock = DockStyle.Top });
            generalPage.Controls.Add(language);
            generalPage.Controls.Add(new Label { Text = "Language", Dock = DockStyle.Top });
            if (options != null)
            {
                value.Value = (decimal)options.Value;
                value.Enabled = !options.IsLocked;
            }

            pages.TabPages.Add(generalPage);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(pages);
            Controls.Add(buttons);
            FormClosed += OnFormClosed;
        }

        /// <summary>The page the dialog opened at (what the view asked for).</summary>
        public ChangeKind Page { get; private set; }

        /// <summary>Opens the dialog at the page of the given kind: the settings for a view's page.</summary>
        public void bmjm(ChangeKind page)
        {
            Page = page;
            pages.SelectedIndex = page == ChangeKind.Activate || page == ChangeKind.ActiveChart || page == ChangeKind.AxisSystem || page == ChangeKind.nkit ? 0 : 1;
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                return;
            }

            // Only those changed in the grid: a setting written raises its change notice, and a
            // notice's handler may write others (leaving expert mode records the views shown).
            foreach (var setting in before.Where(s => !Equals(edited[s.Key], s.Value)))
            {
                FocusSettings.Default[setting.Key] = edited[setting.Key];
            }
            if (languageSelector != null)
            {
                // The language applied is kept for the next start (OnSettingsLoaded applies it).
                languageSelector.Name = language.Text;
                FocusSettings.Default.Language = languageSelector.Name;
            }
            FocusSettings.Default.Save();

            if (options != null && !options.IsLocked)
            {
                options.Value = (double)value.Value;
            }
        }
    }
}
