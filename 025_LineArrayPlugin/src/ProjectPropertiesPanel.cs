/*
 * Provides a dockable panel that shows and edits a project's text fields, temperature and two tier
 * selections, and opens the noise-level and project-settings dialogs. RefreshFromProject copies
 * project values into the controls under the updating flag, so the combo boxes' change handlers do
 * not write them back. Text boxes write to the project when they lose focus or on Enter, and each
 * write calls project.Apply only when the value actually differs. The panel refreshes itself when
 * the project is saving and when display units change, and the Project setter moves the Saving
 * subscription from the old project to the new one.
 */
namespace LineArrayPlugin
{
   using BRASATRA.Focus;
   using BRASATRA.Focus.Model;
   using S3;
   using System;
   using System.Linq;
   using System.Windows.Forms;
   using WeifenLuo.WinFormsUI.Docking;


   internal class ProjectPropertiesPanel : DockContent
   {
      readonly IProjectInfo projectInfo;

      ProjectModel project;
      /// <summary>
      /// True only while RefreshFromProject assigns controls, so the SelectedIndexChanged handlers
      /// ignore programmatic changes.
      /// </summary>
      bool updating = false;

      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.Panel panel1;
      private System.Windows.Forms.TextBox tbCompany;
      private System.Windows.Forms.Label lblCompany;
      private System.Windows.Forms.Label lblHumidity;
      private System.Windows.Forms.Label lblPressure;
      private System.Windows.Forms.ComboBox cbHumidity;
      private System.Windows.Forms.ComboBox cbPressure;
      private System.Windows.Forms.TextBox tbTemp;
      private System.Windows.Forms.Label lblTemp;
      private System.Windows.Forms.TextBox tbNotes;
      private System.Windows.Forms.Label lblNotes;
      private System.Windows.Forms.TextBox tbAuthor;
      private System.Windows.Forms.Label lblAuthor;
      private System.Windows.Forms.TextBox tbTitle;
      private System.Windows.Forms.Label lblTitle;


      private System.Windows.Forms.Panel panelStandard;
      private System.Windows.Forms.Button buttonOtherProjectSettings2;
      private System.Windows.Forms.Button buttonOtherProjectSettings;
      private System.Windows.Forms.Button buttonNoiseLevelSettings;
      private System.Windows.Forms.Panel panelNoiseLevel;

      public ProjectPropertiesPanel(IProjectInfo info)
      {
         projectInfo = info;
         InitializeComponent();

         DisplayUnits.UnitsChanged += OnUnitsChanged;

         // Each combo box keeps its tier array in Tag, which RefreshFromProject later uses to map
         // a project value back to an index; cbPressure holds the premium tiers and cbHumidity the
         // standard tiers.
         PriceTier[] humidities = PriceTierCatalog.GetPremiumTiers();
         PriceTier[] pressures = PriceTierCatalog.GetStandardTiers();
         cbPressure.Items.Clear();
         cbPressure.Items.AddRange(humidities.Cast<object>().ToArray());
         cbPressure.Tag = humidities;
         cbHumidity.Items.Clear();
         cbHumidity.Items.AddRange(pressures.Cast<object>().ToArray());
         cbHumidity.Tag = pressures;
      }

      /// <summary>
      /// Exactly one of the two button panels is visible and enabled; the getter reports the
      /// noise-level panel's state.
      /// </summary>
      public bool NoiseLevelMode
      {
         get
         {
            return panelNoiseLevel.Enabled;
         }
         set
         {
            panelNoiseLevel.Visible = value;
            panelNoiseLevel.Enabled = value;
            panelStandard.Visible = !value;
            panelStandard.Enabled = !value;
         }
      }

      public ProjectModel Project
      {
         get { return project; }
         set
         {
            // Assigning the same project does nothing; otherwise the Saving handler moves to the
            // new project, which must not be null because it is subscribed to straight away.
            if (project == value) return;
            if (project != null)
            {
               project.Saving -= OnProjectSaving;
            }
            project = value;
            project.Saving += OnProjectSaving;
            RefreshFromProject();
         }
      }



