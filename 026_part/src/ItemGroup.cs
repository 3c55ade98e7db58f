/// <summary>
/// Attach options carrying an item collection, which starts as an empty List and is never replaced.
/// </summary>
public class ItemGroup : AttachOptions
{
	public ItemGroup() : base()
	{
		Items = new System.Collections.Generic.List<brii>();
	}
	private System.Collections.Generic.ICollection<brii> items;
	public System.Collections.Generic.ICollection<brii> Items
	{
		get
		{
			return items;
		}
		private set
		{
			items = value;
		}
	}
}
