/*
 * Dialog for three ear heights and optional lower and upper height limits, converting between
 * internal lengths and display units through DisplayUnits. The caller calls SetHeights and sets
 * Settings before showing it, and OnFormLoad then copies the limits into the controls. OK copies
 * the three height controls into the fields behind SittingHeight, StandingHeight and CustomHeight.
 * Reading Settings writes the limit controls back into the same LimitRange object the caller
 * passed in.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BRASATRA.Focus;
using S4.GUI.WinForms.ExtendedControls;
using S4.SignalProc;

namespace LineArrayPlugin
{
	internal class ProjectSettingsForm : Form
	{
		/// <summary>
		/// Set only by OnOkClick; they stay 0 if the dialog is cancelled.
		/// </summary>
		private double sittingHeight;

		private double standingHeight;

		private double customHeight;

		private LimitRange limitRange;

		private IContainer components;

		private Label labelSitting;

		private Label labelStanding;

		private Label labelCustom;

		private Button buttonCancel;

		private Button buttonOK;

		private DividerLabel dividerLabelEarheights;

		private DividerLabel dividerLabelHeightLimits;

		private CheckBox checkBoxUpperHeightLimit;

		private NumericUpDown numericUpDownUpperHeightLimit;

		private NumericUpDown numericUpDownLowerHeightLimit;

		private CheckBox checkBoxLowerHeightLimit;

		private DividerLabel dividerLabel1;

		private NumericUpDown numericUpDownSitting;

		private NumericUpDown numericUpDownStanding;

		private NumericUpDown numericUpDownCustom;

		public double SittingHeight
		{
			get
			{
				return this.sittingHeight;
			}
		}

		public double StandingHeight
		{
			get
			{
				return this.standingHeight;
			}
		}

		public double CustomHeight
		{
			get
			{
				return this.customHeight;
			}
		}

		public LimitRange Settings
		{
			get
			{
				// Every read overwrites the caller's LimitRange with the current control values,
				// whether or not OK was pressed. With no range set, the getter returns null and
				// touches nothing.
				if (this.limitRange == null)
				{
					return this.limitRange;
				}
				this.limitRange.UpperLimit = DisplayUnits.FromDisplayLength((double)this.numericUpDownUpperHeightLimit.Value);
				this.limitRange.LowerLimit = DisplayUnits.FromDisplayLength((double)this.numericUpDownLowerHeightLimit.Value);
				this.limitRange.LowerLimitEnabled = this.checkBoxLowerHeightLimit.Checked;
				this.limitRange.UpperLimitEnabled = this.checkBoxUpperHeightLimit.Checked;
				return this.limitRange;
			}
			set
			{
				this.limitRange = value;
			}
		}

		public ProjectSettingsForm()
		{
			this.InitializeComponent();
			this.buttonCancel.Text = Strings.Cancel;
			this.buttonOK.Text = Strings.Ok;
		}

		internal void SetHeights(double sitting, double standing, double custom)
		{
			this.dividerLabelEarheights.Text = string.Format(Strings.EarHeightsHeaderFormat, DisplayUnits.LengthUnitSymbol);
			this.dividerLabelHeightLimits.Text = string.Format(Strings.HeightLimitsHeaderFormat, DisplayUnits.LengthUnitSymbol);
			// Each converted value must lie within its control's Minimum and Maximum, or the
			// NumericUpDown assignment throws ArgumentOutOfRangeException.
			this.numericUpDownSitting.Value = (decimal)DisplayUnits.ToDisplayLength(sitting);
			this.numericUpDownStanding.Value = (decimal)DisplayUnits.ToDisplayLength(standing);
			this.numericUpDownCustom.Value = (decimal)DisplayUnits.ToDisplayLength(custom);
		}

		/// <summary>
		/// Reads and writes the sitting control directly in internal units, so the getter reflects
		/// edits made before OK, unlike SittingHeight. The standing and custom variants below work
		/// the same way.
		/// </summary>
		[Obsolete("INFO (XY): For FitNesse access.")]
		internal double SittingHeightValue
		{
			get
			{
				return DisplayUnits.FromDisplayLength((double)this.numericUpDownSitting.Value);
			}
			set
			{
				NumericUpDown numericUpDown = this.numericUpDownSitting;
				numericUpDown.Value = (decimal)DisplayUnits.ToDisplayLength(value);
			}
		}

		[Obsolete("INFO (XY): For FitNesse access.")]
		internal double StandingHeightValue
		{
			get
			{
				return DisplayUnits.FromDisplayLength((double)this.numericUpDownStanding.Value);
			}
			set
			{
				NumericUpDown numericUpDown = this.numericUpDownStanding;
				numericUpDown.Value = (decimal)DisplayUnits.ToDisplayLength(value);
			}
		}

		[Obsolete("INFO (XY): For FitNesse access.")]
		internal double CustomHeightValue
		{
			get
			{
				return DisplayUnits.FromDisplayLength((double)this.numericUpDownCustom.Value);
			}
			set
			{
				NumericUpDown numericUpDown = this.numericUpDownCustom;
				numericUpDown.Value = (decimal)DisplayUnits.ToDisplayLength(value);
			}
		}

		/// <summary>
		/// Runs the OK logic without a button click, capturing the heights and setting
		/// DialogResult.
		/// </summary>
		[Obsolete("INFO (XY): For FitNesse access.")]
		internal void ClickOk()
		{
			OnOkClick(this, EventArgs.Empty);
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			this.sittingHeight = DisplayUnits.FromDisplayLength((double)this.numericUpDownSitting.Value);
			this.standingHeight = DisplayUnits.FromDisplayLength((double)this.numericUpDownStanding.Value);
			this.customHeight = DisplayUnits.FromDisplayLength((double)this.numericUpDownCustom.Value);
			// buttonOK has no DialogResult of its own, so the dialog closes only here, after the
			// heights are captured.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The limit spin boxes are editable only while their check boxes are ticked.
		/// </summary>
		private void UpdateLimitControls(object sender, EventArgs e)
		{
			this.numericUpDownLowerHeightLimit.Enabled = this.checkBoxLowerHeightLimit.Checked;
			this.numericUpDownUpperHeightLimit.Enabled = this.checkBoxUpperHeightLimit.Checked;
		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			if (this.limitRange != null)
			{
				this.checkBoxLowerHeightLimit.Checked = this.limitRange.LowerLimitEnabled;
				this.checkBoxUpperHeightLimit.Checked = this.limitRange.UpperLimitEnabled;
				this.numericUpDownLowerHeightLimit.Value = (decimal)DisplayUnits.ToDisplayLength(this.limitRange.LowerLimit);
				this.numericUpDownUpperHeightLimit.Value = (decimal)DisplayUnits.ToDisplayLength(this.limitRange.UpperLimit);
			}
			// Called directly because CheckedChanged does not fire when a check box stays
			// unchecked, as happens with no range or with both limits disabled.
			UpdateLimitControls(this, new EventArgs());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// ControlBox is off, so the dialog closes only through OK, Cancel or the Escape key that
		/// CancelButton maps to Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ProjectSettingsForm));
			this.labelSitting = new Label();
			this.labelStanding = new Label();
			this.labelCustom = new Label();
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.dividerLabelEarheights = new DividerLabel();
			this.dividerLabelHeightLimits = new DividerLabel();
			this.checkBoxUpperHeightLimit = new CheckBox();
			this.numericUpDownUpperHeightLimit = new NumericUpDown();
			this.numericUpDownLowerHeightLimit = new NumericUpDown();
			this.checkBoxLowerHeightLimit = new CheckBox();
			this.dividerLabel1 = new DividerLabel();
			this.numericUpDownSitting = new NumericUpDown();
			this.numericUpDownStanding = new NumericUpDown();
			this.numericUpDownCustom = new NumericUpDown();
			((ISupportInitialize)this.numericUpDownUpperHeightLimit).BeginInit();
			((ISupportInitialize)this.numericUpDownLowerHeightLimit).BeginInit();
			((ISupportInitialize)this.numericUpDownSitting).BeginInit();
			((ISupportInitialize)this.numericUpDownStanding).BeginInit();
			((ISupportInitialize)this.numericUpDownCustom).BeginInit();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.labelSitting, "labelSitting");
			this.labelSitting.Name = "labelSitting";
			componentResourceManager.ApplyResources(this.labelStanding, "labelStanding");
			this.labelStanding.Name = "labelStanding";
			componentResourceManager.ApplyResources(this.labelCustom, "labelCustom");
			this.labelCustom.Name = "labelCustom";
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += OnOkClick;
			componentResourceManager.ApplyResources(this.dividerLabelEarheights, "dividerLabelEarheights");
			this.dividerLabelEarheights.IsVertical = false;
			this.dividerLabelEarheights.LineOffset = 0;
			this.dividerLabelEarheights.LineStyle = Border3DStyle.Etched;
			this.dividerLabelEarheights.Name = "dividerLabelEarheights";
			componentResourceManager.ApplyResources(this.dividerLabelHeightLimits, "dividerLabelHeightLimits");
			this.dividerLabelHeightLimits.IsVertical = false;
			this.dividerLabelHeightLimits.LineOffset = 0;
			this.dividerLabelHeightLimits.LineStyle = Border3DStyle.Etched;
			this.dividerLabelHeightLimits.Name = "dividerLabelHeightLimits";
			componentResourceManager.ApplyResources(this.checkBoxUpperHeightLimit, "checkBoxUpperHeightLimit");
			this.checkBoxUpperHeightLimit.Name = "checkBoxUpperHeightLimit";
			this.checkBoxUpperHeightLimit.UseVisualStyleBackColor = true;
			this.checkBoxUpperHeightLimit.CheckedChanged += UpdateLimitControls;
			this.numericUpDownUpperHeightLimit.DecimalPlaces = 2;
			componentResourceManager.ApplyResources(this.numericUpDownUpperHeightLimit, "numericUpDownUpperHeightLimit");
			this.numericUpDownUpperHeightLimit.Name = "numericUpDownUpperHeightLimit";
			this.numericUpDownLowerHeightLimit.DecimalPlaces = 2;
			componentResourceManager.ApplyResources(this.numericUpDownLowerHeightLimit, "numericUpDownLowerHeightLimit");
			this.numericUpDownLowerHeightLimit.Name = "numericUpDownLowerHeightLimit";
			componentResourceManager.ApplyResources(this.checkBoxLowerHeightLimit, "checkBoxLowerHeightLimit");
			this.checkBoxLowerHeightLimit.Name = "checkBoxLowerHeightLimit";
			this.checkBoxLowerHeightLimit.UseVisualStyleBackColor = true;
			this.checkBoxLowerHeightLimit.CheckedChanged += UpdateLimitControls;
			componentResourceManager.ApplyResources(this.dividerLabel1, "dividerLabel1");
			this.dividerLabel1.IsVertical = false;
			this.dividerLabel1.LineOffset = 0;
			this.dividerLabel1.LineStyle = Border3DStyle.Etched;
			this.dividerLabel1.Name = "dividerLabel1";
			this.numericUpDownSitting.DecimalPlaces = 2;
			this.numericUpDownSitting.Increment = new decimal(new int[4]
			{
				1,
				0,
				0,
				65536
			});
			componentResourceManager.ApplyResources(this.numericUpDownSitting, "numericUpDownSitting");
			this.numericUpDownSitting.Name = "numericUpDownSitting";
			this.numericUpDownStanding.DecimalPlaces = 2;
			this.numericUpDownStanding.Increment = new decimal(new int[4]
			{
				1,
				0,
				0,
				65536
			});
			componentResourceManager.ApplyResources(this.numericUpDownStanding, "numericUpDownStanding");
			this.numericUpDownStanding.Name = "numericUpDownStanding";
			this.numericUpDownCustom.DecimalPlaces = 2;
			this.numericUpDownCustom.Increment = new decimal(new int[4]
			{
				1,
				0,
				0,
				65536
			});
			componentResourceManager.ApplyResources(this.numericUpDownCustom, "numericUpDownCustom");
			this.numericUpDownCustom.Name = "numericUpDownCustom";
			base.AcceptButton = this.buttonOK;
			base.AutoScaleMode = AutoScaleMode.None;
			base.CancelButton = this.buttonCancel;
			componentResourceManager.ApplyResources(this, "$this");
			base.ControlBox = false;
			base.Controls.Add(this.numericUpDownCustom);
			base.Controls.Add(this.numericUpDownStanding);
			base.Controls.Add(this.numericUpDownSitting);
			base.Controls.Add(this.dividerLabel1);
			base.Controls.Add(this.checkBoxLowerHeightLimit);
			base.Controls.Add(this.numericUpDownLowerHeightLimit);
			base.Controls.Add(this.numericUpDownUpperHeightLimit);
			base.Controls.Add(this.checkBoxUpperHeightLimit);
			base.Controls.Add(this.dividerLabelHeightLimits);
			base.Controls.Add(this.dividerLabelEarheights);
			base.Controls.Add(this.buttonOK);
			base.Controls.Add(this.buttonCancel);
			base.Controls.Add(this.labelCustom);
			base.Controls.Add(this.labelStanding);
			base.Controls.Add(this.labelSitting);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "FormProjectSettings";
			base.Load += OnFormLoad;
			((ISupportInitialize)this.numericUpDownUpperHeightLimit).EndInit();
			((ISupportInitialize)this.numericUpDownLowerHeightLimit).EndInit();
			((ISupportInitialize)this.numericUpDownSitting).EndInit();
			((ISupportInitialize)this.numericUpDownStanding).EndInit();
			((ISupportInitialize)this.numericUpDownCustom).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