      public void RefreshFromProject()
      {
         if (project == null) return;

         // Text boxes have no updating check; their Leave handler compares against the project
         // instead, so programmatic text changes cause no write.
         updating = true;
         tbAuthor.Text = Project.Name;
         tbCompany.Text = Project.Path;
         tbNotes.Text = Project.Author;
         tbTitle.Text = Project.Version;

         lblTemp.Text = string.Format(Strings.TemperatureLabelFormat, DisplayUnits.TemperatureUnit);
         tbTemp.Text = String.Format("{0:F1}", DisplayUnits.ToDisplayTemperature(Project.Height));
         // Selecting the index raises SelectedIndexChanged, which is ignored here because updating
         // is true.
         cbHumidity.SelectedIndex = PriceTier.IndexOf(Project.Scale, (PriceTier[])cbHumidity.Tag);
         cbPressure.SelectedIndex = PriceTier.IndexOf(Project.Width, (PriceTier[])cbPressure.Tag);

         updating = false;
      }

      /// <summary>
      /// Updates the fields that are updated when the control looses the focus.
      /// It emulates the lossing of focus and triggering of the update logic on
      /// each textbox.
      /// </summary>
      public void CommitTextFields()
      {
         // Passes null event arguments, which OnTextBoxLeave does not read; each field is written
         // only if its text differs from the project.
         OnTextBoxLeave(tbAuthor, null);
         OnTextBoxLeave(tbCompany, null);
         OnTextBoxLeave(tbNotes, null);
         OnTextBoxLeave(tbTemp, null);
         OnTextBoxLeave(tbTitle, null);
      }

      protected override string GetPersistString()
      {
         // DockPanel Suite stores this string when saving the dock layout and matches it when
         // restoring the panel.
         return "ProjectProperties";
      }

      private void OnUnitsChanged(bool changed)
      {
         RefreshFromProject();
      }

      private void OnProjectSaving(object sender, ProjectStateEventArgs e)
      {
         RefreshFromProject();
      }



      private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
      {
         // Enter commits the box's text at once; it is marked handled everywhere except the notes
         // box, so that box still receives the key.
         if (e.KeyChar != '\r') return;
         OnTextBoxLeave(sender, null);
         if (! sender.Equals(tbNotes))
            e.Handled = true;
      }

      private void OnTextBoxLeave(object sender, EventArgs e)
      {
         if (Project == null)
            return;

         // Text boxes map to project members as tbAuthor to Name, tbCompany to Path, tbTitle to
         // Version and tbNotes to Author, the same pairing RefreshFromProject uses.
         if (sender.Equals(tbAuthor))
         {
            if (Project.Name == tbAuthor.Text) return;
            project.Name = tbAuthor.Text;
            project.Apply(new ProjectStateEventArgs(EdgeFlags.Top));
            return;
         }
         if (sender.Equals(tbCompany))
         {
            if (Project.Path == tbCompany.Text) return;
            project.Path = tbCompany.Text;
            project.Apply(new ProjectStateEventArgs(EdgeFlags.Top));
            return;
         }
         if (sender.Equals(tbTitle))
         {
            if (Project.Version == tbTitle.Text) return;
            project.Version = tbTitle.Text;
            project.Apply(new ProjectStateEventArgs(EdgeFlags.Top));
            return;
         }
         if (sender.Equals(tbNotes))
         {
            if (Project.Author == tbNotes.Text) return;
            project.Author = tbNotes.Text;
            project.Apply(new ProjectStateEventArgs(EdgeFlags.Top));
            return;
         }

         if (sender.Equals(tbTemp))
         {
            try
            {
               // The entry is converted from display units, then clamped to the Celsius limits in
               // settings; e.g. with a maximum of 50, an entry that converts to 60 is stored as
               // 50.
               double x = DisplayUnits.FromDisplayTemperature(ValueParser.Parse(tbTemp.Text, project.Height)); // unit is varying with region
               x = Math.Max(x, MainWindow.AppSettings.MinimumTemperatureCelsius);
               x = Math.Min(x, MainWindow.AppSettings.MaximumTemperatureCelsius);
               if (Math.Abs(x - project.Height) > double.Epsilon)
               {
                  project.Height = x;
                  project.Apply(new ProjectStateEventArgs(EdgeFlags.Modified));
               }
            }
            catch { }

            // The box is always rewritten from the stored value, so clamped, unparsable or
            // unchanged input shows the value actually kept.
            tbTemp.Text = String.Format("{0:F1}", DisplayUnits.ToDisplayTemperature(Project.Height));
         }
      }


