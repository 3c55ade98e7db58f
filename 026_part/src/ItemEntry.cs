/*
 * Mutable item record with an identity taken from ItemKey.vuqk at creation, visibility and lock
 * flags, two text fields and a list of child items.
 */
using ItemKey = ObjectIdentity;
public class ItemEntry : brii
{
	private ItemKey format;
	private bool isVisible;
	private bool isLocked;
	private string title;
	private string caption;
	private System.Collections.Generic.ICollection<brii> children;
	/// <summary>
	/// Children starts as an empty List that is never replaced, so children are added and removed
	/// through the collection itself; the flags start false and both strings start null.
	/// </summary>
	public ItemEntry()
	{
		Format = ItemKey.vuqk();
		Children = new System.Collections.Generic.List<brii>();
	}
	public ItemKey Format
	{
		get
		{
			return format;
		}
		private set
		{
			format = value;
		}
	}
	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}
	public bool IsLocked
	{
		get
		{
			return isLocked;
		}
		set
		{
			isLocked = value;
		}
	}
	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}
	public string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
		}
	}
	public System.Collections.Generic.ICollection<brii> Children
	{
		get
		{
			return children;
		}
		private set
		{
			children = value;
		}
	}
}
