/*
 * Extends the designer's color drop-down with an alpha slider. ColorPicker builds the framework's
 * non-public ColorUI control through reflection and docks a panel on its right holding a vertical
 * 0 to 255 track bar and a value label. It calls ColorUI's Start, End and Value members through
 * reflection. EditValue lazily creates one picker, primes it with the current color, shows it
 * until the drop-down closes, and returns the picked color with the slider's alpha. PaintValue
 * backs translucent swatches with white, gray and black bands.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;

public class ColorValueEditor : ColorEditor
{
	private ColorPicker picker;
	public ColorValueEditor() : base()
	{
	}
	
	public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
	{
		if( provider != null )
		{
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ) );
		
			// Without the drop-down service nothing can be shown, so the value is returned
			// unchanged.
			if( editorService == null )
				return value;
		
			if( picker == null )
				picker = new ColorPicker(this);
		
			picker.Start( editorService, value );
			editorService.DropDownControl( picker.EditorControl );
		
			// DropDownControl returns only after the drop-down closes; an empty color means
			// nothing was picked, so the incoming value is kept.
			if( picker.Value != null && (Color)picker.Value != Color.Empty )
				value = picker.Value;
			picker.End();
		}
		return value;
	}
	
	public override void PaintValue( PaintValueEventArgs e ) 
	{
		if( e.Value is Color )
		{
			if( ((Color)e.Value).A < 255 ) 
			{
				// The bands show through the translucent swatch that base.PaintValue draws over
				// them; with a 20-pixel width, third is 6 and the black band gets the remaining 8
				// pixels.
				int third = e.Bounds.Width / 3;
			
				using( SolidBrush whiteBrush = new SolidBrush( Color.White ) ) 
				{
					e.Graphics.FillRectangle( whiteBrush, new Rectangle( e.Bounds.X, e.Bounds.Y, third, e.Bounds.Height - 1 ) );
				}
			
				using( SolidBrush grayBrush = new SolidBrush( Color.DarkGray ) ) 
				{
					e.Graphics.FillRectangle( grayBrush, new Rectangle( e.Bounds.X + third, e.Bounds.Y, third, e.Bounds.Height - 1 ) );
				}
			
				using( SolidBrush blackBrush = new SolidBrush( Color.Black ) ) 
				{
					e.Graphics.FillRectangle( blackBrush, new Rectangle( e.Bounds.X + third * 2, e.Bounds.Y, e.Bounds.Width - third * 2, e.Bounds.Height - 1 ) );
				}
			}
		}
		base.PaintValue( e );
	}

	public class ColorPicker
	{
		private Control colorUI;
		private MethodInfo startMethod = null;
		private MethodInfo endMethod = null;
		private PropertyInfo valueProperty = null;
		
		private TrackBar alphaBar;
		private Label alphaLabel;

		private bool resizing;
	
		public ColorPicker(ColorValueEditor editor) 
		{
			// ColorUI is a non-public nested type of ColorEditor, so it is located and constructed
			// through reflection, passing this editor to its constructor.
			Type colorUIType = typeof(ColorEditor).GetNestedType("ColorUI", BindingFlags.NonPublic | BindingFlags.CreateInstance);
			ConstructorInfo constructor = colorUIType.GetConstructor(new Type[] { typeof( ColorEditor ) });
			colorUI = (Control)constructor.Invoke(new object[] { editor });
			
			Panel alphaPanel = new Panel();
			alphaPanel.BackColor = SystemColors.Control;
			alphaPanel.Dock = DockStyle.Right;
			alphaPanel.Width = 28;

			colorUI.Controls.Add(alphaPanel);
		
			alphaBar = new TrackBar();
			alphaBar.Orientation = System.Windows.Forms.Orientation.Vertical;
			alphaBar.Dock = DockStyle.Fill;
			alphaBar.TickStyle = TickStyle.None;
			alphaBar.Maximum = 255;
			alphaBar.Minimum = 0;
			alphaBar.ValueChanged += new EventHandler(this.OnAlphaChanged);
			alphaPanel.Controls.Add(alphaBar);
		
			alphaLabel = new Label();
			alphaLabel.Text = "0";
			alphaLabel.Dock = DockStyle.Bottom;
			alphaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			alphaPanel.Controls.Add(alphaLabel);

			startMethod = colorUI.GetType().GetMethod("Start");
			endMethod = colorUI.GetType().GetMethod("End");
			valueProperty = colorUI.GetType().GetProperty("Value");
			colorUI.SizeChanged += new EventHandler(this.OnColorUISizeChanged);
		}
	
		public Control EditorControl
		{
			get { return colorUI; }
		}
	
		public object Value
		{
			get
			{
				object value = valueProperty.GetValue(colorUI, new object[0]);
				
				// Synthesize the alpha information in the returned color
				if (value is Color && (Color)value != Color.Empty)
				{
					// FromArgb keeps the picked red, green and blue and replaces only the alpha
					// with the slider position.
					value = Color.FromArgb(alphaBar.Value, (Color)value);
				}
					
				return value;
			}
		}

		public void Start(IWindowsFormsEditorService editorService, object value)
		{
			if (value is Color)
			{
				// The slider is set before ColorUI starts, so the returned color keeps the
				// incoming alpha unless the slider is moved.
				alphaBar.Value = ((Color)value).A;
			}
			startMethod.Invoke(colorUI, new object[] { editorService, value});
		}
	
		public void End()
		{
			endMethod.Invoke(colorUI, new object[0]);
		} 
	
		private void OnColorUISizeChanged(object sender, EventArgs e)
		{
			// prevent recursion
			if (resizing)
				return;

			try 
			{
				resizing = true;
				
				// sync to colorui
				TabControl tabs = (TabControl)colorUI.Controls[0];
				Size pageSize = tabs.TabPages[0].Controls[0].Size;
				Rectangle tabRect = tabs.GetTabRect(0);
				colorUI.Size = new Size(alphaBar.Width + pageSize.Width, pageSize.Height + tabRect.Height);
			} 
			finally 
			{
				resizing = false;
			}
		}
	
		private void OnAlphaChanged(object sender, EventArgs e)
		{
			alphaLabel.Text = alphaBar.Value.ToString();
		}
	}
}
