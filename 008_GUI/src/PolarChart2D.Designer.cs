using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

public partial class PolarChart2D
{
	/// <summary> 
	/// Erforderliche Designervariable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;
	/// <summary> 
	/// Verwendete Ressourcen bereinigen.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		// Only the designer container is disposed here. Fonts assigned to the chart are left to
		// their owner.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	#region Vom Komponenten-Designer generierter Code
	/// <summary> 
	/// Erforderliche Methode für die Designerunterstützung.
	/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
	/// </summary>
	private void InitializeComponent()
	{
		this.SuspendLayout();
		// 
		// PolarChart2D
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.MinimumSize = new System.Drawing.Size(100, 100);
		this.Name = "PolarChart2D";
		this.Size = new System.Drawing.Size(100, 100);
		this.ResumeLayout(false);

	}
	#endregion
}
