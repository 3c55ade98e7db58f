/*
 * Property-grid editor for flags enums that shows one reused CheckFlagList as a drop-down.
 * EditValue loads the current value into the list and returns the enum rebuilt from the checked
 * boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;

public class FlagEditor : System.Drawing.Design.UITypeEditor
{
	private CheckFlagList flagList;

	public FlagEditor()
	{
		flagList = new CheckFlagList();
		flagList.BorderStyle = BorderStyle.None;
	}

	public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
	{
		if((context != null) && (context.Instance != null) )
		{
			// retrive editor service
			if(provider != null)
			{
				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if(editorService != null)
				{
					Enum enumValue = (Enum)Convert.ChangeType(value, context.PropertyDescriptor.PropertyType);
					flagList.EnumValue = enumValue;
					// DropDownControl blocks until the drop-down closes, so the next line reads
					// the user's final selection.
					editorService.DropDownControl(flagList);
					return flagList.EnumValue;
				}
			}
		}
		// Reached when there is no instance, provider or drop-down service.
		return null;
	}

	public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
	{
		return UITypeEditorEditStyle.DropDown;
	}
}
