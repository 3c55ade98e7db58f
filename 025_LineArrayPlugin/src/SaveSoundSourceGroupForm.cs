/*
 * A small fixed-border dialog that asks for a name. The text box content is read and written
 * through EnteredName, and the OK and Cancel buttons, also bound to Enter and Escape, set the
 * form's DialogResult accordingly.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BRASATRA.Focus;

namespace LineArrayPlugin
{
	/// <summary>
	/// Dialog used to get a name from the user when saving a SoundSource group in a room.
	/// </summary>
	internal class SaveSoundSourceGroupForm : Form
	{
		System.ComponentModel.IContainer components;
		private Label label1;
		private TextBox textBoxName;
		private Button buttonOK;
		private Button buttonCancel;
		private Panel panelOKButton;

		/// <summary>
		/// The name entered in the dialog's edit text.
		/// </summary>
		public string EnteredName
		{
			get { return textBoxName.Text; }
			set { textBoxName.Text = value; }
		}

		/// <summary>
		/// Ctor of SaveSoundSourceGroupForm.
		/// </summary>
		public SaveSoundSourceGroupForm() 
		{
		    new FormStatePersister(this);
			InitializeComponent();
			// Captions are set after InitializeComponent because the buttons exist only once it
			// has run, and they replace any text applied from resources.
			buttonOK.Text = Strings.OK;
			buttonCancel.Text = Strings.Cancel;
		}

		/// <summary>
		/// Release the unmanaged resources used and optionally release
		/// the managed resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveSoundSourceGroupForm));
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelOKButton = new System.Windows.Forms.Panel();
            this.panelOKButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // panelOKButton
            // 
            this.panelOKButton.Controls.Add(this.buttonCancel);
            this.panelOKButton.Controls.Add(this.buttonOK);
            resources.ApplyResources(this.panelOKButton, "panelOKButton");
            this.panelOKButton.Name = "panelOKButton";
            // 
            // FormSaveSoundSourceGroup
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panelOKButton);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSaveSoundSourceGroup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.panelOKButton.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion	    	
	}
}