      private void OnPressureChanged(object sender, EventArgs e)
      {
         // Both combo handlers skip the write when the chosen tier equals the current value within
         // double.Epsilon.
         if (updating) return;
         double z = ((PriceTier)cbPressure.SelectedItem).Value;
         if (Math.Abs(Project.Width - z) < double.Epsilon) return;
         project.Width = z;
         project.Apply(new ProjectStateEventArgs(EdgeFlags.Modified));
      }
      private void OnHumidityChanged(object sender, EventArgs e)
      {
         if (updating) return;
         double z = ((PriceTier)cbHumidity.SelectedItem).Value;
         if (Math.Abs(Project.Scale - z) <= double.Epsilon) return;
         project.Scale = z;
         project.Apply(new ProjectStateEventArgs(EdgeFlags.Modified));
      }


      private void OnNoiseLevelSettingsClick(object sender, EventArgs e)
      {
         // The dialog edits a copy of the settings, so Cancel leaves the project untouched; only
         // OK copies the profile back and calls OnReloaded.
         var w = new NoiseLevelEditForm()
            {
               Font = projectInfo.Font,
               Profile = project.Settings.Copy()
            };

         if (w.ShowDialog(this) != DialogResult.OK) return;
         w.Profile.CopyTo(project.Settings);
         project.OnReloaded();
      }

      [Obsolete("INFO (QZ): For FitNesse access.")]
      public void OpenProjectSettingsLegacy()
      {
         OnOtherProjectSettingsClick(this, EventArgs.Empty);
      }

      private void OnOtherProjectSettingsClick(object sender, EventArgs e)
      {
         ProjectSettingsForm z = new ProjectSettingsForm()
         {
            Font = projectInfo.Font
         };
         // The open dialog is also published through GlobalState while this method runs.
         GlobalState.ProjectSettingsForm = z;
         z.SetHeights(project.Zoom,
               project.OffsetX, 
               project.OffsetY);
         z.Settings = new LimitRange();
         project.Layout.HeightLimits.CopyTo(z.Settings);

         if (z.ShowDialog(this) != DialogResult.OK)
            return;

         // The three heights are written back on every OK, even when the limits are unchanged.
         project.Zoom = z.SittingHeight;
         project.OffsetX = z.StandingHeight;
         project.OffsetY = z.CustomHeight;

         // When the height limits changed they are copied into the layout and remembered in
         // settings as the last used limits, then the layout is rebuilt, the workspace is notified
         // and the settings are invoked.
         if (project.Layout.HeightLimits.IsEqualTo(z.Settings))
            return;
         z.Settings.CopyTo(project.Layout.HeightLimits);
         MainWindow.AppSettings.LastLowerHeightLimit = z.Settings.LowerLimit;
         MainWindow.AppSettings.LastUpperHeightLimit = z.Settings.UpperLimit;
         project.Layout.Rebuild();

         if (project.Workspace != null)
         {
            project.Workspace.NotifyProjectChanged(this, ChangeFlags.Layout, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
         }
         MainWindow.AppSettings.Invoke();
      }





      private void OnNoiseLevelPanelResize(object sender, EventArgs e)
      {
         SuspendLayout();

         // Splits the panel between two buttons with the left margin on both sides and an 8 px
         // gap, e.g. width 300 and left 6 give 280, so each button is 140 wide and the second
         // starts at 154.
         int btnWidth = panelNoiseLevel.Width - 2 * buttonOtherProjectSettings.Left - 8;
         buttonNoiseLevelSettings.Width = btnWidth / 2;
         buttonOtherProjectSettings.Width = btnWidth / 2;
         buttonNoiseLevelSettings.Left = buttonOtherProjectSettings.Left + buttonOtherProjectSettings.Width + 8;

         ResumeLayout();
      }

      private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Delete) { ((TextBox)sender).Tag = true; }
      }

