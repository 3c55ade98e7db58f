/*
 * A WinForms panel that edits one workspace's label and selected DSP mode and keeps both in step
 * with it. SetModel swaps the bound workspace, detaching from the old one's Updated2 event before
 * attaching to the new one; a null model clears the fields. The text box pushes its text on
 * validation or Enter, and the drop-down writes the chosen mode back, each followed by an Update
 * call marked as coming from the GUI. When the workspace raises Updated2, the label and the
 * drop-down entries are refreshed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    // A control to assign properties to a given array configuration frame.
    internal class SystemParameterPanel : UserControl
    {
        public SystemParameterPanel()
        {
            InitializeComponent();
            SetupEvents();
        }

        public IToolWorkspace Model
        {
            get
            {
                return frame;
            }
        }

        /// <summary>
        /// The getter reads frame.Label and so throws when no model is set. The setter goes through
        /// UpdateSourceLabel, which ignores a missing model or unchanged text.
        /// </summary>
        [Obsolete("Fitnesse test runner access.")]
        public string SourceLabel
        {
            get
            {
                return frame.Label;
            }

            set
            {
                UpdateSourceLabel(value);
            }
        }

        public void SetModel(IToolWorkspace frame)
        {
            // Rebinding the same workspace returns early, so its Updated2 handler is never
            // attached twice.
            if (this.frame == frame)
            {
                return;
            }

            // This must run before the field is replaced, because the unsubscribe reads the
            // current frame field.
            UnsubscribeFromFrameEvents();

            this.frame = frame;

            if (this.frame == null)
            {
                _textBoxSourceLabel.Text = string.Empty;
                _comboBoxFrame.Items.Clear();
                return;
            }

            UpdateUiFields();
            RebuildComboBoxFrame();
            SubscribeToFrameEvents();
        }

        private void UpdateUiFields()
        {
            _textBoxSourceLabel.Text = frame.Label;
        }

        private void RebuildComboBoxFrame()
        {
            // BeginUpdate and EndUpdate suppress redrawing while the list is cleared, refilled and
            // reselected.
            _comboBoxFrame.BeginUpdate();

            DeleteComboBoxFrameItems();
            UpdateComboBoxFrameSelection();

            _comboBoxFrame.EndUpdate();
        }

        /// <summary>
        /// Clears the list and then refills it from the workspace, so afterwards it holds exactly
        /// one entry per available mode.
        /// </summary>
        private void DeleteComboBoxFrameItems()
        {
            _comboBoxFrame.Items.Clear();
            FillComboBoxFrame();
        }

        /// <summary>
        /// Unlike RebuildComboBoxFrame, this refills without clearing first, so unchanged entries
        /// stay as they are.
        /// </summary>
        private void UpdateComboBoxFrameText()
        {
            FillComboBoxFrame();
            UpdateComboBoxFrameSelection();
        }

        private void UpdateComboBoxFrameSelection()
        {
            // Entries are matched on PaDspModeId against the selected mode's Label. If none
            // matches, the current selection is left unchanged.
            foreach (ItemEntry item in _comboBoxFrame.Items)
            {
                if (item.PaDspModeId == frame.Selection.SelectedDspMode.Label)
                {
                    _comboBoxFrame.SelectedItem = item;
                    return;
                }
            }
        }

        private void FillComboBoxFrame()
        {
            // The order matters: overlapping slots are updated first, then missing ones are
            // appended, then surplus ones are cut. For example, 3 entries and 5 modes gives 3
            // compared and 2 appended, while 5 entries and 3 modes gives 3 compared and 2 removed.
            var dspModeTypes = GetDspModeTypes();
            UpdateDspModeTypeNames(dspModeTypes);
            AppendMissingDspModeTypes(dspModeTypes);
            RemoveSuperfluousDspModeTypes(dspModeTypes);
        }

        private void UpdateDspModeTypeNames(List<ItemEntry> dspModeTypes)
        {
            for (int i = 0; i < System.Math.Min(dspModeTypes.Count(), _comboBoxFrame.Items.Count); i++)
            {
                var oldItem = _comboBoxFrame.Items[i] as ItemEntry;
                var newItem = dspModeTypes[i];
                // An entry is replaced only when its id or name differs, so identical entries keep
                // their object.
                if (oldItem.PaDspModeId != newItem.PaDspModeId || oldItem.PaDspModeName != newItem.PaDspModeName)
                {
                    _comboBoxFrame.Items[i] = dspModeTypes[i];
                }
            }
        }

        private void AppendMissingDspModeTypes(List<ItemEntry> dspModeTypes)
        {
            if (_comboBoxFrame.Items.Count < dspModeTypes.Count())
            {
                _comboBoxFrame.Items.AddRange(dspModeTypes
                    .Skip(_comboBoxFrame.Items.Count)
                    .Select((dspType) => (object) dspType)
                    .ToArray());
            }
        }

        private void RemoveSuperfluousDspModeTypes(List<ItemEntry> dspModeTypes)
        {
            // Each pass removes the last entry. For example, 5 entries and 3 modes means i runs 5
            // then 4, which makes two removals.
            for (int i = (_comboBoxFrame.Items.Count); i > (dspModeTypes.Count()); i--)
            {
                _comboBoxFrame.Items.RemoveAt(_comboBoxFrame.Items.Count - 1);
            }
        }

        private void SubscribeToFrameEvents()
        {
            frame.Updated2 += FrameChangedHandler;
        }

        private void UnsubscribeFromFrameEvents()
        {
            if (frame == null)
            {
                return;
            }

            frame.Updated2 -= FrameChangedHandler;
        }

        private void FrameChangedHandler(object sender, ChangeEventArgs e)
        {
            UpdateUiFields();
            UpdateComboBoxFrameText();
        }

        private void SetupEvents()
        {
            // Binds UpdateSourceLabel to both validation and the Enter key of the label box.
            TextBoxSourceLabel(_textBoxSourceLabel, UpdateSourceLabel);
        }

        private static void TextBoxSourceLabel(TextBox textBoxSourceLabel, Action<string> setUiToModel)
        {
            ReportFactoryBase.BindingHelper.BindOnValidating(textBoxSourceLabel, setUiToModel);
            ReportFactoryBase.BindingHelper.BindOnEnter(textBoxSourceLabel, setUiToModel);
        }

        private void _comboBoxFrame_SelectedIndexChanged(object sender, EventArgs e)
        {
            // avoid endless loop
            var selected = GetSelectedDspMode();
            // This also returns when UpdateComboBoxFrameSelection has just set the selection from
            // the model, since the picked mode is then already the model's.
            if (frame.Selection.SelectedDspMode == selected)
            {
                return;
            }

            frame.Selection.SelectedDspMode = selected;
            updateGUI(frame, ChangeFlags.Text);
        }

        private ILayoutShape GetSelectedDspMode()
        {
            // Requires an ItemEntry to be selected and a mode with that label to exist; otherwise
            // this throws.
            return GetAvailableDspModeTypes().First(componentIdentity => componentIdentity.Label == (_comboBoxFrame.SelectedItem as ItemEntry).PaDspModeId);
        }

        private void UpdateSourceLabel(string text)
        {
            // Without a model, or when the text is unchanged, nothing is written and no Update is
            // sent, so repeated validation and Enter events are harmless.
            if (frame == null || frame.Label == text)
            {
                return;
            }

            frame.Label = text;
            updateGUI(this, ChangeFlags.Style);
        }

        // Notify to model that something has changed from GUI.
        private void updateGUI(object sender, ChangeFlags action)
        {
            frame.Update(sender, action, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        private List<ItemEntry> GetDspModeTypes()
        {
            // One entry is built from each mode's Label and Tooltip, in the order the tool lists
            // them.
            return GetAvailableDspModeTypes().Select((shape) => new ItemEntry(shape.Label, shape.Tooltip)).ToList();
        }

        private List<ILayoutShape> GetAvailableDspModeTypes()
        {
            return frame.Tool.PotentialDspModeComponents;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemParameterPanel));
            this._groupBoxParameters = new System.Windows.Forms.GroupBox();
            this._labelSourceLabel = new System.Windows.Forms.Label();
            this._textBoxSourceLabel = new System.Windows.Forms.TextBox();
            this._comboBoxFrame = new System.Windows.Forms.ComboBox();
            this._labelSetup = new System.Windows.Forms.Label();
            this._groupBoxParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // _groupBoxParameters
            // 
            this._groupBoxParameters.Controls.Add(this._labelSourceLabel);
            this._groupBoxParameters.Controls.Add(this._textBoxSourceLabel);
            this._groupBoxParameters.Controls.Add(this._comboBoxFrame);
            this._groupBoxParameters.Controls.Add(this._labelSetup);
            resources.ApplyResources(this._groupBoxParameters, "_groupBoxParameters");
            this._groupBoxParameters.Name = "_groupBoxParameters";
            this._groupBoxParameters.TabStop = false;
            // 
            // _labelSourceLabel
            // 
            resources.ApplyResources(this._labelSourceLabel, "_labelSourceLabel");
            this._labelSourceLabel.Name = "_labelSourceLabel";
            // 
            // _textBoxSourceLabel
            // 
            resources.ApplyResources(this._textBoxSourceLabel, "_textBoxSourceLabel");
            this._textBoxSourceLabel.Name = "_textBoxSourceLabel";
            // 
            // _comboBoxFrame
            // 
            resources.ApplyResources(this._comboBoxFrame, "_comboBoxFrame");
            this._comboBoxFrame.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxFrame.FormattingEnabled = true;
            this._comboBoxFrame.Name = "_comboBoxFrame";
            this._comboBoxFrame.SelectedIndexChanged += new System.EventHandler(this._comboBoxFrame_SelectedIndexChanged);
            // 
            // _labelSetup
            // 
            resources.ApplyResources(this._labelSetup, "_labelSetup");
            this._labelSetup.Name = "_labelSetup";
            // 
            // SystemParameterPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupBoxParameters);
            this.Name = "SystemParameterPanel";
            this._groupBoxParameters.ResumeLayout(false);
            this._groupBoxParameters.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The workspace currently bound by SetModel, or null when none is bound.
        /// </summary>
        private IToolWorkspace frame;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox _groupBoxParameters;
        private System.Windows.Forms.Label _labelSourceLabel;
        private System.Windows.Forms.TextBox _textBoxSourceLabel;
        private System.Windows.Forms.ComboBox _comboBoxFrame;
        private System.Windows.Forms.Label _labelSetup;


    }
}
