namespace LineArrayPlugin
{
    using System;
    using System.Windows.Forms;

    partial class LinearrayEditor
    {
        #region Methods Non-Public

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinearrayEditor));
            this._radioButtonShowFilterSettings = new System.Windows.Forms.RadioButton();
            this._tableLayoutPanelRiggingFilterSwitch = new System.Windows.Forms.TableLayoutPanel();
            this._radioButtonShowRigging = new System.Windows.Forms.RadioButton();
            this._optimizationGroupBox = new System.Windows.Forms.GroupBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._panelFilterDefinitions = new System.Windows.Forms.Panel();
            this._panelPositionOrientation = new PositionOrientationPanel();
            this._panelSystemParameter = new SystemParameterPanel();
            this._panelRigging = new NavigationHelper();
            this._panelWarnings = new System.Windows.Forms.GroupBox();
            this._tableLayoutPanelRiggingFilterSwitch.SuspendLayout();
            this.SuspendLayout();
            // 
            // _radioButtonShowFilterSettings
            // 
            resources.ApplyResources(this._radioButtonShowFilterSettings, "_radioButtonShowFilterSettings");
            this._radioButtonShowFilterSettings.Name = "_radioButtonShowFilterSettings";
            this._radioButtonShowFilterSettings.TabStop = true;
            this._radioButtonShowFilterSettings.UseVisualStyleBackColor = true;
            this._radioButtonShowFilterSettings.CheckedChanged += new System.EventHandler(this.OnShowFilterSettingsCheckedChanged);
            // 
            // _tableLayoutPanelRiggingFilterSwitch
            // 
            resources.ApplyResources(this._tableLayoutPanelRiggingFilterSwitch, "_tableLayoutPanelRiggingFilterSwitch");
            this._tableLayoutPanelRiggingFilterSwitch.Controls.Add(this._radioButtonShowFilterSettings, 1, 0);
            this._tableLayoutPanelRiggingFilterSwitch.Controls.Add(this._radioButtonShowRigging, 0, 0);
            this._tableLayoutPanelRiggingFilterSwitch.Name = "_tableLayoutPanelRiggingFilterSwitch";
            // 
            // _radioButtonShowRigging
            // 
            resources.ApplyResources(this._radioButtonShowRigging, "_radioButtonShowRigging");
            this._radioButtonShowRigging.Name = "_radioButtonShowRigging";
            this._radioButtonShowRigging.TabStop = true;
            this._radioButtonShowRigging.UseVisualStyleBackColor = true;
            this._radioButtonShowRigging.CheckedChanged += new System.EventHandler(this.OnShowFilterSettingsCheckedChanged);
            // 
            // _optimizationGroupBox
            // 
            resources.ApplyResources(this._optimizationGroupBox, "_optimizationGroupBox");
            this._optimizationGroupBox.Name = "_optimizationGroupBox";
            this._optimizationGroupBox.AutoSize = true;
            this._optimizationGroupBox.TabStop = false;
            // 
            // _panelFilterDefinitions
            // 
            resources.ApplyResources(this._panelFilterDefinitions, "_panelFilterDefinitions");
            this._panelFilterDefinitions.Name = "_panelFilterDefinitions";
            // 
            // _panelPositionOrientation
            // 
            resources.ApplyResources(this._panelPositionOrientation, "_panelPositionOrientation");
            this._panelPositionOrientation.Name = "_panelPositionOrientation";
            this._panelPositionOrientation.TabStop = false;
            // 
            // _panelSystemParameter
            // 
            resources.ApplyResources(this._panelSystemParameter, "_panelSystemParameter");
            this._panelSystemParameter.Name = "_panelSystemParameter";
            this._panelSystemParameter.TabStop = false;
            // 
            // _panelRigging
            // 
            resources.ApplyResources(this._panelRigging, "_panelRigging");
            this._panelRigging.Name = "_panelRigging";
            this._panelRigging.TabStop = false;
            // 
            // _panelWarnings
            // 
            resources.ApplyResources(this._panelWarnings, "_panelWarnings");
            this._panelWarnings.Name = "_panelWarnings";
            this._panelWarnings.TabStop = false;
            this._panelWarnings.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._panelWarnings.AutoSize = true;
            // 
            // LinearrayEditor
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._panelFilterDefinitions);
            this.Controls.Add(this._panelRigging);
            this.Controls.Add(this._tableLayoutPanelRiggingFilterSwitch);
            this.Controls.Add(this._panelPositionOrientation);
            this.Controls.Add(this._panelSystemParameter);
            this.Controls.Add(this._optimizationGroupBox);
            this.Controls.Add(this._panelWarnings);
            this.Name = "ControlSoundSourceLinearray";
            this._tableLayoutPanelRiggingFilterSwitch.ResumeLayout(false);
            this._tableLayoutPanelRiggingFilterSwitch.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Events

        #region Methods Non-Public

        private void OnSettingsChanged()
        {
            var handler = SettingsChanged;
            handler?.Invoke(this, new EventArgs());
        }

        #endregion

        #endregion

        #region Fields Non-Public

        private PositionOrientationPanel _panelPositionOrientation;

        private SystemParameterPanel _panelSystemParameter;

        private TableLayoutPanel _tableLayoutPanelRiggingFilterSwitch;

        private RadioButton _radioButtonShowFilterSettings;

        private RadioButton _radioButtonShowRigging;

        private NavigationHelper _panelRigging;

        private GroupBox _panelWarnings;

        private Panel _panelFilterDefinitions;

        private GroupBox _optimizationGroupBox;

        private ToolTip _toolTip;

        #endregion
    }
}
