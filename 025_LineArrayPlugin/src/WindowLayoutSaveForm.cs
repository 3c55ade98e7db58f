/*
 * Dialog that asks for a window layout name; SetLayout or SetLayoutWithSlot must run before it is
 * shown. For an existing layout, OK asks whether to overwrite it, and EnteredName is set only when
 * saving goes ahead. LayoutSlot hands the given slot back to the caller.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BRASATRA.Focus;

namespace LineArrayPlugin
{
	internal class WindowLayoutSaveForm : Form
	{
		private string existingName;

		private bool isExistingLayout;

		private string enteredName;

		private int layoutSlot;

		private IContainer components;

		private Label label1;

		private TextBox textBoxName;

		private Button buttonOK;

		private Button buttonCancel;

		private Panel panelOKButton;

		public string EnteredName
		{
			get
			{
				return this.enteredName;
			}
			private set
			{
				this.enteredName = value;
			}
		}

		public int LayoutSlot
		{
			get
			{
				return this.layoutSlot;
			}
			private set
			{
				this.layoutSlot = value;
			}
		}

		public WindowLayoutSaveForm()
		{
			this.InitializeComponent();
			this.buttonCancel.Text = Strings.Cancel;
			this.buttonOK.Text = Strings.Ok;
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			MessageBox messageBox = ServiceLocator.Current().Resolve<MessageBox>();
			messageBox.Message = string.Format(Strings.OverwriteLayoutQuestionFormat, this.existingName);
			messageBox.Buttons = MessageButtons.YesNo;
			// The question is shown only for an existing layout. Answering No closes the dialog
			// with Cancel and leaves EnteredName unchanged.
			if (!this.isExistingLayout || messageBox.Show() == DialogOutcome.Yes)
			{
				this.EnteredName = this.textBoxName.Text;
				base.DialogResult = DialogResult.OK;
			}
			else
			{
				base.DialogResult = DialogResult.Cancel;
			}
		}

		internal void SetLayout(string layoutKey, string layoutName)
		{
			// The layout counts as existing only when both key and name are non-empty. Otherwise
			// the box is prefilled with a default name, and OK will not ask about overwriting.
			if (!(layoutKey == "") && !(layoutName == ""))
			{
				this.existingName = layoutName;
				this.isExistingLayout = true;
				this.textBoxName.Text = layoutName;
			}
			else
			{
				this.existingName = "";
				this.isExistingLayout = false;
				this.textBoxName.Text = "Window Layout";
			}
		}

		internal void SetLayoutWithSlot(string layoutKey, string layoutName, int slot)
		{
			this.LayoutSlot = slot;
			SetLayout(layoutKey, layoutName);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(WindowLayoutSaveForm));
			this.label1 = new Label();
			this.textBoxName = new TextBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.panelOKButton = new Panel();
			this.panelOKButton.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			componentResourceManager.ApplyResources(this.textBoxName, "textBoxName");
			this.textBoxName.Name = "textBoxName";
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += OnOkClick;
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.panelOKButton.Controls.Add(this.buttonCancel);
			this.panelOKButton.Controls.Add(this.buttonOK);
			componentResourceManager.ApplyResources(this.panelOKButton, "panelOKButton");
			this.panelOKButton.Name = "panelOKButton";
			base.AcceptButton = this.buttonOK;
			base.AutoScaleMode = AutoScaleMode.None;
			base.CancelButton = this.buttonCancel;
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.panelOKButton);
			base.Controls.Add(this.textBoxName);
			base.Controls.Add(this.label1);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "FormSaveWindowLayout";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.SizeGripStyle = SizeGripStyle.Hide;
			this.panelOKButton.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