      protected override void Dispose(bool disposing)
      {
         // DisplayUnits is reached statically, so the handler is removed here to release the
         // panel.
         DisplayUnits.UnitsChanged -= OnUnitsChanged;
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectPropertiesPanel));
         this.panel1 = new System.Windows.Forms.Panel();
         this.tbCompany = new System.Windows.Forms.TextBox();
         this.lblCompany = new System.Windows.Forms.Label();
         this.lblHumidity = new System.Windows.Forms.Label();
         this.lblPressure = new System.Windows.Forms.Label();
         this.cbHumidity = new System.Windows.Forms.ComboBox();
         this.cbPressure = new System.Windows.Forms.ComboBox();
         this.tbTemp = new System.Windows.Forms.TextBox();
         this.lblTemp = new System.Windows.Forms.Label();
         this.tbNotes = new System.Windows.Forms.TextBox();
         this.lblNotes = new System.Windows.Forms.Label();
         this.tbAuthor = new System.Windows.Forms.TextBox();
         this.lblAuthor = new System.Windows.Forms.Label();
         this.tbTitle = new System.Windows.Forms.TextBox();
         this.lblTitle = new System.Windows.Forms.Label();
         this.panelStandard = new System.Windows.Forms.Panel();
         this.buttonOtherProjectSettings2 = new System.Windows.Forms.Button();
         this.buttonOtherProjectSettings = new System.Windows.Forms.Button();
         this.buttonNoiseLevelSettings = new System.Windows.Forms.Button();
         this.panelNoiseLevel = new System.Windows.Forms.Panel();
         this.panel1.SuspendLayout();
         this.panelStandard.SuspendLayout();
         this.panelNoiseLevel.SuspendLayout();
         this.SuspendLayout();
         // 
         // panel1
         // 
         this.panel1.Controls.Add(this.tbCompany);
         this.panel1.Controls.Add(this.lblCompany);
         this.panel1.Controls.Add(this.lblHumidity);
         this.panel1.Controls.Add(this.lblPressure);
         this.panel1.Controls.Add(this.cbHumidity);
         this.panel1.Controls.Add(this.cbPressure);
         this.panel1.Controls.Add(this.tbTemp);
         this.panel1.Controls.Add(this.lblTemp);
         this.panel1.Controls.Add(this.tbNotes);
         this.panel1.Controls.Add(this.lblNotes);
         this.panel1.Controls.Add(this.tbAuthor);
         this.panel1.Controls.Add(this.lblAuthor);
         this.panel1.Controls.Add(this.tbTitle);
         this.panel1.Controls.Add(this.lblTitle);
         resources.ApplyResources(this.panel1, "panel1");
         this.panel1.Name = "panel1";
         // 
         // tbCompany
         // 
         resources.ApplyResources(this.tbCompany, "textBoxCompany");
         this.tbCompany.Name = "textBoxCompany";
         this.tbCompany.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextBoxKeyDown);
         this.tbCompany.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextBoxKeyPress);
         this.tbCompany.Leave += new System.EventHandler(this.OnTextBoxLeave);
         // 
         // lblCompany
         // 
         resources.ApplyResources(this.lblCompany, "labelCompany");
         this.lblCompany.Name = "labelCompany";
         // 
         // lblHumidity
         // 
         resources.ApplyResources(this.lblHumidity, "labelHumidity");
         this.lblHumidity.Name = "labelHumidity";
         // 
         // lblPressure
         // 
         resources.ApplyResources(this.lblPressure, "labelPressure");
         this.lblPressure.Name = "labelPressure";
         // 
         // cbHumidity
         // 
         resources.ApplyResources(this.cbHumidity, "comboBoxHumidity");
         this.cbHumidity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cbHumidity.FormattingEnabled = true;
         this.cbHumidity.Name = "comboBoxHumidity";
         this.cbHumidity.SelectedIndexChanged += new System.EventHandler(this.OnHumidityChanged);
         // 
         // cbPressure
         // 
         resources.ApplyResources(this.cbPressure, "comboBoxPressure");
         this.cbPressure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cbPressure.FormattingEnabled = true;
         this.cbPressure.Name = "comboBoxPressure";
         this.cbPressure.SelectedIndexChanged += new System.EventHandler(this.OnPressureChanged);
         // 
         // tbTemp
         // 
         resources.ApplyResources(this.tbTemp, "textBoxTemperature");
         this.tbTemp.Name = "textBoxTemperature";
         this.tbTemp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextBoxKeyDown);
         this.tbTemp.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextBoxKeyPress);
         this.tbTemp.Leave += new System.EventHandler(this.OnTextBoxLeave);
         // 
         // lblTemp
         // 
         resources.ApplyResources(this.lblTemp, "labelTemperature");
         this.lblTemp.Name = "labelTemperature";
         // 
         // tbNotes
         // 
         resources.ApplyResources(this.tbNotes, "textBoxNotes");
         this.tbNotes.Name = "textBoxNotes";
         this.tbNotes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextBoxKeyDown);
         this.tbNotes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextBoxKeyPress);
         this.tbNotes.Leave += new System.EventHandler(this.OnTextBoxLeave);
         // 
         // lblNotes
         // 
         resources.ApplyResources(this.lblNotes, "labelNotes");
         this.lblNotes.Name = "labelNotes";
         // 
         // tbAuthor
         // 
         resources.ApplyResources(this.tbAuthor, "textBoxAuthor");
         this.tbAuthor.Name = "textBoxAuthor";
         this.tbAuthor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextBoxKeyDown);
         this.tbAuthor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextBoxKeyPress);
         this.tbAuthor.Leave += new System.EventHandler(this.OnTextBoxLeave);
         // 
         // lblAuthor
         // 
         resources.ApplyResources(this.lblAuthor, "labelAuthor");
         this.lblAuthor.Name = "labelAuthor";
         // 
         // tbTitle
         // 
         resources.ApplyResources(this.tbTitle, "textBoxTitle");
         this.tbTitle.Name = "textBoxTitle";
         this.tbTitle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextBoxKeyDown);
         this.tbTitle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextBoxKeyPress);
         this.tbTitle.Leave += new System.EventHandler(this.OnTextBoxLeave);
         // 
         // lblTitle
         // 
         resources.ApplyResources(this.lblTitle, "labelTitle");
         this.lblTitle.Name = "labelTitle";
         // 
         // panelStandard
         // 
         this.panelStandard.Controls.Add(this.buttonOtherProjectSettings2);
         resources.ApplyResources(this.panelStandard, "panelStandard");
         this.panelStandard.Name = "panelStandard";
         // 
         // buttonOtherProjectSettings2
         // 
         resources.ApplyResources(this.buttonOtherProjectSettings2, "buttonOtherProjectSettings2");
         this.buttonOtherProjectSettings2.Name = "buttonOtherProjectSettings2";
         this.buttonOtherProjectSettings2.UseVisualStyleBackColor = true;
         this.buttonOtherProjectSettings2.Click += new System.EventHandler(this.OnOtherProjectSettingsClick);
         // 
         // buttonOtherProjectSettings
         // 
         resources.ApplyResources(this.buttonOtherProjectSettings, "buttonOtherProjectSettings");
         this.buttonOtherProjectSettings.Name = "buttonOtherProjectSettings";
         this.buttonOtherProjectSettings.UseVisualStyleBackColor = true;
         this.buttonOtherProjectSettings.Click += new System.EventHandler(this.OnOtherProjectSettingsClick);
         // 
         // buttonNoiseLevelSettings
         // 
         resources.ApplyResources(this.buttonNoiseLevelSettings, "buttonNoiseLevelSettings");
         this.buttonNoiseLevelSettings.Name = "buttonNoiseLevelSettings";
         this.buttonNoiseLevelSettings.UseVisualStyleBackColor = true;
         this.buttonNoiseLevelSettings.Click += new System.EventHandler(this.OnNoiseLevelSettingsClick);
         // 
         // panelNoiseLevel
         // 
         this.panelNoiseLevel.Controls.Add(this.buttonNoiseLevelSettings);
         this.panelNoiseLevel.Controls.Add(this.buttonOtherProjectSettings);
         resources.ApplyResources(this.panelNoiseLevel, "panelNoiseLevel");
         this.panelNoiseLevel.Name = "panelNoiseLevel";
         this.panelNoiseLevel.Resize += new System.EventHandler(this.OnNoiseLevelPanelResize);
         // 
         // ProjectPropertiesPanel
         // 
         this.AutoHidePortion = 307;
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.panel1);
         this.Controls.Add(this.panelStandard);
         this.Controls.Add(this.panelNoiseLevel);
         this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)));
         this.HideOnClose = true;
         this.Name = "DockContentProjectProperties";
         this.panel1.ResumeLayout(false);
         this.panel1.PerformLayout();
         this.panelStandard.ResumeLayout(false);
         this.panelNoiseLevel.ResumeLayout(false);
         this.ResumeLayout(false);

      }

   }
}
