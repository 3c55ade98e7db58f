/*
 * Shows a flags enum as a checked list and keeps the boxes consistent with one combined integer.
 * Setting EnumValue rebuilds one item per enum name and checks those whose bits are set. Each
 * click goes through OnItemCheck to UpdateFlag, which recomputes the integer and re-applies it to
 * every box with ApplyFlags.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

public class CheckFlagList : System.Windows.Forms.CheckedListBox
{
	
	private System.ComponentModel.Container components = null;
	/// <summary>
	/// Set while ApplyFlags calls SetItemChecked, which raises ItemCheck again; OnItemCheck then
	/// returns early so the re-apply does not recurse.
	/// </summary>
	private bool isUpdating = false;
	
	private Type enumType;
	private Enum enumValue;
	
	public CheckFlagList()
	{	
		InitializeComponent();
	}

	protected override void Dispose( bool disposing )
	{
		if(disposing)
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	
	private void InitializeComponent()
	{
		this.CheckOnClick = true;
	}
	
	public FlagItem AddItem(int value, string label)
	{
		FlagItem item = new FlagItem(value, label);
		this.Items.Add(item);
		return item;
	}
	
	public FlagItem AddItem(FlagItem item)
	{
		this.Items.Add(item);
		return item;
	}

	protected override void OnItemCheck(ItemCheckEventArgs e)
	{
		base.OnItemCheck(e);
		
		if(isUpdating)
			return;
		
		// ItemCheck fires before the box changes, so the new state is passed along explicitly
		// rather than read back from the list.
		FlagItem item = this.Items[e.Index] as FlagItem;
		this.UpdateFlag(item, e.NewValue);
	}
	
	/// <summary>
	/// A zero-valued item is checked only when no bits are set, and any other item only when all
	/// its bits are present: with items A=1, B=2, AB=3 and flags 3 all three are checked, with
	/// flags 2 only B is.
	/// </summary>
	protected void ApplyFlags(int flags)
	{	
		isUpdating = true;
		for(int i=0; i<Items.Count; i++)
		{	
			FlagItem item = Items[i] as FlagItem;
			if(item.Value==0)
				SetItemChecked(i, flags == 0);
			else if((item.Value & flags) == item.Value && item.Value != 0)
				SetItemChecked(i, true);
			else
				SetItemChecked(i, false);
		}
		isUpdating = false;
	}

	protected void UpdateFlag(FlagItem changedItem, CheckState state)
	{
		if(changedItem.Value == 0)
			ApplyFlags(0);
		int flags = 0;
		for(int i=0; i<Items.Count; i++)
		{
			FlagItem item = Items[i] as FlagItem;
			if(GetItemChecked(i))
			{
				flags = flags | item.Value;
			}
		}
		// Unchecking A while A, B and AB are checked: the loop gives 3, masking with ~1 leaves 2,
		// and ApplyFlags then clears AB as well.
		if(state == CheckState.Unchecked)
		{
			int mask = ~changedItem.Value;
			flags = flags & mask;
		} 
		else
		{
			flags = flags | changedItem.Value;
		}
		this.ApplyFlags(flags);
	}
	
	public int GetFlags()
	{
		int flags = 0;
		
		for(int i=0; i<this.Items.Count; i++)
		{
			FlagItem item = this.Items[i] as FlagItem;
			if(this.GetItemChecked(i))
				flags |= item.Value;
		}

		return flags;
	}
	
	private void AddEnumItems()
	{
		foreach(string name in Enum.GetNames(enumType))
		{
			object value = Enum.Parse(enumType, name);
			string text = EnumTextAttribute.GetEnumText((Enum)value);
			int flag = (int)Convert.ChangeType(value, typeof(int));
			AddItem(flag, text);
		}
	}
	
	private void ApplyEnumValue()
	{
		int flags = (int)Convert.ChangeType(enumValue, typeof(int));
		ApplyFlags(flags);
	}
	
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Enum EnumValue
	{
		get 
		{
			// Needs the setter to have run first, since enumType is only assigned there.
			object value = Enum.ToObject(enumType, GetFlags());
			return (Enum)value;
		}
		set
		{
			Items.Clear();
			enumValue = value;
			enumType = value.GetType();
			AddEnumItems();
			ApplyEnumValue();
		}
	}
}

public class FlagItem
{
	public int Value;
	public string Label;
	
	public FlagItem(int value, string label)
	{
		Value = value;
		Label = label;
	}
	
	public override string ToString()
	{
		return Label;
	}
	
	public bool IsSingleBit
	{
		get {return (Value & (Value-1))==0;}
	}
	
	public bool ContainsFlag(FlagItem other)
	{
		return IsSingleBit && (Value & other.Value) == Value; 
	}
}
