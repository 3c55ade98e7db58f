/*
 * Dialog that shows a DocumentSettings profile's noise bands in a two-column grid of frequency and
 * level, and writes each edited level straight back into that profile. Setting Profile checks the
 * radio button that matches its Bandwidth and builds the grid. Choosing another bandwidth stores
 * it on the profile and rebuilds the grid. Import reloads the profile from a file and then
 * rebuilds the grid. The updating flag is raised around changes the form makes itself, so the
 * radio-button events they fire do not write back. Profile must be set before the radio buttons,
 * import or grid are used, since each of them reads it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BRASATRA.Focus;
using SourceGrid;

namespace LineArrayPlugin
{
	internal class NoiseLevelEditForm : Form
	{
		/// <summary>
		/// Controller attached to every level cell. When an edit ends it takes the NoiseBand that
		/// RefreshGrid stored in the cell's Tag, converts the value to double and calls SetLevel
		/// with that band's frequency, so the profile changes before the dialog closes.
		/// </summary>
		private class NoiseLevelEditController : SourceGrid.Cells.Controllers.ControllerBase
		{
			private readonly DocumentSettings profile;

			public NoiseLevelEditController(DocumentSettings profile)
			{
				this.profile = profile;
			}

			public override void OnEditEnded(CellContext sender, EventArgs e)
			{
				NoiseBand band = (NoiseBand)((SourceGrid.Cells.Cell)sender.Cell).Tag;
				double level = Convert.ToDouble(sender.Value);
				this.profile.SetLevel(band.Frequency, level);
				base.OnEditEnded(sender, e);
			}
		}

		/// <summary>
		/// One instance is shared by every data cell that RefreshGrid creates, and it paints each
		/// row with one of two solid backgrounds according to row parity.
		/// </summary>
		private class AlternatingRowView : SourceGrid.Cells.Views.Cell
		{
			private DevAge.Drawing.VisualElements.IVisualElement oddRowBackground;

			private DevAge.Drawing.VisualElements.IVisualElement evenRowBackground;

			private DevAge.Drawing.VisualElements.IVisualElement OddRowBackground
			{
				get
				{
					return this.oddRowBackground;
				}
				set
				{
					this.oddRowBackground = value;
				}
			}

			private DevAge.Drawing.VisualElements.IVisualElement EvenRowBackground
			{
				get
				{
					return this.evenRowBackground;
				}
				set
				{
					this.evenRowBackground = value;
				}
			}

			public AlternatingRowView(System.Drawing.Color oddColor, System.Drawing.Color evenColor)
			{
				this.OddRowBackground = new DevAge.Drawing.VisualElements.BackgroundSolid(oddColor);
				this.EvenRowBackground = new DevAge.Drawing.VisualElements.BackgroundSolid(evenColor);
			}

			protected override void PrepareView(CellContext context)
			{
				base.PrepareView(context);
				// IEEERemainder(row, 2) is 0 for even rows and 1 or -1 for odd ones, so its
				// absolute value decides. Row 3 gives -1 and takes the odd background; row 4 gives
				// 0 and takes the even one. With RefreshGrid's colors, rows 1 and 3 are white and
				// rows 2 and 4 lemon chiffon.
				base.Background = ((!(Math.Abs(Math.IEEERemainder(context.Position.Row, 2.0)) <= double.Epsilon)) ? this.OddRowBackground : this.EvenRowBackground);
			}
		}

		private readonly SourceGrid.Cells.Editors.NumericUpDown levelEditor;

		private DocumentSettings profile;

		/// <summary>
		/// True while the form itself sets the radio buttons or rebuilds the grid; the bandwidth
		/// handlers do nothing while it is set.
		/// </summary>
		private bool updating;

		private IContainer components;

		private Panel panel1;

		private Button buttonImport;

		private Button buttonExport;

		private Button buttonOK;

		private Button buttonCancel;

		private OpenFileDialog openFileDialogNoiseLevel;

		private SaveFileDialog saveFileDialogNoiseLevel;

		private GroupBox groupBoxBandwidth;

		private RadioButton radioButtonThirds;

		private RadioButton radioButtonOktaves;

		private RadioButton radioButtonBroadband;

		private Grid grid;

		public DocumentSettings Profile
		{
			get
			{
				return this.profile;
			}
			set
			{
				// Raised before the radio buttons change, because checking one fires
				// CheckedChanged handlers that would otherwise store the bandwidth again and
				// rebuild the grid a second time. A Bandwidth with no matching case leaves the
				// current selection as it is.
				this.updating = true;
				this.profile = value;
				switch (value.Bandwidth)
				{
				case Orientation2.Vertical:
					this.radioButtonOktaves.Checked = true;
					break;
				case Orientation2.ThirdOctave:
					this.radioButtonThirds.Checked = true;
					break;
				case Orientation2.Broadband:
					this.radioButtonBroadband.Checked = true;
					break;
				}
				RefreshGrid();
				this.updating = false;
			}
		}

		public NoiseLevelEditForm()
		{
			new FormStatePersister(this);
			InitializeComponent();
			this.buttonOK.Text = Strings.Ok;
			// One editor serves all level cells. It is bounded by -200 and 150 with steps of 0.1
			// and shows one decimal place. Levels are edited as decimal and become double in
			// NoiseLevelEditController.
			levelEditor = new SourceGrid.Cells.Editors.NumericUpDown(typeof(decimal), 150m, -200m, 0.1m);
			levelEditor.TypeConverter = new DevAge.ComponentModel.Converter.NumberTypeConverter(typeof(decimal), "0.0");
			levelEditor.AllowStringConversion = true;
			levelEditor.Control.DecimalPlaces = 1;
			levelEditor.Control.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
		}

		/// <summary>
		/// Redim to one row drops all earlier band rows and keeps only the header. One row is then
		/// inserted per band in profile.Bands order, so three bands give rows 1 to 3, and an empty
		/// list leaves only the header. Frequency cells cannot be selected, and each level cell
		/// carries its band in Tag for the controller.
		/// </summary>
		private void RefreshGrid()
		{
			this.grid.Redim(1, 2);
			this.grid.Columns[0].Width = 100;
			this.grid.Columns[1].Width = 200;
			this.grid.FixedRows = 1;
			this.grid[0, 0] = new SourceGrid.Cells.ColumnHeader(Strings.FrequencyHeader);
			this.grid[0, 1] = new SourceGrid.Cells.ColumnHeader(Strings.LevelHeader);
			int row = 1;
			AlternatingRowView view = new AlternatingRowView(System.Drawing.Color.White, System.Drawing.Color.LemonChiffon)
			{
				TextAlignment = DevAge.Drawing.ContentAlignment.MiddleRight
			};
			foreach (NoiseBand item in this.profile.Bands)
			{
				this.grid.Rows.Insert(row);
				SourceGrid.Cells.Cell cell = new SourceGrid.Cells.Cell(item.Frequency, typeof(string));
				cell.View = view;
				SourceGrid.Cells.Cell cell2 = cell;
				cell2.AddController(new SourceGrid.Cells.Controllers.Unselectable());
				this.grid[row, 0] = cell2;
				SourceGrid.Cells.Cell cell3 = new SourceGrid.Cells.Cell(Convert.ToDecimal(item.Level), levelEditor);
				cell3.Tag = item;
				cell3.View = view;
				SourceGrid.Cells.Cell cell4 = cell3;
				cell4.AddController(new NoiseLevelEditController(this.profile));
				this.grid[row, 1] = cell4;
				row++;
			}
		}

		/// <summary>
		/// A cancelled file dialog does nothing. If Import throws, the grid is not rebuilt and the
		/// error is shown instead of propagating.
		/// </summary>
		private void OnImportClick(object sender, EventArgs e)
		{
			if (this.openFileDialogNoiseLevel.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			try
			{
				this.profile.Import(this.openFileDialogNoiseLevel.FileName);
				this.updating = true;
				RefreshGrid();
				this.updating = false;
			}
			catch (NoiseFileLoadException ex)
			{
				// Load and save failures show their Details through their own format strings; any
				// other exception shows its Message, all under the import caption.
				ShowMessage(Strings.ImportFailed + Environment.NewLine + Environment.NewLine + string.Format(Strings.LoadErrorFormat, ex.Details), Strings.ImportCaption, MessageIcon.Error);
			}
			catch (NoiseFileSaveException ex2)
			{
				ShowMessage(Strings.ImportFailed + Environment.NewLine + Environment.NewLine + string.Format(Strings.SaveErrorFormat, ex2.Details), Strings.ImportCaption, MessageIcon.Error);
			}
			catch (Exception ex3)
			{
				ShowMessage(Strings.ImportFailed + Environment.NewLine + Environment.NewLine + ex3.Message, Strings.ImportCaption, MessageIcon.Error);
			}
		}

		/// <summary>
		/// Resolves a new MessageBox from ServiceLocator for each message.
		/// </summary>
		private void ShowMessage(string message, string caption, MessageIcon icon)
		{
			MessageBox messageBox = CreateMessageBox();
			messageBox.Text = message;
			messageBox.Caption = caption;
			messageBox.Icon = icon;
			messageBox.Show();
		}

		private MessageBox CreateMessageBox()
		{
			return ServiceLocator.Current().Resolve<MessageBox>();
		}

		/// <summary>
		/// Each bandwidth handler stores its value on the profile and rebuilds the grid, so the
		/// rows follow profile.Bands after the change.
		/// </summary>
		private void OnOctavesChecked(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.profile.Bandwidth = Orientation2.Vertical;
				RefreshGrid();
			}
		}

		private void OnThirdsChecked(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.profile.Bandwidth = Orientation2.ThirdOctave;
				RefreshGrid();
			}
		}

		private void OnBroadbandChecked(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.profile.Bandwidth = Orientation2.Broadband;
				RefreshGrid();
			}
		}

		/// <summary>
		/// A cancelled dialog does nothing; export failures are shown under the error caption
		/// instead of propagating.
		/// </summary>
		private void OnExportClick(object sender, EventArgs e)
		{
			if (this.saveFileDialogNoiseLevel.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					this.profile.Export(this.saveFileDialogNoiseLevel.FileName);
				}
				catch (NoiseFileSaveException ex)
				{
					ShowMessage(string.Format(Strings.SaveErrorFormat, ex.Details), Strings.ErrorCaption, MessageIcon.Error);
				}
				catch (Exception ex2)
				{
					ShowMessage(ex2.Message, Strings.ErrorCaption, MessageIcon.Error);
				}
			}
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
		/// radioButtonThirds is checked before its CheckedChanged handler is attached, so no
		/// handler runs during construction while profile is still null. OK commits nothing itself,
		/// since level edits are already in the profile.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(NoiseLevelEditForm));
			this.panel1 = new Panel();
			this.groupBoxBandwidth = new GroupBox();
			this.radioButtonThirds = new RadioButton();
			this.radioButtonOktaves = new RadioButton();
			this.radioButtonBroadband = new RadioButton();
			this.grid = new Grid();
			this.buttonImport = new Button();
			this.buttonExport = new Button();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.openFileDialogNoiseLevel = new OpenFileDialog();
			this.saveFileDialogNoiseLevel = new SaveFileDialog();
			this.panel1.SuspendLayout();
			this.groupBoxBandwidth.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.groupBoxBandwidth);
			this.panel1.Controls.Add(this.grid);
			this.panel1.Name = "panel1";
			this.groupBoxBandwidth.Controls.Add(this.radioButtonThirds);
			this.groupBoxBandwidth.Controls.Add(this.radioButtonOktaves);
			this.groupBoxBandwidth.Controls.Add(this.radioButtonBroadband);
			componentResourceManager.ApplyResources(this.groupBoxBandwidth, "groupBoxBandwidth");
			this.groupBoxBandwidth.Name = "groupBoxBandwidth";
			this.groupBoxBandwidth.TabStop = false;
			componentResourceManager.ApplyResources(this.radioButtonThirds, "radioButtonThirds");
			this.radioButtonThirds.Checked = true;
			this.radioButtonThirds.Name = "radioButtonThirds";
			this.radioButtonThirds.TabStop = true;
			this.radioButtonThirds.UseVisualStyleBackColor = true;
			this.radioButtonThirds.CheckedChanged += OnThirdsChecked;
			componentResourceManager.ApplyResources(this.radioButtonOktaves, "radioButtonOktaves");
			this.radioButtonOktaves.Name = "radioButtonOktaves";
			this.radioButtonOktaves.UseVisualStyleBackColor = true;
			this.radioButtonOktaves.CheckedChanged += OnOctavesChecked;
			componentResourceManager.ApplyResources(this.radioButtonBroadband, "radioButtonBroadband");
			this.radioButtonBroadband.Name = "radioButtonBroadband";
			this.radioButtonBroadband.UseVisualStyleBackColor = true;
			this.radioButtonBroadband.CheckedChanged += OnBroadbandChecked;
			componentResourceManager.ApplyResources(this.grid, "_grid");
			this.grid.EnableSort = true;
			this.grid.Name = "_grid";
			this.grid.OptimizeMode = CellOptimizeMode.ForRows;
			this.grid.SelectionMode = GridSelectionMode.Row;
			this.grid.TabStop = true;
			this.grid.ToolTipText = "";
			componentResourceManager.ApplyResources(this.buttonImport, "buttonImport");
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.UseVisualStyleBackColor = true;
			this.buttonImport.Click += OnImportClick;
			componentResourceManager.ApplyResources(this.buttonExport, "buttonExport");
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.UseVisualStyleBackColor = true;
			this.buttonExport.Click += OnExportClick;
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.openFileDialogNoiseLevel.DefaultExt = "exn";
			componentResourceManager.ApplyResources(this.openFileDialogNoiseLevel, "openFileDialogNoiseLevel");
			this.saveFileDialogNoiseLevel.DefaultExt = "exn";
			componentResourceManager.ApplyResources(this.saveFileDialogNoiseLevel, "saveFileDialogNoiseLevel");
			base.AcceptButton = this.buttonOK;
			base.AutoScaleMode = AutoScaleMode.None;
			base.CancelButton = this.buttonCancel;
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.buttonCancel);
			base.Controls.Add(this.buttonOK);
			base.Controls.Add(this.buttonExport);
			base.Controls.Add(this.buttonImport);
			base.Controls.Add(this.panel1);
			base.MinimizeBox = false;
			base.Name = "FormEditNoiseLevel";
			base.ShowIcon = false;
			this.panel1.ResumeLayout(false);
			this.groupBoxBandwidth.ResumeLayout(false);
			this.groupBoxBandwidth.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
