/*
 * A highlight strategy that returns every color unchanged, whatever the state. It has no state of
 * its own, so its Save and Load read and write nothing. Only its type key identifies it in stored
 * data.
 */
using PropertyPath = StoreKey;
using System.Drawing;

public class NoOpHighlightStrategy : IHighlightStrategy
{
	public NoOpHighlightStrategy() { }

	public Color Apply(Color c, HighlightState hs)
	{
		return c;
	}

	#region Persistence
	public ObjectId Id
	{
		get { return _id; }
	}
	private readonly ObjectId _id = new ObjectId();

	public string TypeName 
	{
		get { return TypeKey; }
	}
    public const string TypeKey = "BRASATRA.Drawing.NopHighlightStrategy";

	public ClassVersion VersionInfo
	{
		get { return DefaultVersion; }
	}
	public static readonly ClassVersion DefaultVersion = new ClassVersion(1, 0);

	public void Save(IPropertyStore context, PropertyPath scope, SaveContext repository) { }
	public void Load(IPropertyStore context, PropertyPath scope, LoadContext repository) { }
	#endregion
}
